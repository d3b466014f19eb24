using UnityEngine;
using UnityEngine.InputSystem;

public class ayuditaCrearTrack : MonoBehaviour
{
    public UnityEngine.Playables.PlayableDirector director;
    public StarterAssets.StarterAssetsInputs inputy;

    private bool pulsado;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Edge detection logs once per press and once per release, not every frame held.
        if (inputy.objetoAccion)
        {
            if (!pulsado)
            {
                // Director time is in seconds, so ×60 gives frames at 60 fps, e.g. 1.5 s → 90.
                Debug.Log("Pulsado:"+(director.time * 60).ToString());
                pulsado = true;
            }
        }
        else if (pulsado)
        {
            Debug.Log("Despulsado:" + (director.time * 60).ToString());
            pulsado = false;

        }
    }
}

/*
 * Trigger zones that move the game through its ending stages when a Player-tagged collider enters:
 * a side view, losing by falling, reaching the cake, and the final win. Each entry runs at most
 * one branch, chosen by tipo. It sets Cinemachine priorities and look targets, animator flags, UI
 * and the input action map through the shared jugadorPies.
 */
using Cinemachine;
using UnityEngine;

public class winLose : MonoBehaviour
{
    public enum Tipo { 
    Win, WinFin, LoseAbajo, DeLado
    }

    public Tipo tipo;
    public GameObject plataformaPastel;
    public jugadorPies _jugadorPies;
    public CinemachineVirtualCamera camDeLado;
    public CinemachineVirtualCamera camTop;
    public CinemachineVirtualCamera camPrincipal;
    public GameObject secuenciaWin;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            // Raises the side camera, points the main camera at the bride and ends the intermezzo.
            if (tipo == Tipo.DeLado)
            {
                camDeLado.Priority = 20;
                camPrincipal.LookAt = _jugadorPies.animatorNovia.gameObject.transform;
                _jugadorPies.desactivarIntermezzo();
                return;
            }
            // Lowers both special cameras, stops the extra vertical movement, shows the retry
            // button and video, then moves input to the PlayerFin map with free movement off.
            // resetTodoElTema later switches input back to Player.
            if (tipo == Tipo.LoseAbajo)
            {
                camDeLado.Priority = 0;
                camTop.Priority = 0;
                _jugadorPies.animatorEvvorio.SetBool("Surfingo", false);
                _jugadorPies.animatorNovia.SetBool("Parada", true);
                _jugadorPies.UI_Input_Catalejo.SetActive(false);
                _jugadorPies.UI_Input_ObjetoAccion.SetActive(false);
                _jugadorPies.UI_Input_Retry.SetActive(true);
                _jugadorPies.videoYouDied.SetActive(true);
                _jugadorPies.inputy.MoverAdicionalY(0);
                _jugadorPies.bloquePapi.desJugar(true);
                _jugadorPies.inputy.playerInput.SwitchCurrentActionMap("PlayerFin");
                _jugadorPies.inputy.MovimientoLibre(false);
                return;
            }
            // Reveals the cake platform and raises the top camera to 20. It calls desJugar(false)
            // where losing passes true, and keeps the Player map so play goes on.
            if (tipo == Tipo.Win) {
                plataformaPastel.SetActive(true);
                camPrincipal.LookAt = _jugadorPies.animatorNovia.gameObject.transform;
                camDeLado.Priority = 0;
                camTop.Priority = 20;
                _jugadorPies.animatorNovia.SetBool("Parada", true);
                _jugadorPies.UI_Input_Catalejo.SetActive(false);
                _jugadorPies.UI_Input_ObjetoAccion.SetActive(false);
                _jugadorPies.inputy.MoverAdicionalY(0);
                _jugadorPies.bloquePapi.desJugar(false);
                _jugadorPies.animatorEvvorio.SetBool("Surfingo", false);
                _jugadorPies.inputy.playerInput.SwitchCurrentActionMap("Player");
                return;
            }
            // Ends on the dance: "Bailongo" turns on and input moves to PlayerFin with retry
            // shown; resetTodoElTema turns both back.
            if (tipo == Tipo.WinFin) {
                camDeLado.Priority = 0;
                camTop.Priority = 0;
                secuenciaWin.SetActive(true);
                _jugadorPies.animatorNovia.SetBool("Parada", false);
                _jugadorPies.animatorEvvorio.SetBool("Bailongo", true);
                _jugadorPies.inputy.playerInput.SwitchCurrentActionMap("PlayerFin");
                _jugadorPies.inputy.MovimientoLibre(false);
                _jugadorPies.UI_Input_Retry.SetActive(true);
            }
            
        }
    }
}

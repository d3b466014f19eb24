/*
 * Turns single-value calls into input for the third-person character. Axis calls go to
 * StarterAssetsInputs as a Vector2. The other methods teleport the character, switch the on-screen
 * move controls together with PlayerInput and its action map, or lock turning on the controller.
 */
using UnityEngine.InputSystem;
using UnityEngine;
using StarterAssets;

public class SimularInput : MonoBehaviour
{
    public StarterAssetsInputs inputs;
    public PlayerInput playerInput;
    [SerializeField] private GameObject uI_Input_Mover;

    

    public ThirdPersonController controlador;

    public GameObject Carlos;

    public GameObject UI_Input_Mover
    {
        get => uI_Input_Mover;
        set => uI_Input_Mover = value;
}

    public void MoverX(float movX)
    {

        // The other axis is always sent as zero, so each call covers one axis only; MoverX(0.7)
        // sends (0.7, 0).
        inputs.MoveInput(new Vector2(movX, 0));

    }

    public void MoverY(float movY)
    {
        inputs.MoveInput(new Vector2(0, movY));
    }

    public void MoverAdicionalX(float movX)
    {

        inputs.MoveAdicionalInput(new Vector2(movX, 0));

    }

    public void MoverAdicionalY(float movY)
    {
        inputs.MoveAdicionalInput(new Vector2(0, movY));
    }

    public void Teleportar()
    {
        // Fixed world positions; Teleportar2 differs only in z.
        Carlos.transform.position = new Vector3( 3.5f, 0.23f, -8);

    }

    public void Teleportar2()
    {
        Carlos.transform.position = new Vector3(3.5f, 0.23f, -13.65f);

    }

    public void MovimientoLibre(bool valor)
    {

        UI_Input_Mover.SetActive(valor);
        if (valor)
        {
            // PlayerInput is enabled before the action map is switched: a disabled one refuses the switch.
            playerInput.enabled = valor;
            playerInput.SwitchCurrentActionMap("Player");
        }
        else
        {
            // Clears the movement value so the character does not keep moving on the last input
            // once PlayerInput is disabled.
            inputs.MoveInput(Vector2.zero);
        }
        playerInput.enabled = valor;
    }

    public void MovimientoSurf(bool valor)
    {
        // Sprint is set whichever value valor has.
        inputs.sprint = true;
        UI_Input_Mover.SetActive(valor);        
        playerInput.enabled = valor;
        playerInput.SwitchCurrentActionMap("PlayerPinchado");
    }


    public void GiroLibre(bool valor)
    {
        // Inverted: passing true frees turning by clearing bloquearGiro.
        controlador.bloquearGiro = !valor;
    }







    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

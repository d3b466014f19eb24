/*
 * Drives a scripted sequence by setting Animator bool parameters and toggling scene objects from
 * argument-free public methods. Raised flags are cleared by later steps: Panik's "Panic" by
 * AbrirPuertaYCrearBloques, Stop's "Stop" by Dolor, and Dolor's "EnfadicaSmall" by Surf. The final
 * steps hand off to bloqueParent, first to lay out blocks, then to start play.
 */
using UnityEngine;


public class SignalWrapper : MonoBehaviour
{

    public Animator animatorCamara;

    public Animator animatorCarlos;
    public Animator animatorReloj;
    public Animator animatorEstante;

    public GameObject dolly;

    public GameObject halcon;
    public bloqueParent bloquePapi;

    public GameObject puertaCerrada;
    public GameObject puertaAbierta;

    public GameObject bloquesAndShit;


    public void Panik()
    {
        animatorCamara.SetBool("PANIK", true);
        animatorCarlos.SetBool("Panic", true);
        animatorCarlos.SetBool("Bailongo", false);
    }

    public void Rotacion()
    {
        animatorCamara.SetBool("Rotar", true);
        animatorCarlos.SetBool("Slow", true);
        animatorReloj.SetBool("Slow", true);
        animatorEstante.SetBool("Slow", true);
    }

    public void AbrirPuertaYCrearBloques()
    {
        halcon.SetActive(false);
        puertaCerrada.SetActive(false);
        puertaAbierta.SetActive(true);
        animatorCarlos.SetBool("Panic", false);
        animatorCarlos.SetBool("Enfadica", true);
        // Must run after bloqueParent.Start, since distribuirPiezas reads the thresholds computed
        // there.
        bloquePapi.distribuirPiezas();
        

    }

    public void EnfadoInicio()
    {
        // The shelf animator keeps "Slow"; only these two are reset.
        animatorCarlos.SetBool("Slow", false);
        animatorReloj.SetBool("Slow", false);


    }

    public void ActivarDolly()
    {
        dolly.SetActive(true);
    }

    public void Stop()
    {
        animatorCarlos.SetBool("Stop", true);
    }

    public void Dolor()
    {
        animatorCarlos.SetBool("Stop", false);
        animatorCarlos.SetBool("EnfadicaSmall", true);
    }

    public void Surf()
    {
        
        // Hides the starting blocks before jugar makes the platform follow the player.
        bloquePapi.bloquesInicio.SetActive(false);

        animatorCarlos.SetBool("EnfadicaSmall", false);
        animatorCarlos.SetBool("Surfingo", true);
        bloquePapi.jugar();
        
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

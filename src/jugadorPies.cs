/*
 * Keeps the player's stack of picked-up blocks, split between the right and left foot, along with
 * the pickup effects: umbrella, spyglass, pickaxe, hats, star and crab. Blocks come in through
 * anadirBloque and leave through quitarBloque or quitarBloques, and bloquePapi is told to resize
 * its platform after most changes. The timed effects share one rule: -1 means idle, a setter or
 * picar sets 0, Update adds Time.deltaTime each frame, and once the limit is reached it undoes the
 * effect. resetTodoElTema puts every piece back to its starting state for a retry.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class jugadorPies : MonoBehaviour
{
    public GameObject pieDerecho;
    public GameObject pieIzquierdo;
    /// <summary>
    /// The right foot gets the first block of each level, so its count is always equal to the left
    /// count or one higher, and nivel equals the right count.
    /// </summary>
    public List<Bloque> bloquesPieDerecho = new List<Bloque>();
    public List<Bloque> bloquesPieIzquierdo = new List<Bloque>();
    public GameObject cuerpazo;
    SkinnedMeshRenderer[] cuerpazoLista;

    public GameObject sonidosInicial;
    public GameObject intermezzo;
    public SimularInput inputy;
    public GameObject UI_Input_Catalejo;
    public GameObject UI_Input_ObjetoAccion;
    public GameObject UI_Input_Retry;

    public bloqueParent bloquePapi;
    public Animator animatorEvvorio;
    public Animator animatorNovia;
    public CinemachineVirtualCamera mainCam;
    public GameObject secuenciaWin;
    public GameObject pastel;
    public CinemachineDollyCart dolly;

    int nivel = 0;
    /// <summary>
    /// Starts equal to nivel. picar can push it below nivel, and Update then raises it back by one
    /// level every segundosPicar.
    /// </summary>
    public int nivelAparente = 0;
    public float alturaPorNivel = 1.25f;
    public float espaciadoPlataforma = 2f;
    bool danado = false;
    [SerializeField]
    bool invencible = false;
    [SerializeField]
    float contadorInvincibilidad = -1f;
    public float segundosInvincibilidad = 2f;
    /// <summary>
    /// Drives blinking while invincible: renderers are hidden from 0 up to segundosParpadeo and
    /// shown up to twice that, then the cycle restarts. With 0.1 that gives 0.1 s off and 0.1 s on.
    /// </summary>
    float contadorParpadeo = -1f;
    public float segundosParpadeo = 0.1f;

    public AudioSource objetoSonido;

    public GameObject paraguasAbierto;
    [SerializeField]
    bool enparaguado = false;
    float contadorParaguas = -1f;
    public float segundosParaguas = 5f;
    public float velocidadReduccion = 0.5f;

    public GameObject catalejo;
    public CinemachineVirtualCamera catalejoCam;
    [SerializeField]
    bool encatalejado = false;

    public GameObject pico;
    [SerializeField]
    bool empicado = false;
    float contadorPicar = -1f;
    Vector3 picoRotacionInicial;
    public float segundosPicar = 1f;
    float contadorRecuperacionPicar = 0f;

    public GameObject sombrero;
    public GameObject sombreroPrefab;
    [SerializeField]
    List<GameObject> sombreros = new List<GameObject>();

    public GameObject estrella;
    [SerializeField]
    bool estrellado = false;
    public float segundosEstrella = 5f;
    float contadorEstrella = -1f;
    public SkinnedMeshRenderer meshAEstrellar;
    public AudioSource estrellaSonido;
    public AudioSource starWarsSonido;
    public Material rainbowEstrellaMaterial;
    public Material matOrig;

    public GameObject cangrejo;
    [SerializeField]
    bool encangrejado = false;
    public float segundosCangrejo = 5f;
    float contadorCangrejo = -1f;
    public SkinnedMeshRenderer meshACangrejar;
    public AudioSource cangrejoSonido;
    public Material cangrejoMaterial;

    public int Nivel { get { return nivel; } }

    public GameObject videoYouDied;

    public AudioSource anadirSonido;
    public AudioSource quitarSonido;
    public AudioSource picarSonido;

    /// <summary>
    /// Turning it on slows the music pitch, passes velocidadReduccion to inputy.MoverAdicionalY and
    /// starts the timer. Turning it off resets the pitch and the timer but leaves the vertical
    /// factor alone; Update sets that factor back to 1 before switching the umbrella off.
    /// </summary>
    public bool Enparaguado { 
        get { return enparaguado; }
        set {
            enparaguado = value;
            paraguasAbierto.SetActive(value);
            if (enparaguado)
            {
                objetoSonido.Play();
                starWarsSonido.pitch = velocidadReduccion;
                contadorParaguas = 0;
                inputy.MoverAdicionalY(velocidadReduccion);
            }
            else
            {
                starWarsSonido.pitch = 1;
                contadorParaguas = -1;
            }
        } 
    }
    public bool Encatalejado
    {
        get { return encatalejado; }
        set
        {
            encatalejado = value;
            catalejo.SetActive(value);
            UI_Input_Catalejo.SetActive(value);
            if (encatalejado)
            {
                objetoSonido.Play();
            }
            else
            {
                desCatalejar();
            }
        }
    }
    public bool Empicado
    {
        get { return empicado; }
        set
        {
            empicado = value;
            pico.SetActive(value);
            UI_Input_ObjetoAccion.SetActive(value);
            if (empicado)
            {
                objetoSonido.Play();
            }
        }
    }
    public int getSombreros() {
        return sombreros.Count;
    }
    /// <summary>
    /// The first hat shows the holder and goes under it; every later hat goes under the top hat.
    /// For example, adding 3 to an empty pile builds a chain of three nested hats.
    /// </summary>
    public void anadirSombreros(int cantidad) {
        for (int i = 0; i < cantidad; i++)
        {
            GameObject sombreroAAnadir;
            if (sombreros.Count <= 0)
            {
                sombrero.SetActive(true);
                sombreroAAnadir = Instantiate(sombreroPrefab, sombrero.transform);
            }
            else
            {
                sombreroAAnadir = Instantiate(sombreroPrefab, sombreros[sombreros.Count - 1].transform.GetChild(0));
            }
            sombreros.Add(sombreroAAnadir);
        }
        objetoSonido.Play();
    }
    /// <summary>
    /// Removes hats from the top down. Asking for as many as there are, or more, removes all of
    /// them, hides the holder and plays quitarSonido. With 5 hats, removing 3 destroys indices 4 to
    /// 2 and leaves 2; with 2 hats, asking for 3 destroys both.
    /// </summary>
    public void quitarSombreros(int cantidad) {
        int cantidadAQuitar = cantidad;
        if (cantidad >= sombreros.Count) {
            sombrero.SetActive(false);
            quitarSonido.Play();
            cantidadAQuitar = sombreros.Count;
        }
        int original = sombreros.Count;
        for (int i = original - 1; i >= original - cantidadAQuitar; i--)
        {
            Destroy(sombreros[i]);
            sombreros.RemoveAt(i);
        }
    }

    /// <summary>
    /// Only turning it on changes anything visible. Setting it false just clears the flag, and the
    /// object, material and music volume are restored by Update once contadorEstrella reaches
    /// segundosEstrella.
    /// </summary>
    public bool Estrellado {
        get { return estrellado; }
        set
        {
            estrellado = value;
            if (estrellado) {
                estrella.SetActive(value);
                estrellaSonido.Play();
                starWarsSonido.volume = 0.25f;
                meshAEstrellar.material = rainbowEstrellaMaterial;
                contadorEstrella = 0;
            }
        } 
    }
    public bool Encangrejado
    {
        get { return encangrejado; }
        set
        {
            encangrejado = value;
            if (encangrejado)
            {
                cangrejoSonido.Play();
                starWarsSonido.volume = 0.25f;
                meshACangrejar.material = cangrejoMaterial;
                contadorCangrejo = 0;
            }
        }
    }

    void Start()
    {
        cuerpazoLista = cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>();
        picoRotacionInicial = new Vector3(pico.transform.localEulerAngles.x, pico.transform.localEulerAngles.y, pico.transform.localEulerAngles.z);
    }

    public void activarIntermezzo() {
        sonidosInicial.SetActive(false);
        inputy.MovimientoLibre(false);
        intermezzo.SetActive(true);
    }
    public void desactivarIntermezzo()
    {
        intermezzo.SetActive(false);
    }

    /// <summary>
    /// Positions are local to each foot, and both blocks of a pair sit at the same depth. With
    /// alturaPorNivel 1.25: the first right and left blocks sit at 0, the second right block at
    /// -1.25 (nivel 1), the second left block at 1.25 - 1.25·2 = -1.25, and the third right block
    /// at -2.5.
    /// </summary>
    public void anadirBloque(Bloque bloque) {
        bloque.apagarColision();
        bloque.transparentar();
        if (bloquesPieDerecho.Count == bloquesPieIzquierdo.Count)
        {
            bloque.transform.parent = pieDerecho.transform;
            if (bloquesPieDerecho.Count > 0)
            {
                bloque.transform.localPosition = new Vector3(0, -alturaPorNivel * nivel, 0);
            }
            else
            {
                bloque.transform.localPosition = Vector3.zero;
            }
            bloquesPieDerecho.Add(bloque);
            nivel++;
            nivelAparente++;
            bloquePapi.actualizarTamanoPlataforma();
        }
        else {
            bloque.transform.parent = pieIzquierdo.transform;
            if (bloquesPieIzquierdo.Count > 0)
            {
                bloque.transform.localPosition = new Vector3(0, alturaPorNivel - alturaPorNivel * nivel, 0);
            }
            else
            {
                bloque.transform.localPosition = Vector3.zero;
            }
            bloquesPieIzquierdo.Add(bloque);
        }

        anadirSonido.Play();
    }
    /// <summary>
    /// Does nothing with no right-foot blocks or while invincible. Blocks come off in reverse of
    /// the order they were added, and numBloques counts blocks, not levels. Starting from 3 right
    /// and 3 left, removing 4 goes left, right, left, right and leaves 1 and 1 with nivel 1. The
    /// damage flag, sound and optional invincibility are applied once per hit.
    /// </summary>
    public void quitarBloque(int numBloques, bool conInvincibilidad) {
        if (bloquesPieDerecho.Count > 0 && !invencible) {
            for (int i = 0; i < numBloques && bloquesPieDerecho.Count > 0; i++)
            {
                if (bloquesPieDerecho.Count == bloquesPieIzquierdo.Count)
                {
                    Destroy(bloquesPieIzquierdo[bloquesPieIzquierdo.Count - 1].gameObject);
                    bloquesPieIzquierdo.RemoveAt(bloquesPieIzquierdo.Count - 1);
                }
                else
                {
                    Destroy(bloquesPieDerecho[bloquesPieDerecho.Count - 1].gameObject);
                    bloquesPieDerecho.RemoveAt(bloquesPieDerecho.Count - 1);
                    nivel--;
                    nivelAparente--;
                }
            }
            bloquePapi.actualizarTamanoPlataforma();
            animatorEvvorio.SetBool("Dañado", true);
            danado = true;
            quitarSonido.Play();
            if (conInvincibilidad) {
                invencible = true;
                contadorInvincibilidad = 0;
            }
        }
    }
    public void quitarBloques() {
        foreach (Bloque hijo in bloquesPieDerecho) {
            Destroy(hijo.gameObject);
        }
        foreach (Bloque hijo in bloquesPieIzquierdo)
        {
            Destroy(hijo.gameObject);
        }
        bloquesPieDerecho.Clear();
        bloquesPieIzquierdo.Clear();
        nivel = 0;
        nivelAparente = 0;
    }

    /// <summary>
    /// A swing starts only with a level to remove and no swing already running. It also restarts
    /// the recovery wait, so regaining a level always waits a full segundosPicar.
    /// </summary>
    public void picar() {
        if (nivelAparente > 0)
        {
            if (contadorPicar < 0)
            {
                contadorPicar = 0;
                contadorRecuperacionPicar = 0;
            }
        }
    }

    /// <summary>
    /// Cinemachine follows the live virtual camera with the highest Priority; 12 raises the
    /// spyglass camera, and 0 in desCatalejar drops it again.
    /// </summary>
    public void catalejar() {
        catalejoCam.Priority = 12;
    }
    public void desCatalejar()
    {
        catalejoCam.Priority = 0;
    }

    /// <summary>
    /// Restores the start of play: the Player action map is back on, each effect is cleared through
    /// its setter so its objects and UI hide, hats and blocks are removed, bloquePapi rebuilds the
    /// pieces, the end-of-game UI is hidden and the player is moved back.
    /// </summary>
    public void resetTodoElTema() {
        secuenciaWin.SetActive(false);
        inputy.playerInput.enabled = true;
        inputy.playerInput.SwitchCurrentActionMap("Player");
        Encangrejado = false;
        Estrellado = false;
        Encatalejado = false;
        Enparaguado = false;
        quitarSombreros(sombreros.Count);
        Empicado = false;
        animatorEvvorio.SetBool("Bailongo", false);
        animatorNovia.SetBool("Parada", false);
        mainCam.LookAt = pastel.transform;
        dolly.m_Position = 0;
        quitarBloques();
        bloquePapi.quitarBloquesTerreno();
        bloquePapi.distribuirPiezas();
        inputy.MovimientoLibre(true);
        UI_Input_Catalejo.SetActive(false);
        UI_Input_ObjetoAccion.SetActive(false);
        UI_Input_Retry.SetActive(false);
        videoYouDied.SetActive(false);
        bloquePapi.desJugar(true);
        inputy.Teleportar2();
        bloquePapi.bloquesInicio.SetActive(true);
    }

    void Update()
    {
        // The counter keeps growing until the first frame that reaches the limit; that frame ends
        // invincibility and sets the counter back to idle.
        if (contadorInvincibilidad >= 0 && contadorInvincibilidad < segundosInvincibilidad)
        {
            contadorInvincibilidad += Time.deltaTime;
        }
        else if (contadorInvincibilidad >= segundosInvincibilidad) {
            contadorInvincibilidad = -1;
            invencible = false;
        }
        if (contadorParaguas >= 0 && contadorParaguas < segundosParaguas)
        {
            contadorParaguas += Time.deltaTime;
        }
        else if (contadorParaguas >= segundosParaguas)
        {
            // The factor goes back to 1 here because the setter does not restore it. The setter
            // then sets the counter to -1.
            inputy.MoverAdicionalY(1);
            Enparaguado = false;
        }
        if (contadorEstrella >= 0 && contadorEstrella < segundosEstrella)
        {
            contadorEstrella += Time.deltaTime;
        }
        else if (contadorEstrella >= segundosEstrella)
        {
            contadorEstrella = -1;
            estrella.SetActive(false);
            meshAEstrellar.material = matOrig;
            starWarsSonido.volume = 1f;
            estrellaSonido.Stop();
            estrellado = false;
        }
        if (contadorCangrejo >= 0 && contadorCangrejo < segundosCangrejo)
        {
            contadorCangrejo += Time.deltaTime;
        }
        else if (contadorCangrejo >= segundosCangrejo)
        {
            contadorCangrejo = -1;
            cangrejo.SetActive(false);
            meshACangrejar.material = matOrig;
            starWarsSonido.volume = 1f;
            cangrejoSonido.Stop();
            encangrejado = false;
        }

        // Blinking keeps restarting for as long as invencible is true. The branch taken once it
        // turns false stops the cycle, and a cycle already under way still finishes and leaves the
        // renderers shown.
        if (contadorParpadeo >= 0 && contadorParpadeo < segundosParpadeo)
        {
            foreach (SkinnedMeshRenderer components in cuerpazoLista) {
                components.enabled = false;
            }
            contadorParpadeo += Time.deltaTime;
        }
        else if (contadorParpadeo >= segundosParpadeo && contadorParpadeo < segundosParpadeo * 2) {
            foreach (SkinnedMeshRenderer components in cuerpazoLista)
            {
                components.enabled = true;
            }
            contadorParpadeo += Time.deltaTime;
        }
        else if (invencible)
        {
            contadorParpadeo = 0;
        }
        else
        {
            contadorParpadeo = -1;
        }

        // The pickaxe turns up to 120° about z over segundosPicar: with 1 s, it is at +60° after
        // 0.5 s. At the end it snaps back and one apparent level is taken away.
        if (contadorPicar >= 0 && contadorPicar < segundosPicar)
        {
            contadorPicar += Time.deltaTime;
            pico.transform.localEulerAngles = new Vector3(picoRotacionInicial.x, picoRotacionInicial.y, picoRotacionInicial.z + 120 * contadorPicar / segundosPicar);
        }
        else if (contadorPicar >= segundosPicar) {
            contadorPicar = -1f;
            pico.transform.localEulerAngles = picoRotacionInicial;
            nivelAparente--;
            bloquePapi.actualizarTamanoPlataforma();
            picarSonido.Play();
        }
        else if (nivelAparente < nivel)
        {
            if (contadorRecuperacionPicar < segundosPicar)
            {
                contadorRecuperacionPicar += Time.deltaTime;
            }
            else {
                contadorRecuperacionPicar = 0f;
                nivelAparente++;
                bloquePapi.actualizarTamanoPlataforma();
                anadirSonido.Play();
            }
        }
    }
    /// <summary>
    /// LateUpdate runs after the frame's animation update, so a "Dañado" set during Update is seen
    /// by the animator once and then cleared.
    /// </summary>
    private void LateUpdate()
    {
        if (danado == true)
        {
            animatorEvvorio.SetBool("Dañado", false);
            danado = false;
        }
    }
}

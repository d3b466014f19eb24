/*
 * Lays out a random field of blocks under bloquesRandom and, while playing, keeps an invisible
 * platform under the player at a height set by the player's level. Start must run first: it seeds
 * Random and turns the three percentages into cumulative thresholds that distribuirPiezas reads.
 * jugar and desJugar switch the following on and off, and FixedUpdate applies it each physics
 * step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;


public class bloqueParent : MonoBehaviour
{
    public jugadorPies _jugadorPies;

    private bool jugando = false;
    public bool Jugando {get => jugando;}

    public GameObject plataformaInvisible;

    private Vector3 posicionPlataforma;

    public GameObject plataformaDetector;
    public float factorCrecimientoDetector;

    private float plataformaScaleInicial;

    public GameObject bloquesInicio;

    public GameObject bloquesRandom;

    public int seed;


    public int numeroPiezasADistribuir;
    private int porcentajeHuecosVacios;

    public int porcentajePiezasBuenas;
    private int limitePiezasBuenas;    
    public List<GameObject> bloquesBuenos; 



    public int porcentajePiezasMalas;
    private int limitePiezasMalas;
    public List<GameObject> bloquesMalos;

    public int porcentajePiezasHerramientas;
    public List<GameObject> bloquesHerramientas;


    public Rect areaCreacion;


    public float espaciadoAncho;
    public float porcentajeVariacionAlineacionAlto;


    // Start is called before the first frame update
    void Start()
    {
        // A nonzero seed repeats the same layout every run; zero uses the current millisecond, so
        // only 1000 seeds are possible.
        if (seed != 0)
        {
            Random.InitState(seed);
        }
        else
        {
            Random.InitState(System.DateTime.Now.Millisecond);
        }

        plataformaScaleInicial = plataformaDetector.transform.localScale.y;
        // With good 30, bad 20 and tools 10, the empty share is 40, the good limit 70 and the bad
        // limit 90. A roll from 0 to 99 is then empty below 40, good below 70, bad below 90, and a
        // tool otherwise.
        porcentajeHuecosVacios = 100 - porcentajePiezasBuenas - porcentajePiezasMalas - porcentajePiezasHerramientas;
        limitePiezasBuenas = porcentajeHuecosVacios + porcentajePiezasBuenas;
        limitePiezasMalas = limitePiezasBuenas + porcentajePiezasMalas;
    }

    public void distribuirPiezas()
    {
        // Width 10 with spacing 2 gives 5 columns; 23 pieces then give 4 rows, dropping the
        // remainder, and height 8 gives a row spacing of 2. Width must be at least the spacing, or
        // the integer division below divides by zero. Only the size of areaCreacion is used.
        int numeroPiezasAncho = Mathf.FloorToInt(areaCreacion.width / espaciadoAncho);

        int numeroPiezasAlto = numeroPiezasADistribuir / numeroPiezasAncho;

        float espaciadoAlto = areaCreacion.height / numeroPiezasAlto;


        for (int i = 0; i < numeroPiezasAlto; i++)
        {
            for (int j = 0; j < numeroPiezasAncho; j++)
            {
                // A setting of 20 gives a float in ±0.2, which scaled by row spacing 2 shifts a
                // block up to 0.4 along z.
                float variacionAleatoria = Random.Range(-porcentajeVariacionAlineacionAlto/100,porcentajeVariacionAlineacionAlto/100);
               
                int random = Random.Range(0, 100);

                if (random >= porcentajeHuecosVacios)
                {
                    GameObject nuevoBloque;
                    if (random < limitePiezasBuenas)
                    {
                        // The list for a drawn category must be non-empty, or the index is out of
                        // range.
                        int listaacrear = Random.Range(0, bloquesBuenos.Count);
                        nuevoBloque = Instantiate(bloquesBuenos[listaacrear], bloquesRandom.transform);
                    }
                    else if (random < limitePiezasMalas)
                    {
                        int listaacrear = Random.Range(0, bloquesMalos.Count);
                        nuevoBloque = Instantiate(bloquesMalos[listaacrear], bloquesRandom.transform);

                    }
                    else
                    {
                        int listaacrear = Random.Range(0, bloquesHerramientas.Count);
                        nuevoBloque = Instantiate(bloquesHerramientas[listaacrear], bloquesRandom.transform);
                    }
                    nuevoBloque.transform.localPosition = new Vector3(j * espaciadoAncho, 0, i * espaciadoAlto + variacionAleatoria * espaciadoAlto);

                }
            }
        }

        


    }

    public void quitarBloquesTerreno()
    {
        Bloque[] bloques;

        bloques = bloquesRandom.GetComponentsInChildren<Bloque>();

        foreach (Bloque bloque in bloques)
        {
            Destroy(bloque.gameObject);
        }
    }

    public void actualizarTamanoPlataforma()
    {
        // Initial height 1, factor 0.5 and level 3 give 2; level 1 restores the initial height.
        float newScale = plataformaScaleInicial + factorCrecimientoDetector * (_jugadorPies.nivelAparente - 1);

        plataformaDetector.transform.localScale = new Vector3(1, newScale, 1);
    }

    public void jugar() 
    {
        jugando = true;
        plataformaInvisible.SetActive(true);
        // Only computes the position; FixedUpdate moves the platform there.
        posicionPlataforma = new Vector3(_jugadorPies.transform.position.x, -_jugadorPies.espaciadoPlataforma + _jugadorPies.alturaPorNivel * _jugadorPies.nivelAparente, _jugadorPies.transform.position.z);
    }

    public void desJugar(bool total) 
    {
        jugando = false;
        // A partial stop leaves the platform active where it was; a total stop hides it and moves
        // it to the player.
        if (total)
        {
            plataformaInvisible.SetActive(false);
            plataformaInvisible.transform.position = _jugadorPies.transform.position;
        }
        
    }

    void FixedUpdate()
    {
        if (jugando)
        {
            // Follows the player in x and z; y is the level height minus espaciadoPlataforma.
            posicionPlataforma = new Vector3(_jugadorPies.transform.position.x, -_jugadorPies.espaciadoPlataforma + _jugadorPies.alturaPorNivel * _jugadorPies.nivelAparente, _jugadorPies.transform.position.z);
            plataformaInvisible.transform.position = posicionPlataforma;
        }
    }
}

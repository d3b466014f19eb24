/*
 * Gives each block a type and reacts to trigger contacts. A "Player" touch on the Inicio block
 * while its bloqueParent is not playing starts the intermezzo. A "Placa" touch applies the type's
 * effect to the jugadorPies the parent holds. Encangrejado blocks every effect except Cangrejo
 * itself, and Estrellado blocks the Malo penalty and Cangrejo. On a "Placa" touch all types but
 * Bueno and Inicio destroy themselves whether or not their effect applied; Bueno does so only when
 * Encangrejado.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Bloque : MonoBehaviour
{
    public enum Tipo
    {
        Bueno,
        Malo,
        Paraguas,
        Catalejo,
        Pico,
        Sombrero,
        Cangrejo,
        Estrella,
        Inicio
    };
    
    /// <summary>
    /// Selects the branch in OnTriggerEnter; Inicio reacts only to "Player" and has no "Placa"
    /// branch.
    /// </summary>
    public Tipo tipo;
    public BoxCollider boxyCollider;
    public GameObject normalColor;
    public GameObject transparenteColor;

    private bloqueParent padre;

    private jugadorPies _jugadorPies;

    public void apagarColision()
    {
        boxyCollider.enabled = false;
    }

    public void transparentar()
    {
        // Swaps the visible model for the transparent one by toggling the two objects.
        normalColor.SetActive(false);
        transparenteColor.SetActive(true);
    }
    // Start is called before the first frame update
    void Start()
    {
        // The block must sit under a bloqueParent in the hierarchy; the jugadorPies cached here is
        // whatever the parent holds at this block's Start.
        padre = GetComponentInParent<bloqueParent>();
        _jugadorPies = padre._jugadorPies;
    }
    // Update is called once per frame
    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            if (tipo == Tipo.Inicio && !padre.Jugando)
            {

                _jugadorPies.activarIntermezzo();
            }
        }
        if (other.gameObject.tag.Equals("Placa"))
        {

            if (tipo== Tipo.Bueno)
            {
                if (!_jugadorPies.Encangrejado)
                {
                    // A good block is handed to the player and kept, not destroyed.
                    _jugadorPies.anadirBloque(this);
                }else
                    Destroy(gameObject);

            }
            else if (tipo == Tipo.Malo)
            {
                if (!_jugadorPies.Encangrejado && !_jugadorPies.Estrellado)
                {
                    // A hat absorbs one bad hit; a block is taken away only when no hats are left.
                    if (_jugadorPies.getSombreros() > 0)
                    {
                        _jugadorPies.quitarSombreros(1);
                    }
                    else
                    {
                        _jugadorPies.quitarBloque(1,false);                        
                    }
                }
                Destroy(gameObject);
            }
            else if (tipo == Tipo.Catalejo)
            {
                if (!_jugadorPies.Encangrejado && !_jugadorPies.Encatalejado)
                {
                    _jugadorPies.Encatalejado = true;
                }
                Destroy(gameObject);
            }
            else if (tipo == Tipo.Paraguas)
            {
                if (!_jugadorPies.Encangrejado)
                {
                    _jugadorPies.Enparaguado = true;
                }
                Destroy(gameObject);
            }
            else if (tipo == Tipo.Sombrero)
            {
                if (!_jugadorPies.Encangrejado)
                {
                     _jugadorPies.anadirSombreros(3);
                }
                Destroy(gameObject);
            }
            else if (tipo == Tipo.Pico)
            {
                if (!_jugadorPies.Encangrejado && !_jugadorPies.Empicado)
                {                    
                    _jugadorPies.Empicado = true;
                }
                Destroy(gameObject);
            }
            else if (tipo == Tipo.Estrella)
            {
                if (!_jugadorPies.Encangrejado)
                {
                    _jugadorPies.Estrellado = true;
                }
                Destroy(gameObject);
            }
            else if (tipo == Tipo.Cangrejo)
            {
                // Estrellado guards against the crab as it guards against Malo blocks above.
                if (!_jugadorPies.Estrellado)
                {
                    _jugadorPies.Encangrejado = true;
                }
                Destroy(gameObject);
            }

            

        }
    }
}

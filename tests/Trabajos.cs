/*
 * Drives the example's scene through the game's main jobs: walking, looking, pushing, the intro
 * cutscene, surfing, stacking, damage, tools, the ending zones, retrying and closing. ConEscena
 * supplies each test with its own Escena plus shortcuts for laying prefab blocks, converting
 * seconds to frames, and reading animators, visibility and a private field. Tests feed input
 * through `e.Linea` command strings and then step frames. Parallel runs are turned off for the
 * assembly, because tests change process-wide state such as `UnityEngine.Cursor.lockState` and
 * `Console.Out`.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and drives it as a player does; blocks are laid from the level's own prefabs.
public abstract class ConEscena
{
    /// <summary>
    /// xUnit creates a new test class instance for every test, so each test starts from a new
    /// scene.
    /// </summary>
    protected readonly Escena e = new Escena();

    protected Vector3 Carlos => e.carlos.transform.position;

    // Lays a block from the level's prefabs on the track, at a world position (Carlos's by default).
    protected GameObject Poner(Bloque.Tipo tipo, Vector3? donde = null)
    {
        // The good, bad and tool lists are searched in that order, and the first prefab whose
        // Bloque has the requested type is used. `First` throws if no prefab matches.
        var prefab = e.bloquePapi.bloquesBuenos.Concat(e.bloquePapi.bloquesMalos).Concat(e.bloquePapi.bloquesHerramientas)
            .First(p => p.GetComponent<Bloque>().tipo == tipo);
        // Parenting under bloquesRandom makes the new block visible to EnPista, the same as
        // generated ones.
        var bloque = Object.Instantiate(prefab, e.bloquePapi.bloquesRandom.transform);
        bloque.transform.position = donde ?? Carlos;
        // Two frames let the scene react to the block, so callers see its effect, or its
        // destruction, as soon as Poner returns.
        e.Esperar(2);
        return bloque;
    }

    /// <summary>
    /// Assumes 60 frames per second and truncates. For example, 1.5 gives 90 frames and 0.5 gives
    /// 30; a product that lands just under a whole number loses one frame.
    /// </summary>
    protected void Segundos(float s) => e.Esperar((int)(s * 60));

    // Walks onto the start block and waits through the cutscene until the surf has begun.
    protected void Surfear()
    {
        e.Linea("Move 0 1");
        Segundos(6.2f);
    }

    /// <summary>
    /// Reads the private `invencible` field through Escena.Campo.
    /// </summary>
    protected bool Invencible => (bool)Escena.Campo(e.pies, "invencible");

    /// <summary>
    /// Takes the first animator whose GameObject has this name; `First` throws if there is none.
    /// </summary>
    protected bool Anim(string quien, string parametro) => e.animadores.First(a => a.name == quien).GetBool(parametro);

    protected Bloque[] EnPista => e.bloquePapi.bloquesRandom.GetComponentsInChildren<Bloque>();

    /// <summary>
    /// `activeInHierarchy` is false if any parent is inactive, not only the object itself.
    /// </summary>
    protected bool Visible(GameObject control) => control.activeInHierarchy;
}

public class Trabajos : ConEscena
{
    [Fact]
    public void Andar()
    {
        // After 20 frames of forward input Carlos must be past z −13.2 while staying grounded at y
        // ≈ 0. Five frames of right input then turn him to a yaw of 90°.
        e.Linea("Move 0 1");
        e.Esperar(20);
        Assert.True(Carlos.z > -13.2f);
        Assert.Equal(0, Carlos.y, 2);
        Assert.True(e.controlador.isGrounded);
        e.Linea("Move 1 0");
        e.Esperar(5);
        Assert.Equal(90, e.carlos.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void Mirar()
    {
        var objetivo = e.carlos.GetComponent<StarterAssets.ThirdPersonController>().CinemachineCameraTarget.transform;
        // Device look is applied first and the on-screen stick second. Both camera-target angles
        // must then read 10°.
        e.Linea("Look 1 0");
        e.Esperar(10);
        e.Linea("pantalla mirar 0 2");
        e.Esperar(5);
        Assert.Equal(10, objetivo.localEulerAngles.x, 2);
        Assert.Equal(10, objetivo.localEulerAngles.y, 2);
    }

    [Fact]
    public void Empujar()
    {
        e.Linea("Move 1 0");
        Segundos(1.5f);
        // SinEmpujon shows the crate resting at x 6, so passing 6.1 proves the push moved it.
        Assert.True(e.caja.transform.position.x > 6.1f);
    }

    [Fact]
    public void EsquemaFijo()
    {
        e.Esperar(1);
        Assert.True(e.entrada.neverAutoSwitchControlSchemes);
    }

    [Fact]
    public void Cursor()
    {
        // The cursor is unlocked by hand so that creating a new scene can be seen relocking it. A
        // focus message with `cursorLocked` false must then leave it unlocked.
        UnityEngine.Cursor.lockState = CursorLockMode.None;
        new Escena();
        Assert.Equal(CursorLockMode.Locked, UnityEngine.Cursor.lockState);
        e.inputs.cursorLocked = false;
        e.carlos.SendMessage("OnApplicationFocus", true);
        Assert.Equal(CursorLockMode.None, UnityEngine.Cursor.lockState);
    }

    [Fact]
    public void ControlesEnPantalla()
    {
        // Stick values apply without any frame wait. The action and spyglass buttons do nothing
        // until a pick and a spyglass are held.
        e.Linea("pantalla mover 0.5 1");
        e.Linea("pantalla mirar 1 0");
        e.Linea("pantalla accion");
        e.Linea("pantalla catalejo");
        Assert.Equal(0.5f, e.inputs.move.x);
        Assert.Equal(1, e.inputs.look.x);
        Assert.False(e.inputs.objetoAccion || e.inputs.catalejo);
        Poner(Bloque.Tipo.Pico);
        Poner(Bloque.Tipo.Catalejo);
        // Once the tools are held, each button toggles: the first press sets it and the second
        // press clears it.
        e.Linea("pantalla accion");
        e.Linea("pantalla catalejo");
        Assert.True(e.inputs.objetoAccion && e.inputs.catalejo);
        e.Linea("pantalla accion");
        e.Linea("pantalla catalejo");
        Assert.False(e.inputs.objetoAccion || e.inputs.catalejo);
    }

    [Fact]
    public void BloqueDeInicio()
    {
        e.Linea("Move 0 1");
        // Forty frames of walking reach the start block. The cutscene starts, input and the move
        // control turn off, and the forward input is zeroed.
        e.Esperar(40);
        Assert.True(e.intermezzo.gameObject.activeSelf);
        Assert.False(e.entrada.enabled || Visible(e.uiMover));
        Assert.Equal(0, e.inputs.move.y);
    }

    [Fact]
    public void Intermezzo()
    {
        e.Linea("Move 0 1");
        while (!e.intermezzo.gameObject.activeSelf) e.Esperar(1);
        Segundos(0.2f);
        Assert.True(Anim("CamPrincipal", "PANIK") && Anim("Carlos", "Panic"));
        Segundos(0.5f);
        Assert.True(Anim("CamPrincipal", "Rotar") && Anim("Reloj", "Slow") && Anim("Estante", "Slow"));
        Segundos(1);
        Assert.False(Anim("Reloj", "Slow") || Anim("Carlos", "Slow"));
        Segundos(0.9f);
        Assert.True(e.puertaAbierta.activeSelf && Anim("Carlos", "Enfadica") && EnPista.Length > 0);
        // The door is open and blocks are on the track; the cutscene itself pushes Carlos forward
        // until about 3.4 s.
        Assert.Equal(1, e.inputs.move.y);
        Segundos(0.8f);
        Assert.Equal(0, e.inputs.move.y);
        Segundos(0.2f);
        Assert.Equal(-8, Carlos.z, 2);
        Segundos(1);
        Assert.True(e.dolly.gameObject.activeSelf && Anim("Carlos", "Stop"));
        Segundos(0.5f);
        Assert.True(Anim("Carlos", "EnfadicaSmall") && !Anim("Carlos", "Stop"));
        Segundos(0.5f);
        // By 5.6 s surfing has begun. Input is back on the "PlayerPinchado" map, turning is
        // locked, and a constant forward push of (0, 1) is added.
        Assert.True(Anim("Carlos", "Surfingo") && e.bloquePapi.Jugando && e.entrada.enabled && e.inputs.sprint);
        Assert.True(e.carlos.GetComponent<StarterAssets.ThirdPersonController>().bloquearGiro);
        Assert.Equal("PlayerPinchado", e.entrada.currentActionMap.name);
        Assert.Equal(new Vector2(0, 1), e.inputs.moveAdicional);
    }

    [Fact]
    public void Nivel()
    {
        Surfear();
        // Each block's z is shifted by 4 before the row check.
        var filas = EnPista.Select(b => b.transform.position.z + 4).ToArray();
        Assert.Equal(32, filas.Length);
        Assert.All(EnPista, b => Assert.Contains(b.transform.position.x, new[] { 0.5f, 2, 3.5f, 5 }));
        // Each shifted z must lie within 0.6 of a multiple of 3. For example, z 2.2 shifts to 6.2,
        // and 6.2 − 3·2 = 0.2 passes.
        Assert.All(filas, z => Assert.InRange(z - 3 * (float)System.Math.Round(z / 3), -0.6f, 0.6f));
    }

    [Fact]
    public void Surf()
    {
        Surfear();
        float z = Carlos.z;
        e.Linea("Move -1 0");
        // Thirty frames are half a second. The forward gain of 5.335 / 2 ≈ 2.67 therefore means
        // about 5.335 units per second, reached while steering left without turning.
        e.Esperar(30);
        Assert.False(e.bloquePapi.bloquesInicio.activeSelf);
        Assert.Equal(z + 5.335f / 2, Carlos.z, 0.1f);
        Assert.True(Carlos.x < 2);
        Assert.Equal(0, e.carlos.transform.localEulerAngles.y);
        var plataforma = e.bloquePapi.plataformaInvisible.transform.position;
        Assert.Equal(Carlos.x, plataforma.x, 0.1f);
        Assert.Equal(Carlos.z, plataforma.z, 0.1f);
        // The invisible platform follows Carlos in x and z, and sits at −2 + 1.25 per apparent
        // level: −2 at level 0 and −0.75 at level 1.
        Assert.Equal(-2 + 1.25f * e.pies.nivelAparente, plataforma.y, 0.01f);
    }

    [Fact]
    public void Apilar()
    {
        Surfear();
        // The block is placed in lane 3.5, 1.5 units ahead, so surfing carries Carlos onto it
        // within half a second.
        Poner(Bloque.Tipo.Bueno, new Vector3(3.5f, 0, Carlos.z + 1.5f));
        Segundos(0.5f);
        Assert.Single(e.pies.bloquesPieDerecho);
        Assert.Equal(1, e.pies.Nivel);
        Assert.Equal(1.25f, Carlos.y, 0.01f);
        // Level 1 lifts Carlos by 1.25. The detector's height is 0.25 + 1.25 per level, which
        // gives 1.5 here and the 0.25 that TieFighter checks at level 0.
        Assert.Equal(1.5f, e.bloquePapi.plataformaDetector.transform.localScale.y);
    }

    [Fact]
    public void Dano()
    {
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        var malo = Poner(Bloque.Tipo.Malo);
        // After two good blocks (one on each foot), a bad block is destroyed and leaves a single
        // block.
        Assert.Single(e.pies.bloquesPieDerecho.Concat(e.pies.bloquesPieIzquierdo));
        Assert.False(malo);
        Poner(Bloque.Tipo.Sombrero);
        Poner(Bloque.Tipo.Malo);
        Poner(Bloque.Tipo.Malo);
        // After one hat and two bad hits, one hat is still counted and still shown. The third hit
        // removes it, and the stacked block is untouched.
        Assert.Equal(1, e.pies.getSombreros());
        Assert.True(e.pies.sombrero.activeSelf);
        Poner(Bloque.Tipo.Malo);
        Assert.False(e.pies.sombrero.activeSelf);
        Assert.Single(e.pies.bloquesPieDerecho.Concat(e.pies.bloquesPieIzquierdo));
    }

    [Fact]
    public void Herramientas()
    {
        e.carlos.transform.position = new Vector3(0, 0, -19);
        Poner(Bloque.Tipo.Paraguas);
        // While the umbrella is active, both the forward push and the music pitch are halved.
        Assert.Equal(0.5f, e.inputs.moveAdicional.y);
        Assert.Equal(0.5f, e.pies.starWarsSonido.pitch);
        Poner(Bloque.Tipo.Catalejo);
        e.Linea("Catalejo 1");
        e.Esperar(1);
        // The spyglass camera has priority 12 only while the button is held.
        Assert.Equal(12, e.pies.catalejoCam.Priority);
        e.Linea("Catalejo 0");
        e.Esperar(1);
        Assert.Equal(0, e.pies.catalejoCam.Priority);
        // A good block is stacked first so that the pick has a level to lower. Pressed for 3
        // frames, the apparent level reads 1 at 0.5 s, 0 at 1.1 s and 1 again at 2.2 s.
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Pico);
        e.Linea("ObjetoAccion 1");
        e.Esperar(3);
        e.Linea("ObjetoAccion 0");
        Segundos(0.5f);
        Assert.Equal(1, e.pies.nivelAparente);
        Segundos(0.6f);
        Assert.Equal(0, e.pies.nivelAparente);
        Segundos(1.1f);
        Assert.Equal(1, e.pies.nivelAparente);
        Poner(Bloque.Tipo.Sombrero);
        Assert.Equal(3, e.pies.getSombreros());
        Poner(Bloque.Tipo.Estrella);
        Assert.True(e.pies.Estrellado);
        // Laid while the star is active, the crab does not take effect.
        Poner(Bloque.Tipo.Cangrejo);
        Assert.False(e.pies.Encangrejado);
    }

    [Fact]
    public void TieFighter()
    {
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        // Three good blocks split 2 right and 1 left, giving level 2.
        Assert.Equal(2, e.pies.Nivel);
        e.carlos.transform.position = new Vector3(3.5f, 0, 9.5f);
        e.Esperar(2);
        Assert.Equal(0, e.pies.Nivel);
        Assert.Empty(e.pies.bloquesPieDerecho.Concat(e.pies.bloquesPieIzquierdo));
        Assert.Equal(0.25f, e.bloquePapi.plataformaDetector.transform.localScale.y, 3);
        var cuerpo = e.pies.cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>();
        bool parpadeo = false;
        // `e.Esperar(1)` sits in the iterator clause, so each of the 110 checks is one frame
        // apart. Carlos must stay invincible every frame, and the body renderer must be off at
        // least once.
        for (int i = 0; i < 110; i++, e.Esperar(1))
        {
            Assert.True(Invencible);
            parpadeo |= !cuerpo[0].enabled;
        }
        Assert.True(parpadeo);
        // Eighteen more frames end the invincibility.
        Segundos(0.3f);
        Assert.False(Invencible);
    }

    [Fact]
    public void Zonas()
    {
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        Surfear();
        // Carlos is moved straight to z 24. At 0.6 s the side camera has taken over and is looking
        // at "Novia".
        e.carlos.transform.position = new Vector3(3.5f, Carlos.y, 24);
        Segundos(0.6f);
        Assert.Equal(20, e.camaras.First(c => c.name == "CamDeLado").Priority);
        Assert.Equal("Novia", e.pies.mainCam.LookAt.gameObject.name);
        Assert.False(e.intermezzo.gameObject.activeSelf);
        // At 1.6 s the top camera has taken over and surfing has stopped. Input is back on the
        // "Player" map, the forward push is 0 and the retry control is still hidden.
        Segundos(1);
        Assert.Equal(0, e.camaras.First(c => c.name == "CamDeLado").Priority);
        Assert.Equal(20, e.camaras.First(c => c.name == "CamTop").Priority);
        Assert.True(Anim("Novia", "Parada") && !Anim("Carlos", "Surfingo"));
        Assert.Equal(0, e.inputs.moveAdicional.y);
        Assert.False(e.bloquePapi.Jugando);
        Assert.True(e.bloquePapi.plataformaInvisible.activeSelf);
        Assert.Equal("Player", e.entrada.currentActionMap.name);
        Assert.False(Visible(e.uiReintentar));
        // Walking forward for 1.5 s starts the win sequence. It moves input to "PlayerFin",
        // disables it, shows the retry control and leaves Carlos at y 2.4.
        e.Linea("Move 0 1");
        Segundos(1.5f);
        Assert.Equal(0, e.camaras.First(c => c.name == "CamTop").Priority);
        Assert.True(e.pies.secuenciaWin.activeSelf && Anim("Carlos", "Bailongo") && !Anim("Novia", "Parada"));
        Assert.Equal("PlayerFin", e.entrada.currentActionMap.name);
        Assert.False(e.entrada.enabled);
        Assert.True(Visible(e.uiReintentar));
        Assert.Equal(2.4f, Carlos.y, 0.01f);
    }

    [Fact]
    public void Reintentar()
    {
        Surfear();
        // Twelve seconds of surfing with no blocks laid ends in the lost state. The platform,
        // input and tool controls are off, and retry and the death video are shown.
        Segundos(12);
        Assert.True(Visible(e.uiReintentar) && Visible(e.pies.videoYouDied) && Anim("Novia", "Parada") && !Anim("Carlos", "Surfingo"));
        Assert.False(e.bloquePapi.plataformaInvisible.activeSelf || e.entrada.enabled || Visible(e.uiCatalejo) || Visible(e.uiObjetoAccion));
        Assert.Equal("PlayerFin", e.entrada.currentActionMap.name);
        Assert.Equal(0, e.inputs.moveAdicional.y);
        // `MovimientoLibre(true)` turns input back on with the "Player" map before the retry is
        // tested.
        e.pies.inputy.MovimientoLibre(true);
        Assert.True(e.entrada.enabled && Visible(e.uiMover));
        Assert.Equal("Player", e.entrada.currentActionMap.name);
        e.Linea("pantalla reintentar");
        e.Esperar(1);
        // One frame after retrying, Carlos is back at z −13.65, the start block is active, the
        // level is 0, the dolly is near position 0 and the camera looks at "Pastel".
        Assert.Equal(-13.65f, Carlos.z, 0.01f);
        Assert.True(e.entrada.enabled && Visible(e.uiMover) && e.bloquePapi.bloquesInicio.activeSelf);
        Assert.False(Visible(e.uiReintentar) || Visible(e.pies.videoYouDied) || e.bloquePapi.plataformaInvisible.activeSelf);
        Assert.Equal("Player", e.entrada.currentActionMap.name);
        Assert.Equal(0, e.pies.Nivel);
        Assert.Equal(0, e.pies.dolly.m_Position, 0.2f);
        Assert.Equal("Pastel", e.pies.mainCam.LookAt.gameObject.name);
    }

    [Fact]
    public void AyudaParaLaPista()
    {
        var salida = new System.IO.StringWriter();
        var consola = System.Console.Out;
        // The console is redirected to capture what the scene prints, and restored in `finally`
        // even if a step throws.
        System.Console.SetOut(salida);
        try
        {
            e.Linea("ObjetoAccion 1");
            e.Esperar(3);
            e.Linea("ObjetoAccion 0");
            e.Esperar(3);
        }
        finally { System.Console.SetOut(consola); }
        // Carriage returns are removed so the comparison works with either line ending.
        Assert.Equal("Pulsado:0\nDespulsado:0\n", salida.ToString().Replace("\r", ""));
    }

    [Fact]
    public void Cerrar()
    {
        e.Linea("pantalla cerrar");
        // The wait is sent as a script line. After it, the scene must be closed and `Time.time`
        // must still read 0.
        e.Linea("esperar 10");
        Assert.True(e.cerrada);
        Assert.Equal(0, Time.time);
    }
}

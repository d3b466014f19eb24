// The host's part, as the Unity scene and its player would do it: builds the scene in code, wires the fields and
// events, then runs frames on typed lines (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cinemachine;
using StarterAssets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Keeps the built objects after Construir returns, so that Linea can reach the controls it presses
/// and Estado can read the parts of the scene it reports.
/// </summary>
public class Escena
{
    public GameObject carlos, caja, uiCanvas, uiMover, uiMirar, uiCatalejo, uiObjetoAccion, uiReintentar, uiCerrar, puertaAbierta;
    public jugadorPies pies;
    public StarterAssetsInputs inputs;
    public PlayerInput entrada;
    public CharacterController controlador;
    public bloqueParent bloquePapi;
    public PlayableDirector intermezzo;
    public CinemachineDollyCart dolly;
    public UICanvasControllerInput canvas;
    /// <summary>
    /// Camara and Animador fill these as Construir runs; Estado picks the live camera from camaras
    /// and lists the true bools of each Animator in animadores.
    /// </summary>
    public List<CinemachineVirtualCamera> camaras = new List<CinemachineVirtualCamera>();
    public List<Animator> animadores = new List<Animator>();
    /// <summary>
    /// The Application.quitting handler sets this; once it is true, Main stops reading lines and
    /// Esperar stops running frames.
    /// </summary>
    public bool cerrada;

    public static void Main()
    {
        // The F2 formats in Estado then write a point as the decimal separator on any machine; N
        // in Linea names the invariant culture itself.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var escena = new Escena();
        string linea;
        // The loop ends at the end of input, when ReadLine gives null, or after a quit.
        while (!escena.cerrada && (linea = Console.ReadLine()) != null)
            escena.Linea(linea);
    }

    public Escena()
    {
        // The engine's lists and Time.time are static, so a new Escena empties them first;
        // otherwise objects from an earlier scene would still get frames.
        Engine.Clear();
        Application.quitting += () => cerrada = true;
        Construir();
        // Only scripts on Carlos that declare a one-parameter OnApplicationFocus receive this, and
        // it arrives before any frame has run, so before any Start.
        carlos.SendMessage("OnApplicationFocus", true);
    }

    public void Linea(string linea)
    {
        // Empty entries are dropped, so repeated spaces do no harm and a blank line gives an empty
        // array, which the null case ignores.
        var p = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // N reads word i as a float; a missing word throws IndexOutOfRangeException, and a word
        // that is not a number throws FormatException.
        float N(int i) => float.Parse(p[i], CultureInfo.InvariantCulture);
        switch (p.FirstOrDefault())
        {
            case null: break;
            // These go out as OnMove or OnLook with a Vector2, and only while entrada is enabled;
            // "Move 0 1" pushes the stick forward.
            case "Move": case "Look": entrada.SendAction(p[0], new InputValue(new Vector2(N(1), N(2)))); break;
            // These take one float; InputValue reads 0.5 or more as pressed, so "Jump 1" presses
            // and "Jump 0" releases.
            case "ObjetoAccion": case "Catalejo": case "Jump": case "Sprint": entrada.SendAction(p[0], new InputValue(N(1))); break;
            // The count is truncated, so "esperar 2.9" runs 2 frames; Estado is printed once,
            // after the last of them.
            case "esperar": Esperar((int)N(1)); Console.WriteLine(Estado()); break;
            case "mapa":
                foreach (var b in bloquePapi.bloquesRandom.GetComponentsInChildren<Bloque>())
                    Console.WriteLine(b.tipo + " " + b.transform.position);
                break;
            // The guarded cases are tried before the plain one below; a stick moves only while its
            // control is shown, since a hidden control could not be touched.
            case "pantalla" when p[1] == "mover": if (uiMover.activeInHierarchy) canvas.VirtualMoveInput(new Vector2(N(2), N(3))); break;
            case "pantalla" when p[1] == "mirar": if (uiMirar.activeInHierarchy) canvas.VirtualLookInput(new Vector2(N(2), N(3))); break;
            case "pantalla":
                // The second word picks one of four controls; any other name throws
                // KeyNotFoundException.
                var control = new Dictionary<string, GameObject> { ["accion"] = uiObjetoAccion, ["catalejo"] = uiCatalejo, ["cerrar"] = uiCerrar, ["reintentar"] = uiReintentar }[p[1]];
                if (!control.activeInHierarchy) break;
                var pulsacion = new PointerEventData();
                // Down, up and click come in the order of a tap; each call is skipped when the
                // control has no component with that handler, so a Button sees only the click.
                control.GetComponent<IPointerDownHandler>()?.OnPointerDown(pulsacion);
                control.GetComponent<IPointerUpHandler>()?.OnPointerUp(pulsacion);
                control.GetComponent<IPointerClickHandler>()?.OnPointerClick(pulsacion);
                break;
            default: Console.WriteLine("? " + linea); break;
        }
    }

    public void Esperar(int frames)
    {
        for (int i = 0; i < frames && !cerrada; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Reads a private instance field by name; a name that is not found makes GetField return null,
    /// and then GetValue throws NullReferenceException.
    /// </summary>
    public static object Campo(object o, string nombre) =>
        o.GetType().GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    public string Estado()
    {
        var poderes = new[] { ("paraguas", pies.Enparaguado), ("catalejo", pies.Encatalejado), ("pico", pies.Empicado), ("estrella", pies.Estrellado), ("cangrejo", pies.Encangrejado) };
        // The live camera is the active one with the highest Priority; CamPrincipal has 10 and the
        // others 0, so it wins unless another is raised. First throws when no camera is active.
        var camara = camaras.Where(c => c.isActiveAndEnabled).OrderByDescending(c => c.Priority).First();
        // Builds one line with sections split by " | "; ui names each active object under the UI
        // canvas, with Skip(1) dropping the canvas's own Transform, and anim shows each true bool
        // as object:parameter.
        return $"t={Time.time:F2} Carlos {carlos.transform.position} giro {carlos.transform.localEulerAngles.y:F0} suelo {(controlador.isGrounded ? "si" : "no")}"
            + $" | nivel {pies.Nivel}/{pies.nivelAparente} sombreros {pies.getSombreros()}"
            + $" | poderes {string.Join(",", poderes.Where(x => x.Item2).Select(x => x.Item1).DefaultIfEmpty("-"))}"
            + $" | invencible {((bool)Campo(pies, "invencible") ? "si" : "no")} | camara {camara.name}"
            + $" | mapa {entrada.currentActionMap.name} input {(entrada.enabled ? "si" : "no")} | cursor {Cursor.lockState}"
            + $" | anim {string.Join(" ", animadores.SelectMany(a => a.bools.Where(b => b.Value).Select(b => a.name + ":" + b.Key)))}"
            + $" | ui {string.Join(",", uiCanvas.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject.name))}"
            + $" | puerta {(puertaAbierta.activeSelf ? "abierta" : "cerrada")} | dolly {dolly.m_Position:F2} | caja {caja.transform.position}"
            + $" | bloques {bloquePapi.bloquesRandom.GetComponentsInChildren<Bloque>().Length}";
    }

    /// <summary>
    /// The parent is set while the new object still sits at the origin, and localPosition after, so
    /// x, y and z are an offset from padre; with activo false the object and everything under it
    /// start inactive.
    /// </summary>
    static GameObject Objeto(string nombre, GameObject padre = null, float x = 0, float y = 0, float z = 0, bool activo = true)
    {
        var o = new GameObject(nombre);
        o.transform.parent = padre?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(activo);
        return o;
    }

    /// <summary>
    /// The settings run right after AddComponent, so every field is set before the first frame
    /// sends Start.
    /// </summary>
    static T Con<T>(GameObject o, Action<T> ajustes = null) where T : Component, new()
    {
        var c = o.AddComponent<T>();
        ajustes?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Makes a box whose centre is cy above the object's origin; cy -0.5 with alto 1 puts the top
    /// at the origin, as for the floor.
    /// </summary>
    static BoxCollider Caja(GameObject o, float cy, float ancho, float alto, float largo, bool trigger) =>
        Con<BoxCollider>(o, c => { c.center = new Vector3(0, cy, 0); c.size = new Vector3(ancho, alto, largo); c.isTrigger = trigger; });

    static GameObject Pieza(Bloque.Tipo tipo, GameObject padre, float x = 0, float z = 0)
    {
        var o = Objeto("Bloque" + tipo, padre, x, 0, z);
        Con<Bloque>(o, b =>
        {
            b.tipo = tipo;
            b.boxyCollider = Caja(o, 0, 1, 1, 1, true);
            b.normalColor = Objeto("Color", o);
            b.transparenteColor = Objeto("Transparente", o, activo: false);
        });
        return o;
    }

    /// <summary>
    /// Estado prints a.name, so it is set here from the object's name.
    /// </summary>
    Animator Animador(GameObject o)
    {
        var a = Con<Animator>(o);
        a.name = o.name;
        animadores.Add(a);
        return a;
    }

    CinemachineVirtualCamera Camara(string nombre, int prioridad)
    {
        var c = Con<CinemachineVirtualCamera>(Objeto(nombre), c => c.Priority = prioridad);
        c.name = nombre;
        camaras.Add(c);
        return c;
    }

    /// <summary>
    /// Build order matters: pies is added after every object its settings refer to, and bloquePapi
    /// gets it back only afterwards; nothing has started yet, because Start waits for the first
    /// frame.
    /// </summary>
    void Construir()
    {
        // The room, with a pushable box, the door and the falcon; the corridor floor reaches past the door to z -6.
        Caja(Objeto("Suelo", null, 3.5f, 0, -13), -0.5f, 11, 1, 14, false);
        caja = Objeto("Caja", null, 6, 0, -14);
        // Layer 8 is the one chosen by pushLayers 1 << 8 (256) on Carlos's BasicRigidBodyPush.
        caja.layer = 8;
        Caja(caja, 0.5f, 1, 1, 1, false);
        Con<Rigidbody>(caja, r => r.mass = 10);
        var puertaCerrada = Objeto("PuertaCerrada", null, 3.5f, 1, -10);
        // Both doors sit at the same place; the open one starts hidden, and Estado reports the
        // door from its activeSelf.
        puertaAbierta = Objeto("PuertaAbierta", null, 3.5f, 1, -10, false);
        var halcon = Objeto("Halcon", null, 1, 2, -15);

        // Carlos and what he carries.
        carlos = Objeto("Carlos", null, 3.5f, 0.23f, -13.65f);
        carlos.tag = "Player";
        // The controller's default centre (0, 1, 0) and height 2 put its bottom at Carlos's y, so
        // he starts 0.23 above the floor's top at 0 and drops onto it.
        controlador = Con<CharacterController>(carlos);
        inputs = Con<StarterAssetsInputs>(carlos);
        entrada = Con<PlayerInput>(carlos);
        var animadorCarlos = Animador(carlos);
        var tercera = Con<ThirdPersonController>(carlos, t => t.CinemachineCameraTarget = Objeto("CamaraObjetivo", carlos, 0, 1.4f));
        Con<BasicRigidBodyPush>(carlos, b => { b.canPush = true; b.pushLayers = 1 << 8; });
        var detector = Objeto("Detector", carlos);
        detector.tag = "Placa";
        detector.transform.localScale = new Vector3(1, 1.5f, 1);
        // With the detector's y scale of 1.5, centre -0.5 and height 1 become -0.75 and 1.5, so
        // the trigger spans from 1.5 below Carlos's origin up to it.
        Caja(detector, -0.5f, 1, 1, 1, true);
        var cuerpo = Objeto("Cuerpo", carlos);
        var matOrig = new Material("Normal");
        var malla = Con<SkinnedMeshRenderer>(Objeto("Malla", cuerpo), r => r.material = matOrig);
        Con<SkinnedMeshRenderer>(Objeto("Pelo", cuerpo), r => r.material = matOrig);
        // Templates go under this inactive object, so their colliders stay out of physics and
        // their scripts are not started.
        var prefabs = Objeto("Prefabs", null, 0, 0, 0, false);
        var sombreroPrefab = Objeto("Sombrero", prefabs);
        Objeto("Copa", sombreroPrefab, 0, 0.3f);
        var sonidos = Objeto("Sonidos");
        // Each call adds a new AudioSource to Sonidos, so every sound field below gets its own.
        AudioSource Sonido() => sonidos.AddComponent<AudioSource>();

        // Track, blocks and the invisible platform (its top is its position + espaciadoPlataforma).
        var papi = Objeto("Bloques");
        var inicio = Objeto("BloquesInicio", papi);
        Pieza(Bloque.Tipo.Inicio, inicio, 3.5f, -12);
        var plataforma = Objeto("PlataformaInvisible", null, 0, 0, 0, false);
        // Centre 1.5 and height 1 give a box from 1 to 2 above the platform's origin.
        Caja(plataforma, 1.5f, 2, 1, 2, false);
        // Makes one template per Bloque.Tipo in enum order; the lists below take the first for
        // good blocks, the second for bad ones, and up to six after those for tools.
        var tipos = Enum.GetValues<Bloque.Tipo>().Select(t => Pieza(t, prefabs)).ToList();
        bloquePapi = Con<bloqueParent>(papi, b =>
        {
            b.plataformaInvisible = plataforma;
            b.plataformaDetector = detector;
            b.factorCrecimientoDetector = 1.25f;
            b.bloquesInicio = inicio;
            b.bloquesRandom = Objeto("BloquesRandom", papi, 0.5f, 0, -4);
            b.seed = 7;
            b.numeroPiezasADistribuir = 40;
            b.porcentajePiezasBuenas = 50;
            b.porcentajePiezasMalas = 15;
            b.porcentajePiezasHerramientas = 15;
            b.bloquesBuenos = tipos.Take(1).ToList();
            b.bloquesMalos = tipos.Skip(1).Take(1).ToList();
            b.bloquesHerramientas = tipos.Skip(2).Take(6).ToList();
            b.areaCreacion = new Rect(0, 0, 6, 30);
            b.espaciadoAncho = 1.5f;
            b.porcentajeVariacionAlineacionAlto = 20;
        });

        // Cameras, dolly, the cake and the girlfriend.
        var camPrincipal = Camara("CamPrincipal", 10);
        var pastel = Objeto("Pastel", null, 3.5f, 3, 38);
        camPrincipal.LookAt = pastel.transform;
        var camCatalejo = Camara("CamCatalejo", 0);
        var camDeLado = Camara("CamDeLado", 0);
        var camTop = Camara("CamTop", 0);
        dolly = Con<CinemachineDollyCart>(Objeto("Dolly", null, 0, 0, 0, false), d => d.m_Speed = 5);
        var novia = Animador(Objeto("Novia", null, 3.5f, 2.5f, 39));
        var plataformaPastel = Objeto("PlataformaPastel", null, 3.5f, 2.4f, 36, false);
        // The top is at y 2.4, and the box spans x -6.5 to 13.5 and z 31 to 41; it starts hidden.
        Caja(plataformaPastel, -0.5f, 20, 1, 10, false);

        // The on-screen controls.
        uiCanvas = Objeto("UI");
        canvas = Con<UICanvasControllerInput>(uiCanvas, c => c.starterAssetsInputs = inputs);
        Con<MobileDisableAutoSwitchControls>(uiCanvas, m => m.playerInput = entrada);
        uiMover = Objeto("Mover", uiCanvas);
        uiMirar = Objeto("Mirar", uiCanvas);
        uiCatalejo = Objeto("Catalejo", uiCanvas, activo: false);
        Con<Button>(uiCatalejo).onClick.AddListener(canvas.VirtualCatalejoInput);
        uiObjetoAccion = Objeto("ObjetoAccion", uiCanvas, activo: false);
        Con<UIVirtualButtonToggle>(uiObjetoAccion, t => t.buttonStateOutputEvent = new UIVirtualButtonToggle.BoolEvent())
            .buttonStateOutputEvent.AddListener(canvas.VirtualObjetoAccionInput);
        uiReintentar = Objeto("Reintentar", uiCanvas, activo: false);
        uiCerrar = Objeto("Cerrar", uiCanvas);
        Con<Button>(uiCerrar).onClick.AddListener(canvas.VirtualCerrarInput);
        var youDied = Objeto("YouDied", uiCanvas, activo: false);
        var secuenciaWin = Objeto("SecuenciaWin", uiCanvas, activo: false);

        var simular = Con<SimularInput>(Objeto("SimularInput"), s =>
        {
            s.inputs = inputs;
            s.playerInput = entrada;
            s.controlador = tercera;
            s.Carlos = carlos;
        });
        simular.UI_Input_Mover = uiMover;

        intermezzo = Con<PlayableDirector>(Objeto("Intermezzo", null, 0, 0, 0, false));
        pies = Con<jugadorPies>(carlos, j =>
        {
            j.pieDerecho = Objeto("PieDerecho", carlos, 0.15f);
            j.pieIzquierdo = Objeto("PieIzquierdo", carlos, -0.15f);
            j.cuerpazo = cuerpo;
            j.sonidosInicial = Objeto("SonidosInicial");
            j.intermezzo = intermezzo.gameObject;
            j.inputy = simular;
            j.UI_Input_Catalejo = uiCatalejo;
            j.UI_Input_ObjetoAccion = uiObjetoAccion;
            j.UI_Input_Retry = uiReintentar;
            j.bloquePapi = bloquePapi;
            j.animatorEvvorio = animadorCarlos;
            j.animatorNovia = novia;
            j.mainCam = camPrincipal;
            j.secuenciaWin = secuenciaWin;
            j.pastel = pastel;
            j.dolly = dolly;
            j.objetoSonido = Sonido();
            j.paraguasAbierto = Objeto("Paraguas", carlos, 0, 2.5f, 0, false);
            j.catalejo = Objeto("Catalejo", carlos, 0.3f, 1.6f, 0, false);
            j.catalejoCam = camCatalejo;
            j.pico = Objeto("Pico", carlos, 0.4f, 1, 0, false);
            j.sombrero = Objeto("SombreroAncla", carlos, 0, 2, 0, false);
            j.sombreroPrefab = sombreroPrefab;
            j.estrella = Objeto("Estrella", carlos, 0, 2.2f, 0, false);
            j.meshAEstrellar = j.meshACangrejar = malla;
            j.estrellaSonido = Sonido();
            j.starWarsSonido = Sonido();
            j.rainbowEstrellaMaterial = new Material("Arcoiris");
            j.matOrig = matOrig;
            j.cangrejo = Objeto("Cangrejo", carlos, 0, 2.2f, 0, false);
            j.cangrejoSonido = Sonido();
            j.cangrejoMaterial = new Material("Cangrejo");
            j.videoYouDied = youDied;
            j.anadirSonido = Sonido();
            j.quitarSonido = Sonido();
            j.picarSonido = Sonido();
        });
        Con<Button>(uiReintentar).onClick.AddListener(pies.resetTodoElTema);
        bloquePapi._jugadorPies = pies;
        Con<ayuditaCrearTrack>(Objeto("AyuditaCrearTrack"), a => { a.director = intermezzo; a.inputy = inputs; });

        // The zones at the end of the track, and a TIE fighter low enough that only the detector meets it.
        foreach (var (tipo, y, alto, z) in new[] { (winLose.Tipo.DeLado, 10f, 40f, 26f), (winLose.Tipo.LoseAbajo, -8.8f, 22.4f, 30f), (winLose.Tipo.Win, 10f, 40f, 31.5f), (winLose.Tipo.WinFin, 10f, 40f, 36f) })
        {
            var zona = Objeto(tipo.ToString(), null, 3.5f, y, z);
            // Each zone is a trigger 20 wide, alto tall and 1 deep: LoseAbajo's spans y -20 to 2.4
            // at z 30, and the others span y -10 to 30.
            Caja(zona, 0, 20, alto, 1, true);
            Con<winLose>(zona, w =>
            {
                w.tipo = tipo;
                w.plataformaPastel = plataformaPastel;
                w._jugadorPies = pies;
                w.camDeLado = camDeLado;
                w.camTop = camTop;
                w.camPrincipal = camPrincipal;
                w.secuenciaWin = secuenciaWin;
            });
        }
        var tie = Objeto("TieFighter", null, 3.5f, -0.3f, 9.5f);
        // The fighter spans y -0.5 to -0.1 at z 9.5, under a surface at y 0 where Carlos's
        // controller would rest, yet inside the detector's 1.5 reach below him.
        Caja(tie, 0, 1.5f, 0.4f, 0.5f, true);
        Con<tieFighter>(tie, t => t._jugadorPies = pies);

        // The intermezzo's timeline.
        var senales = Con<SignalWrapper>(Objeto("SignalWrapper"), s =>
        {
            s.animatorCamara = Animador(camPrincipal.gameObject);
            s.animatorCarlos = animadorCarlos;
            s.animatorReloj = Animador(Objeto("Reloj", null, 0, 2, -19));
            s.animatorEstante = Animador(Objeto("Estante", null, 8, 1, -19));
            s.dolly = dolly.gameObject;
            s.halcon = halcon;
            s.bloquePapi = bloquePapi;
            s.puertaCerrada = puertaCerrada;
            s.puertaAbierta = puertaAbierta;
        });
        // Times are seconds of director time, and a signal fires on the first frame whose time
        // reaches it; the one at 0 fires on the director's first running frame, and the five at
        // 5.5 fire together in this order.
        intermezzo.signals.AddRange(new (double, Action)[]
        {
            (0, senales.Panik), (0.5, senales.Rotacion), (1.5, senales.EnfadoInicio), (2, senales.AbrirPuertaYCrearBloques),
            (2.5, () => simular.MoverY(1)), (3.3, () => simular.MoverX(0)), (3.5, simular.Teleportar), (4, senales.ActivarDolly),
            (4.5, senales.Stop), (5, senales.Dolor), (5.5, () => simular.GiroLibre(false)), (5.5, () => simular.MovimientoSurf(true)),
            (5.5, () => simular.MoverAdicionalX(0)), (5.5, () => simular.MoverAdicionalY(1)), (5.5, senales.Surf),
        });
    }
}

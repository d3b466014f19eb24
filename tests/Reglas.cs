/*
 * Checks the game's edge rules one scenario per test, each on the fresh scene that ConEscena
 * supplies. Blocks are laid at Carlos's feet with Poner, time is run with Segundos or Esperar, and
 * the state of the feet, the inputs and the level builder is read back. Some tests build extra
 * Escena instances, either to compare two runs or to change a scene before it runs any frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class Reglas : ConEscena
{
    [Fact]
    public void CangrejoTiraBuenosYBloqueaRecogidas()
    {
        // The crab goes first, so every later pickup lands while it is active. `Assert.False` on a
        // returned GameObject passes once Unity has destroyed it, because Unity's bool conversion
        // on Object is false for destroyed objects.
        Poner(Bloque.Tipo.Cangrejo);
        var bueno = Poner(Bloque.Tipo.Bueno);
        foreach (var tipo in new[] { Bloque.Tipo.Paraguas, Bloque.Tipo.Catalejo, Bloque.Tipo.Pico, Bloque.Tipo.Sombrero, Bloque.Tipo.Estrella })
            Poner(tipo);
        Assert.False(bueno);
        Assert.Equal(0, e.pies.Nivel);
        Assert.False(e.pies.Enparaguado || e.pies.Encatalejado || e.pies.Empicado || e.pies.Estrellado);
        Assert.Equal(0, e.pies.getSombreros());
    }

    /// <summary>
    /// Runs once with a star and once with a crab. A good block is laid first, so the right foot
    /// has exactly one block to lose.
    /// </summary>
    [Theory]
    [InlineData(Bloque.Tipo.Estrella)]
    [InlineData(Bloque.Tipo.Cangrejo)]
    public void EstrellaYCangrejoIgnoranMalos(Bloque.Tipo tipo)
    {
        Poner(Bloque.Tipo.Bueno);
        Poner(tipo);
        var malo = Poner(Bloque.Tipo.Malo);
        Assert.False(malo);
        // The bad block itself is destroyed, yet the single right-foot block survives.
        Assert.Single(e.pies.bloquesPieDerecho);
    }

    [Fact]
    public void InicioNoHaceNadaEnJuego()
    {
        // The start block is switched on again after surfing begins, and Carlos is placed on it.
        // Input must stay enabled, unlike BloqueDeInicio, where the same block turns input off.
        Surfear();
        e.bloquePapi.bloquesInicio.SetActive(true);
        e.carlos.transform.position = new Vector3(3.5f, Carlos.y, -12);
        e.Esperar(3);
        Assert.True(e.entrada.enabled);
    }

    [Fact]
    public void RepartoDePiezas()
    {
        var papi = e.bloquePapi;
        // With 100% good pieces, every block placed must be Bueno. Forty-two are requested, but
        // the test expects 40 on the track, spread over exactly 4 distinct x lanes.
        papi.porcentajePiezasBuenas = 100;
        papi.porcentajePiezasMalas = papi.porcentajePiezasHerramientas = 0;
        papi.areaCreacion = new Rect(0, 0, 6.5f, 30);
        papi.numeroPiezasADistribuir = 42;
        e.Esperar(1);
        papi.distribuirPiezas();
        Assert.Equal(40, EnPista.Length);
        Assert.All(EnPista, b => Assert.Equal(Bloque.Tipo.Bueno, b.tipo));
        Assert.Equal(4, EnPista.Select(b => b.transform.position.x).Distinct().Count());
    }

    [Fact]
    public void MismaSemillaMismoMapa()
    {
        // Serialises each block on the track as its type and position, joined with ";". Two
        // separate scenes must give identical strings, so the layout must be reproducible.
        string Mapa(Escena escena)
        {
            escena.Esperar(1);
            escena.bloquePapi.distribuirPiezas();
            return string.Join(";", escena.bloquePapi.bloquesRandom.GetComponentsInChildren<Bloque>().Select(b => b.tipo + " " + b.transform.position));
        }
        var primero = Mapa(e);
        Assert.Equal(primero, Mapa(new Escena()));
    }

    [Fact]
    public void PiesAlternosYNivelSoloConElDerecho()
    {
        // Each tuple is the expected (right, left, level) after one more good block: 1,0,1 then
        // 1,1,1 then 2,1,2. Blocks alternate between feet, starting on the right, and Nivel
        // follows only the right-foot count.
        foreach (var (derecho, izquierdo, nivel) in new[] { (1, 0, 1), (1, 1, 1), (2, 1, 2) })
        {
            Poner(Bloque.Tipo.Bueno);
            Assert.Equal((derecho, izquierdo, nivel), (e.pies.bloquesPieDerecho.Count, e.pies.bloquesPieIzquierdo.Count, e.pies.Nivel));
        }
    }

    [Fact]
    public void PicarANivelCeroNoHaceNada()
    {
        Poner(Bloque.Tipo.Pico);
        e.Linea("ObjetoAccion 1");
        // 1.5 s is 90 frames. With no blocks stacked, using the pick must leave the apparent level
        // at 0.
        Segundos(1.5f);
        Assert.Equal(0, e.pies.nivelAparente);
    }

    [Fact]
    public void ParaguasFrenaYAcaba()
    {
        // Placed at z −19, the same spot that Herramientas uses for the umbrella.
        e.carlos.transform.position = new Vector3(0, 0, -19);
        Poner(Bloque.Tipo.Paraguas);
        Segundos(1);
        // After 60 frames Carlos has moved about one unit forward, to −18 ± 0.1.
        Assert.Equal(-18, Carlos.z, 0.1f);
        // A further 246 frames, so 5.1 s in total, takes the umbrella past its end. The extra
        // forward push and the music pitch both return from 0.5 to 1.
        Segundos(4.1f);
        Assert.False(e.pies.Enparaguado);
        Assert.Equal(1, e.inputs.moveAdicional.y);
        Assert.Equal(1, e.pies.starWarsSonido.pitch);
    }

    [Theory]
    [InlineData(Bloque.Tipo.Estrella, "Arcoiris")]
    [InlineData(Bloque.Tipo.Cangrejo, "Cangrejo")]
    public void EstrellaYCangrejoAcaban(Bloque.Tipo tipo, string material)
    {
        Poner(tipo);
        Assert.Equal(material, e.pies.meshAEstrellar.material.name);
        // 306 frames. After this the state is off, the mesh shows "Normal" again, and the music
        // volume is back to 1.
        Segundos(5.1f);
        Assert.False(e.pies.Estrellado || e.pies.Encangrejado);
        Assert.Equal("Normal", e.pies.meshAEstrellar.material.name);
        Assert.Equal(1, e.pies.starWarsSonido.volume);
    }

    [Fact]
    public void SinEmpujon()
    {
        // Each case blocks the push in a different way: a kinematic crate, the crate moved to
        // layer 0, or Carlos placed at (6, 1, −14). Every case runs in its own new scene, so the
        // changes never stack.
        var casos = new System.Action<Escena>[]
        {
            x => x.caja.GetComponent<Rigidbody>().isKinematic = true,
            x => x.caja.layer = 0,
            x => x.carlos.transform.position = new Vector3(6, 1, -14),
        };
        foreach (var caso in casos)
        {
            var escena = new Escena();
            caso(escena);
            escena.Esperar(5);
            escena.Linea("Move 1 0");
            // `caso == casos[2]` compares delegate references, so only the case that moves Carlos
            // waits just 8 frames; the others wait 90. In every case the crate must stay at x 6
            // with zero velocity.
            escena.Esperar(caso == casos[2] ? 8 : 90);
            Assert.Equal(6, escena.caja.transform.position.x);
            Assert.Equal(0, escena.caja.GetComponent<Rigidbody>().velocity.magnitude);
        }
    }

    [Fact]
    public void TieFighterQuitaTresSombrerosYNadaConEstrella()
    {
        Poner(Bloque.Tipo.Sombrero);
        Poner(Bloque.Tipo.Sombrero);
        // z 9.5 in lane 3.5 is where TieFighter strips the stack. With two hats laid, the count
        // afterwards reads 3.
        e.carlos.transform.position = new Vector3(3.5f, 0, 9.5f);
        e.Esperar(2);
        Assert.Equal(3, e.pies.getSombreros());
        // The star is laid at z 20 and Carlos is moved there to collect it. Passing the fighter
        // again while starred must leave the count at 3.
        Poner(Bloque.Tipo.Estrella, new Vector3(3.5f, 0, 20));
        e.carlos.transform.position = new Vector3(3.5f, 0, 20);
        e.Esperar(2);
        e.carlos.transform.position = new Vector3(3.5f, 0, 9.5f);
        e.Esperar(2);
        Assert.Equal(3, e.pies.getSombreros());
    }
}

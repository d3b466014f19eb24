using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and drives it as a player does; blocks are laid from the level's own prefabs.
public abstract class ConEscena
{
    protected readonly Escena e = new Escena();

    protected Vector3 Carlos => e.carlos.transform.position;

    // Lays a block from the level's prefabs on the track, at a world position (Carlos's by default).
    protected GameObject Poner(Bloque.Tipo tipo, Vector3? donde = null)
    {
        var prefab = e.bloquePapi.bloquesBuenos.Concat(e.bloquePapi.bloquesMalos).Concat(e.bloquePapi.bloquesHerramientas)
            .First(p => p.GetComponent<Bloque>().tipo == tipo);
        var bloque = Object.Instantiate(prefab, e.bloquePapi.bloquesRandom.transform);
        bloque.transform.position = donde ?? Carlos;
        e.Esperar(2);
        return bloque;
    }

    protected void Segundos(float s) => e.Esperar((int)(s * 60));

    // Walks onto the start block and waits through the cutscene until the surf has begun.
    protected void Surfear()
    {
        e.Linea("Move 0 1");
        Segundos(6.2f);
    }

    protected bool Invencible => (bool)Escena.Campo(e.pies, "invencible");
}

public class Trabajos : ConEscena
{
    [Fact]
    public void Andar()
    {
        e.Linea("Move 0 1");
        e.Esperar(20);
        Assert.True(Carlos.z > -13.2f);
        Assert.Equal(0, Carlos.y, 2);
        Assert.True(e.controlador.isGrounded);
    }

    [Fact]
    public void TieFighter()
    {
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        Poner(Bloque.Tipo.Bueno);
        Assert.Equal(2, e.pies.Nivel);
        e.carlos.transform.position = new Vector3(3.5f, 0, 9.5f);
        e.Esperar(2);
        Assert.Equal(0, e.pies.Nivel);
        Assert.Empty(e.pies.bloquesPieDerecho.Concat(e.pies.bloquesPieIzquierdo));
        Assert.Equal(0.25f, e.bloquePapi.plataformaDetector.transform.localScale.y, 3);
        var cuerpo = e.pies.cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>();
        bool parpadeo = false;
        for (int i = 0; i < 110; i++, e.Esperar(1))
        {
            Assert.True(Invencible);
            parpadeo |= !cuerpo[0].enabled;
        }
        Assert.True(parpadeo);
        Segundos(0.3f);
        Assert.False(Invencible);
    }
}

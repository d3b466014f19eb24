using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test a job, each through the example's scene, driven as a player drives it.
public class Trabajos
{
    readonly Escena e = new Escena();

    [Fact]
    public void Andar()
    {
        e.Linea("Move 0 1");
        e.Esperar(20);
        Assert.True(e.carlos.transform.position.z > -13.2f);
        Assert.Equal(0, e.carlos.transform.position.y, 2);
        Assert.True(e.controlador.isGrounded);
    }
}

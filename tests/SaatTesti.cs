using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaatTesti
{
    [Fact]
    public void SaatKarelerleIlerler()
    {
        Motor.Sifirla();
        var g = new GameObject("saat");
        var s = g.AddComponent<Saat>();
        for (int i = 0; i < 337.5f * 60; i++) Motor.Kare();
        Assert.Equal("23:07", s.Yazi);
    }
}

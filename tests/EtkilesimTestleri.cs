/*
 * Xunit tests for the house's interactions: a door that E toggles, petting the iguana, a rifle
 * rack that gives and takes the rifle, an aimed shot that scores 100, and an ATV that can be
 * ridden or sent on its own loop. Most steps teleport the character to a fixed spot, press a key,
 * run frames and then assert on component fields or on a Gorev check. The door's state is compared
 * through Kanat, which reads the wing's line from Program.Yaz's text output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Kapı, iguana, tüfek rafı, atış ve ATV.</summary>
public class EtkilesimTestleri : Ortam
{
    [Fact]
    public void KapiEIleAcilirKapanir_IguanaSevilir_RafSilahVerirAlir()
    {
        var kapi = O.onKapi;
        var uzak = kapi.transform.position + -Vector3.right * 4;
        var k = Oyna("rraenee", uzak, 90);
        Uzaklastir();
        Kamera.Ana.yaw = 90;
        Kare(2);
        // Each toggle presses E 1.2 m from the door, and each reading is taken back at the same
        // far spot after 2 s. The line must change after the first press and match the closed
        // reading again after the second.
        var kapali = Kanat();
        k.Isinla(kapi.transform.position + -Vector3.right * 1.2f, 90);
        Bas(Key.E);
        k.Isinla(uzak, 90);
        Kare(2);
        Assert.NotEqual(kapali, Kanat());
        k.Isinla(kapi.transform.position + -Vector3.right * 1.2f, 90);
        Bas(Key.E);
        k.Isinla(uzak, 90);
        Kare(2);
        Assert.Equal(kapali, Kanat());

        k.Isinla(new Vector3(8.5f, 3.2f, 9.6f), 0);
        Kare(0.2f);
        Bas(Key.E);
        Assert.True(Gorev("İguanayı sev"));

        // At the rack, the first E gives the rifle and the second takes it back.
        k.Isinla(new Vector3(11, 0, 7.2f), 0);
        Kare(0.2f);
        Bas(Key.E);
        Assert.True(k.silahli);
        Kare(0.2f);
        Bas(Key.E);
        Assert.False(k.silahli);
    }

    /// <summary>Ekran komutunun kamera listesinde kapı kanadının satırı.</summary>
    static string Kanat()
    {
        var w = new System.IO.StringWriter();
        Program.Yaz(w, true);
        // Single throws unless exactly one line starts with "mentese/kanat ".
        return w.ToString().Split('\n').Single(s => s.StartsWith("mentese/kanat "));
    }

    [Fact]
    public void NisanliSolTikHedefeVurur_YuzPuanNisanciyiIsaretler()
    {
        // Kamera göz hizasından (1.45) geçen ışın, 6 m ötedeki tahtanın ortasına (1.15) insin.
        var k = Oyna("rraenee", new Vector3(14, 0, 9.55f), 90);
        Bas(Key.E);
        k.Isinla(new Vector3(14, 0, 9.55f), 90);
        k.SilahAl();
        Fare(true, false);
        // A left click must lock the cursor.
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Kamera.Ana.yaw = 90;
        // The fourth argument is (14 − atan2(0.3, 6) in degrees) / 0.1 = (14 − 2.86) / 0.1 ≈
        // 111.4.
        Fare(false, false, 0, (14 - Mathf.Atan2(0.3f, 6) * Mathf.Rad2Deg) / 0.1f);
        Fare(false, true, 1);
        Assert.True(k.nisanda);
        // Two shots, each a click followed by 0.5 s of held aim, must bring Hedef.Skor to exactly
        // 100.
        for (int i = 0; i < 2; i++) { Fare(true, true); Fare(false, true, 0.5f); }
        Assert.Equal(100, Hedef.Skor);
        Kare();
        Assert.True(Gorev("100 puan topla (dart/tüfek)"));
    }

    [Fact]
    public void AtvEIleBinilir_WIleSurulur_EIleInilir()
    {
        var atv = Object.FindAnyObjectByType<Atv>();
        // The character starts 1.5 m along world +z from the ATV, facing yaw 0, so E mounts it.
        var k = Oyna("rraenee", atv.transform.position + Vector3.forward * 1.5f, 0);
        Bas(Key.E);
        Assert.Same(k, atv.surucu);
        Assert.Equal(Durum.Surus, k.durum);
        Assert.True(Gorev("ATV ile tur at"));
        var p = atv.transform.position;
        Tut(1, Key.W);
        // One second of W must carry the ATV more than 1.5 m along its own forward axis.
        Assert.True(Vector3.Dot(atv.transform.position - p, atv.transform.forward) > 1.5f);
        Kare(1);
        Bas(Key.E);
        Assert.Null(atv.surucu);
        Assert.Equal(Durum.Serbest, k.durum);
        Assert.Null(k.transform.parent);
        // After dismounting, the character stands unparented 1.1 m to the ATV's left.
        Assert.True(Vector3.Distance(k.transform.position, atv.transform.position - atv.transform.right * 1.1f) < 0.1f);
        Kare(0.5f);
        // Half a second later the ATV must still have no driver.
        Assert.Null(atv.surucu);
    }

    [Fact]
    public void AtvOtomatikTuruDongusunuIzlerVeParkEder()
    {
        var atv = Object.FindAnyObjectByType<Atv>();
        var k = Serbest(Kisi("rraenee"), new Vector3(8, 0, -12), 0);
        Assert.True(atv.OtomatikTur(k));
        float enSag = -99, enSol = 99, enUst = -99;
        // Tracks the largest x, the smallest x and the largest z for up to 70 s, until the ATV has
        // no driver.
        Assert.True(Bekle(() =>
        {
            var p = atv.transform.position;
            enSag = Mathf.Max(enSag, p.x); enSol = Mathf.Min(enSol, p.x); enUst = Mathf.Max(enUst, p.z);
            return atv.surucu == null;
        }, 70));
        // The loop has to reach x > 22, x < −6 and z > 18, and the rider must end unparented and
        // not driving.
        Assert.True(enSag > 22 && enSol < -6 && enUst > 18);
        Assert.NotEqual(Durum.Surus, k.durum);
        Assert.Null(k.transform.parent);
    }
}

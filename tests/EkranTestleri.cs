/*
 * Xunit tests for the screen games: football on the living-room TV, a maze race on the PC, and
 * webcam cameras that must frame characters' heads. EkranaOtur walks a character to a named
 * Koltuk, presses E to sit and then F to play, and checks that play and the camera's screen mode
 * are both on; the football and maze tests start from there. Each game's state is then forced by
 * name through Alan, so the tests place exact ball, bot and cell positions instead of steering,
 * and they read the outcome from TextMesh labels.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>TV'deki futbol, PC'deki labirent ve webcam TV.</summary>
public class EkranTestleri : Ortam
{
    static Karakter EkranaOtur(string koltukAdi)
    {
        // The character starts 0.6 m along the seat's forward from its Yaklasma point, turned 180°
        // from the seat, and the Assert.Same below checks that E took this seat and not another.
        var koltuk = Bul<Koltuk>(koltukAdi);
        var k = Oyna("rraenee", koltuk.Yaklasma + koltuk.transform.forward * 0.6f, koltuk.transform.eulerAngles.y + 180);
        Uzaklastir();
        Bas(Key.E);
        Assert.Same(koltuk, k.koltuk);
        Assert.True(Bekle(() => k.durum == Durum.Oturuyor, 3));
        Kare(1.5f);
        Bas(Key.F);
        Assert.True(k.oynuyor);
        Assert.True(Kamera.Ana.EkranModu);
        return k;
    }

    /// <summary>
    /// The current text of the TextMesh with the given name.
    /// </summary>
    static string Yazi(string ad) => Bul<TextMesh>(ad).text;

    [Fact]
    public void FKoluAlir_DirekArasiGol_BesGolMaciKazandirir()
    {
        EkranaOtur("L_koltuk_1");
        var tv = Senaryo.I.salonTV;
        Kare(1.5f);
        // After 1.5 s the camera must sit izlemeMesafesi back along the TV's forward axis, within
        // 0.1 m.
        Assert.True(Vector3.Distance(Kamera.Ana.transform.position, tv.transform.position - tv.transform.forward * tv.izlemeMesafesi) < 0.1f);
        var futbol = (FutbolOyunu)tv.oyun;
        void Sut(float y)
        {
            Alan(futbol, "bekle", 0f);
            ((Vector2[])Alan(futbol, "poz"))[1] = new Vector2(3, 0); // sağdaki bot kalenin önünden çekilir
            Alan(futbol, "topPoz", new Vector2(8.3f, y));
            Alan(futbol, "topHiz", new Vector2(6, 0));
            Kare(); Kare();
        }
        // The score is zeroed so that goals counted during earlier play don't shift the expected
        // labels.
        var skor = (int[])Alan(futbol, "skor");
        skor[0] = skor[1] = 0;
        // A shot at y = 3 must come back, with its x speed turned negative and the score still 0 -
        // 0, while a shot at y = 0 scores.
        Sut(3);
        Assert.True(((Vector2)Alan(futbol, "topHiz")).x < 0);
        Assert.StartsWith("RRAENEE   0 - 0   ", Yazi("skor"));
        for (int gol = 1; gol < 5; gol++) { Sut(0); Assert.StartsWith($"RRAENEE   {gol} - 0   ", Yazi("skor")); }
        // The fifth goal ends the match: the status label names the winner and the score label
        // restarts at 0 - 0.
        Sut(0);
        Assert.Equal("RRAENEE KAZANDI!", Yazi("durum"));
        Assert.StartsWith("RRAENEE   0 - 0   ", Yazi("skor"));
        Assert.True(Gorev("Bir maç kazan"));
    }

    [Fact]
    public void KimseOturmazkenBotlarDemoOynar()
    {
        Uzaklastir();
        Kare();
        Assert.True(Bul<Transform>("demo").gameObject.activeSelf);
        // With nobody seated, both sides read CPU, each with a single-digit score.
        Assert.Matches(@"^CPU   \d - \d   CPU$", Yazi("skor"));
        var pul = new[] { Bul<Transform>("pul0"), Bul<Transform>("pul1") };
        var once = pul.Select(p => p.localPosition).ToArray();
        Kare(3);
        // Over 3 s both pucks must move more than 0.5 m in local space.
        Assert.True(Vector3.Distance(once[0], pul[0].localPosition) > 0.5f && Vector3.Distance(once[1], pul[1].localPosition) > 0.5f);
    }

    [Fact]
    public void LabirentCikisiKatiArtirir_YakalanmakBireDondurur()
    {
        EkranaOtur("PC");
        var lab = (YarisOyunu)Bul<Koltuk>("PC").ekran.oyun;
        Assert.True(Bekle(() => (float)Alan(lab, "bekle") <= 0, 5));
        var cikis = (Vector2Int)Alan(lab, "cHuc");
        var gecilir = typeof(YarisOyunu).GetMethod("Gecilir", BindingFlags.Instance | BindingFlags.NonPublic);
        var dunya = typeof(YarisOyunu).GetMethod("Dunya", BindingFlags.Instance | BindingFlags.NonPublic);
        // Finds a direction whose neighbour cell behind the exit (cikis − d) has x below 17 and y
        // from 0 to 8 and lets Gecilir pass toward the exit, then takes that direction's key.
        var (yon, tus) = new[] { (Vector2Int.right, Key.D), (Vector2Int.left, Key.A), (Vector2Int.up, Key.W), (Vector2Int.down, Key.S) }
            .First(d => (cikis - d.Item1).x < 17 && (cikis - d.Item1).y is >= 0 and < 9 && (bool)gecilir.Invoke(lab, new object[] { cikis - d.Item1, d.Item1 }));
        // The o pair is put on that neighbour cell, and the v pair, which catches the player when
        // it shares oPoz below, is sent to cell (0,0) so it can't interfere.
        Alan(lab, "oHuc", cikis - yon);
        Alan(lab, "oPoz", dunya.Invoke(lab, new object[] { cikis - yon }));
        Alan(lab, "hareket", false);
        Alan(lab, "vHuc", new Vector2Int(0, 0));
        Alan(lab, "vPoz", dunya.Invoke(lab, new object[] { new Vector2Int(0, 0) }));
        // Demo oturmadan önce çıkışa varmış olabilir; kat nereden olursa bir artar.
        var kat = (int)Alan(lab, "kat");
        // Holding the key for 0.4 s steps into the exit, and the level label must show kat + 1
        // within 3 s.
        Tut(0.4f, tus);
        Assert.True(Gorev("Kaçtın mı"));
        Assert.True(Bekle(() => Yazi("ust").Contains($"KAT {kat + 1}"), 3));

        Assert.True(Bekle(() => (float)Alan(lab, "bekle") <= 0, 5));
        // Once the next level starts, setting vPoz to oPoz is a catch in one frame, and the level
        // drops back to 1.
        Alan(lab, "vPoz", Alan(lab, "oPoz"));
        Kare();
        Assert.Equal("YAKALANDIN!", Yazi("orta"));
        Assert.True(Bekle(() => Yazi("ust").Contains("KAT 1"), 3));
    }

    [Fact]
    public void WebcamDokuzaKadarYuzuCerceveler()
    {
        foreach (var k in O.karakterler) k.gameObject.SetActive(true);
        Kare(0.5f);
        var kisiler = O.karakterler.Where(k => k.gameObject.activeInHierarchy).ToList();
        Assert.Equal(11, kisiler.Count);
        // Each of the first nine webcams must be within 1.1 m of its character's head and aimed
        // within about 11.5° of it, since acos 0.98 ≈ 11.5°.
        for (int i = 0; i < 9; i++)
        {
            var c = Bul<Camera>("webcam" + i).transform;
            var kafa = kisiler[i].Kafa.position;
            Assert.True(Vector3.Distance(c.position, kafa) < 1.1f);
            Assert.True(Vector3.Dot(c.forward, (kafa - c.position).normalized) > 0.98f);
        }
    }
}

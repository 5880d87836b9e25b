/*
 * Checks the rules that behavior rests on, inside the fresh scene that Ortam builds. Most tests
 * call a rule method directly after setting the fields it reads. Examples are activity weights,
 * activity and seat selection, target scoring and launcher command parsing. Private fields and
 * methods are reached through reflection, either with Alan or with GetMethod. Some tests run
 * frames with Kare, Bas or Tut to watch a rule take effect over time, such as the football corner
 * push or the ATV collision.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>İşlerin dayandığı kurallar, dallar ve hata yolları.</summary>
public class KuralTestleri : Ortam
{
    [Fact]
    public void AktiviteAgirligi_MesgulSifir_YeniKullanilanYuzdeBes_KimlerDortKatVeyaDortteBir()
    {
        var a = O.aktiviteler.First(x => x.ad == "patates soyma");
        // The activity must be free; otherwise its occupant is ended first.
        if (!a.Bos) a.kullanan.AktiviteBitir();
        // -999 puts the last use far in the past, so recency does not lower the weight.
        a.sonKullanim = -999;
        // The same free activity weighs 4 for enis and 0.25 for eray, while buzdolabı weighs 1 for
        // eray.
        Assert.Equal(4f, a.Agirlik(Kisi("enis")));
        Assert.Equal(0.25f, a.Agirlik(Kisi("eray")));
        var serbest = O.aktiviteler.First(x => x.ad == "buzdolabı");
        serbest.sonKullanim = -999;
        Assert.Equal(1f, serbest.Agirlik(Kisi("eray")));
        // Used 10 s ago, the weight for enis drops from 4 to 0.05.
        a.sonKullanim = Time.time - 10;
        Assert.Equal(0.05f, a.Agirlik(Kisi("enis")), 0.0001f);
        a.kullanan = Kisi("enis");
        // An occupied activity weighs 0 for anyone else.
        Assert.Equal(0f, a.Agirlik(Kisi("eray")));
    }

    [Fact]
    public void AktiviteSecBosOlmayaniVermez_HepsiMesgulseNull()
    {
        var k = Kisi("taner");
        var tek = O.aktiviteler.First(x => x.ad == "mangal");
        // Marks every activity as used by taner except mangal.
        foreach (var a in O.aktiviteler) a.kullanan = a == tek ? null : k;
        tek.sonKullanim = -999;
        // Selection is random, so it is repeated twenty times; each time it must return the single
        // free activity.
        for (int i = 0; i < 20; i++) Assert.Same(tek, O.AktiviteSec(k));
        tek.kullanan = k;
        // Once mangal is taken as well, AktiviteSec returns null.
        Assert.Null(O.AktiviteSec(k));
    }

    [Fact]
    public void BosKoltukVeEnYakinKoltuk_MasaYalnizMustafaya_UykuYatagiYalnizUykucuya()
    {
        // Empties every seat so that all seats are candidates.
        foreach (var x in O.koltuklar) x.dolu = null;
        var taner = Kisi("taner");
        for (int i = 0; i < 20; i++)
        {
            // Over twenty random picks for taner, a bed request always yields a bed with the
            // "sleep" animation, and a seat request never yields a bed or the masa seat.
            var yatak = O.BosKoltuk(true, taner);
            Assert.True(yatak.yatak && yatak.yatAnim == "sleep");
            var koltuk = O.BosKoltuk(false, taner);
            Assert.True(!koltuk.yatak && koltuk.ipucu != "masa");
        }
        var masa = Bul<Koltuk>("masa");
        // Within 1.8 m of masa, only mustafa gets the masa seat; taner gets some other seat or
        // null.
        Assert.Same(masa, O.EnYakinKoltuk(masa.transform.position, 1.8f, Kisi("mustafa")));
        Assert.NotSame(masa, O.EnYakinKoltuk(masa.transform.position, 1.8f, taner));
        var uyku = Bul<Koltuk>("L_koltuk_yatak");
        // Within 0.5 m of L_koltuk_yatak, eldadex gets it and taner gets null. Once the bed is
        // occupied, eldadex gets null too.
        Assert.Same(uyku, O.EnYakinKoltuk(uyku.transform.position, 0.5f, Kisi("eldadex")));
        Assert.Null(O.EnYakinKoltuk(uyku.transform.position, 0.5f, taner));
        uyku.dolu = taner;
        Assert.Null(O.EnYakinKoltuk(uyku.transform.position, 0.5f, Kisi("eldadex")));
    }

    [Fact]
    public void GorevTamamla_BilinmeyenVeTekrarYokSayilir()
    {
        Oyna("rraenee");
        // An unknown id changes nothing and the counter stays at 0/12.
        Gorevler.Tamamla("yok_boyle_gorev");
        Kare();
        Assert.Contains("Bu akşamın listesi  0/12   (J)", Ekran);
        Gorevler.Tamamla("dart");
        Kare(4);
        // Completing dart a second time is ignored, so the counter reads 1/12.
        Gorevler.Tamamla("dart");
        Kare();
        Assert.Contains("Bu akşamın listesi  1/12   (J)", Ekran);
        Assert.DoesNotContain("✓ Bahçede dart at", Ekran);
    }

    [Fact]
    public void PanelAcikkenSorReddedilir_CevapSonrakiKarede_TabKarakterDegistirmez()
    {
        var k = Oyna("rraenee");
        int ilk = -1, ikinci = -1;
        // The first question opens the panel and returns true. The second is refused while the
        // panel is open, and its callback never runs.
        Assert.True(Secim.Sor("bir", "soru", new[] { "a", "b", "c" }, s => ilk = s));
        Assert.False(Secim.Sor("iki", "soru", new[] { "a", "b", "c" }, s => ikinci = s));
        Assert.Equal("bir", Secim.I.baslik);
        // Digit1 and Tab are pressed in the same frame. Digit1 answers with index 0, and Tab does
        // not change the active character.
        Bas(UnityEngine.InputSystem.Key.Digit1, UnityEngine.InputSystem.Key.Tab);
        Assert.Equal(0, ilk);
        Assert.Equal(-1, ikinci);
        Assert.Same(k, O.aktif);
    }

    [Fact]
    public void ChatEnCokAltmisSatirTutar()
    {
        for (int i = 0; i < 70; i++) Chat.Ekle("satir " + i, "test");
        // Reads Chat's private static message list through reflection.
        var mesajlar = (List<string>)typeof(Chat).GetField("mesajlar", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // After seventy additions only sixty messages are kept: from satir 10 (oldest) to satir 69
        // (newest).
        Assert.Equal(60, mesajlar.Count);
        Assert.EndsWith(": satir 10", mesajlar[0]);
        Assert.EndsWith(": satir 69", mesajlar[^1]);
    }

    [Fact]
    public void HedefPuani_MerkezdenUzakligaGore_YalnizOyuncununAtisi()
    {
        var h = Bul<Hedef>("hedef");
        // The scoring center lies 1.15 m above the target's origin.
        var merkez = h.transform.position + Vector3.up * 1.15f;
        var oyuncu = Oyna("rraenee");
        h.Vur(merkez + Vector3.up * 0.05f, oyuncu);
        // Skor is cumulative. A hit 0.05 m from the center adds 50, 0.15 m adds 25 (total 75) and
        // 0.3 m adds 10 (total 85).
        Assert.Equal(50, Hedef.Skor);
        h.Vur(merkez + Vector3.right * 0.15f, oyuncu);
        Assert.Equal(75, Hedef.Skor);
        h.Vur(merkez + Vector3.up * 0.3f, oyuncu);
        Assert.Equal(85, Hedef.Skor);
        h.Vur(merkez, Kisi("taner"));
        h.Vur(merkez, null);
        // Hits by a non-player character or with no shooter add nothing.
        Assert.Equal(85, Hedef.Skor);
    }

    [Fact]
    public void FutbolKosedeSikisanTopBirSaniyeSonraIceriAtilir()
    {
        var futbol = (FutbolOyunu)Senaryo.I.salonTV.oyun;
        Vector2 top = Vector2.zero;
        // Each frame, the wait is cleared and the ball is pinned again in the corner at (8.2, 4.2)
        // with zero speed, while both players stay far away at x = -3. The loop counts 1/60 s per
        // frame and stops once the ball has left x ≥ 8.
        for (float t = 0; t < 1.05f; t += 1 / 60f)
        {
            Alan(futbol, "bekle", 0f);
            Alan(futbol, "topPoz", new Vector2(8.2f, 4.2f));
            Alan(futbol, "topHiz", Vector2.zero);
            Alan(futbol, "poz", new[] { new Vector2(-3, 0), new Vector2(-3, 1) });
            Kare();
            top = (Vector2)Alan(futbol, "topPoz");
            if (top.x < 8) break;
        }
        // The ball must have been pushed inward, below x = 7.3 and y = 3.3, with negative speed on
        // both axes.
        Assert.True(top.x < 7.3f && top.y < 3.3f);
        var hiz = (Vector2)Alan(futbol, "topHiz");
        Assert.True(hiz.x < 0 && hiz.y < 0);
    }

    [Fact]
    public void LabirentHerHucreyeUlasir_BfsEnKisaYolunIlkAdiminiVerir()
    {
        var lab = (YarisOyunu)Bul<Koltuk>("PC").ekran.oyun;
        var tip = typeof(YarisOyunu);
        var gecilir = tip.GetMethod("Gecilir", BindingFlags.Instance | BindingFlags.NonPublic);
        var adim = tip.GetMethod("SonrakiAdim", BindingFlags.Instance | BindingFlags.NonPublic);
        var yonler = new[] { Vector2Int.right, Vector2Int.left, Vector2Int.up, Vector2Int.down };
        for (int kez = 0; kez < 5; kez++)
        {
            // Builds five fresh mazes, because generation differs each time.
            tip.GetMethod("YeniLabirent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lab, null);
            // A breadth-first search from (0, 0) over Gecilir records each cell's step distance
            // from the origin.
            var uzaklik = new Dictionary<Vector2Int, int> { [Vector2Int.zero] = 0 };
            var kuyruk = new Queue<Vector2Int>(new[] { Vector2Int.zero });
            while (kuyruk.Count > 0)
            {
                var h = kuyruk.Dequeue();
                foreach (var d in yonler)
                    if (!uzaklik.ContainsKey(h + d) && (bool)gecilir.Invoke(lab, new object[] { h, d })) { uzaklik[h + d] = uzaklik[h] + 1; kuyruk.Enqueue(h + d); }
            }
            // All 17 × 9 = 153 cells must be reachable.
            Assert.Equal(17 * 9, uzaklik.Count);
            var hedef = new Vector2Int(16, 8);
            var bas = new Vector2Int(16, 8);
            // When the start already equals the goal, SonrakiAdim returns the start itself.
            Assert.Equal(bas, (Vector2Int)adim.Invoke(lab, new object[] { bas, hedef }));
            bas = Vector2Int.zero;
            // The step taken from (16, 8) toward the origin must land on a cell that is exactly
            // one step nearer to the origin.
            var n = (Vector2Int)adim.Invoke(lab, new object[] { hedef, bas });
            Assert.Equal(uzaklik[hedef] - 1, uzaklik[n]);
        }
    }

    [Fact]
    public void AtvEngeleCarpincaGeriSeker()
    {
        var atv = Object.FindAnyObjectByType<Atv>();
        // The player is placed 1.5 m in front of the ATV; pressing E must make the player its
        // driver.
        var k = Oyna("rraenee", atv.transform.position + Vector3.forward * 1.5f, 0);
        UnityEngine.InputSystem.Key e = UnityEngine.InputSystem.Key.E;
        Bas(e);
        Assert.Same(k, atv.surucu);
        var duvar = GameObject.CreatePrimitive(PrimitiveType.Cube);
        // A wall 4 m wide, 2 m high and 0.5 m thick is placed 4 m ahead of the ATV and raised 1 m.
        duvar.transform.position = atv.transform.position + atv.transform.forward * 4 + Vector3.up;
        duvar.transform.localScale = new Vector3(4, 2, 0.5f);
        Tut(3, UnityEngine.InputSystem.Key.W);
        float on = Vector3.Dot(duvar.transform.position - atv.transform.position, atv.transform.forward);
        // After 3 s of holding W, the wall's center must still be more than 0.45 m ahead along the
        // ATV's forward axis. The ATV's private speed field must also be below 0.1.
        Assert.True(on > 0.45f, on.ToString());
        Assert.True((float)Alan(atv, "hiz") < 0.1f);
    }

    [Fact]
    public void BaslaticiYalnizTekTusAdiniAnlar_VirgulluListeVeSayiKareCalistirmaz()
    {
        var w = new System.IO.StringWriter();
        int kare = Time.frameCount;
        // A comma-separated list and a bare number are both rejected with false. Each writes an
        // "anlaşılmadı: " line and runs no frame.
        Assert.False(Program.Komut(new[] { "H,Tab" }, w));
        Assert.False(Program.Komut(new[] { "5" }, w));
        Assert.Equal(kare, Time.frameCount);
        // \r is stripped so that the comparison holds with either line ending.
        Assert.Equal("anlaşılmadı: H,Tab\nanlaşılmadı: 5\n", w.ToString().Replace("\r", ""));
        // The lowercase key name "tab" is accepted and runs exactly one frame.
        Assert.True(Program.Komut(new[] { "tab" }, w));
        Assert.Equal(kare + 1, Time.frameCount);
    }
}

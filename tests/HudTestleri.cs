/*
 * Tests the on-screen HUD by driving a fresh scene as a player would. Frames are advanced with
 * Kare, key presses go through Bas, and results are read back from the GUI labels in Ekran or from
 * named UI Text and Light objects. Covered here are the chat panel and its viewer label, the task
 * list, the clock and the light fades, the F1 help line, the E interaction hint and the timed
 * notification.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Chat paneli, görev listesi, saat ve ışıklar, yardım, ipucu ve bildirim.</summary>
public class HudTestleri : Ortam
{
    /// <summary>
    /// Reads a chat row by index. The chat test expects row 0 to hold the oldest of the fifteen
    /// visible messages and row 14 the newest.
    /// </summary>
    static string Satir(int i) => Bul<UnityEngine.UI.Text>("satir" + i).text;
    /// <summary>
    /// The salon lamp's intensity serves as the measurable output of darkening and light
    /// multipliers; at full light it reads 1.2.
    /// </summary>
    static float Lamba => Bul<Light>("lamba_salon").intensity;

    [Fact]
    public void ChatTepkileriAkar_SonOnBesSatirGorunur_IzleyiciDegisir()
    {
        Chat.Tepki("TEPKI_A", "TEPKI_B");
        // Passes once at least two of the fifteen rows end with either reaction text, within 20 s
        // of frames.
        Assert.True(Bekle(() => Enumerable.Range(0, 15).Count(i => Satir(i).EndsWith(": TEPKI_A") || Satir(i).EndsWith(": TEPKI_B")) >= 2, 20));
        var izleyici = Bul<UnityEngine.UI.Text>("izleyici").text;
        Assert.StartsWith("CANLI · ", izleyici);
        // Dalgalanma birkaç mesajda sıfıra da toplanabilir; değişene dek bekle.
        Assert.True(Bekle(() => Bul<UnityEngine.UI.Text>("izleyici").text != izleyici, 20));
        // Sends seventy messages; the assertion below then expects row i to end with satir 55+i.
        // For example, row 0 ends with satir 55 and row 14 with satir 69. The expected suffix
        // shows that the author name is rendered with bold and color markup.
        for (int i = 0; i < 70; i++) Chat.Ekle("satir " + i, "test");
        for (int i = 0; i < 15; i++) Assert.EndsWith($"<b>test</b></color>: satir {55 + i}", Satir(i));
    }

    [Fact]
    public void JListeyiAcarKapar_SonGorevFinaliBaslatir()
    {
        Oyna("rraenee", new Vector3(-3, 0, 2));
        // The header shows completed/total and the J hint; at the start this is 0/12.
        Assert.True(Ekranda("Bu akşamın listesi  0/12   (J)"));
        Bas(Key.J);
        Assert.False(Ekranda("Bu akşamın listesi"));
        Bas(Key.J);
        Assert.True(Ekranda("Bu akşamın listesi"));
        // Eleven of the twelve ids are completed directly; the counter reads 11/12 only after the
        // next frame.
        foreach (var id in new[] { "yayin", "mac", "kactin", "iguana", "cay", "atv", "nisanci", "secim", "misafir", "uyku", "dart" }) Gorevler.Tamamla(id);
        Kare();
        Assert.True(Ekranda("Bu akşamın listesi  11/12   (J)"));
        // Taking and then releasing control of each active bot, as Ortam.Serbest does for bots
        // walking to a seat. Only the bots left Serbest are then expected to dance.
        var botlar = O.karakterler.Where(k => k.gameObject.activeInHierarchy && !k.oyuncu).ToList();
        foreach (var k in botlar) { k.KontrolAl(); k.KontrolBirak(); }
        var serbest = botlar.Where(k => k.durum == Durum.Serbest).ToList();
        // After H, the list-complete message must be on screen and every previously free bot must
        // be playing "dance".
        Bas(Key.H);
        Assert.Contains("Bu akşamın listesi tamam! Limon Tayfa onur üyesi oldun.", Ekran);
        Assert.All(serbest, k => Assert.Equal("dance", k.GetComponent<Animator>().Oynanan));
    }

    [Fact]
    public void SaatVeUykululukZamaniIzler_KarartmaVeIsikCarpani()
    {
        Oyna("rraenee", new Vector3(-3, 0, 2));
        // Yönetmenin ve senaryonun olayları ışıklarla oynamasın.
        Yonetmen.I.otomatikKapali = true;
        // With the scenario disabled as well, only this test changes the clock and the lights.
        Senaryo.I.enabled = false;
        Assert.Contains("22:00", Ekran);
        Kare(25);
        // 25 s of frames advance the clock from 22:00 to 22:05, while sleepiness stays 0.
        Assert.Contains("22:05", Ekran);
        Assert.Equal(0, Saat.I.Uykululuk);
        // Shifts the start so that Simdi reads 27, which the clock displays as 03:00 after
        // wrapping past 24.
        Saat.I.baslangic += 27 - Saat.I.Simdi;
        Kare();
        Assert.Contains("03:00", Ekran);
        Assert.Equal(0.625f, Saat.I.Uykululuk, 0.01f);
        Assert.Equal(0.6f * 0.65f, RenderSettings.sun.intensity, 0.01f);

        O.Karart(1);
        Kare();
        // Karart drops the light ratio to 0 within one frame, and the salon lamp and fireplace
        // light go dark with it.
        Assert.Equal(0, O.IsikOrani);
        Assert.Equal(0, Lamba);
        Assert.Equal(0, Bul<Light>("somine_isik").intensity);
        Kare(1.6f);
        // After 1.6 s more, the lamp is back at its full 1.2.
        Assert.Equal(1.2f, Lamba, 0.01f);
        O.IsikCarpani(0.2f, 2);
        Kare(1);
        // One second into the 2 s fade toward 0.2, the lamp must be near half of 1.2; after 2.5 s
        // in total it settles at 0.2 × 1.2 = 0.24.
        Assert.Equal(1.2f * 0.5f, Lamba, 0.02f);
        Kare(1.5f);
        Assert.Equal(1.2f * 0.2f, Lamba, 0.01f);
    }

    [Fact]
    public void F1YardimiAcarKapar()
    {
        Oyna("rraenee", new Vector3(-3, 0, 2));
        Kare(15);
        // The help line is checked after 15 s of frames. The first F1 hides it and the second F1
        // shows it again.
        Assert.Contains("Esc  imleç   ·   F1  bu yardım", Ekran);
        Bas(Key.F1);
        Assert.DoesNotContain("Esc  imleç   ·   F1  bu yardım", Ekran);
        Bas(Key.F1);
        Assert.Contains("Esc  imleç   ·   F1  bu yardım", Ekran);
    }

    [Fact]
    public void IpucuKoltukAktiviteEtkilesimKisiSirasiyla_BildirimSoner()
    {
        var k = Oyna("rraenee");
        // Frees whoever sits on the two L_ couches and moves them to (-8, 0, 8), so the couch hint
        // is not blocked by an occupant.
        foreach (var ad in new[] { "L_koltuk_1", "L_koltuk_2" }) if (Bul<Koltuk>(ad).dolu is Karakter d) Serbest(d, new Vector3(-8, 0, 8));
        var diger = Serbest(Kisi("elraenn"));
        // Ends the current use of the shooting activity so that it is free for the hint.
        if (O.aktiviteler.First(a => a.atis).kullanan is Karakter atici) atici.AktiviteBitir();
        // For each case, resets the other character's control, teleports both characters, runs one
        // frame and returns the first label starting with "E  ", or null if there is none.
        string Ipucu(Vector3 yer, Vector3 oYer)
        {
            diger.KontrolAl(); diger.KontrolBirak();
            k.Isinla(yer, 0);
            diger.Isinla(oYer, 0);
            Kare();
            return Ekran.FirstOrDefault(e => e.StartsWith("E  "));
        }
        // The other character stands close by in every case. Object hints must still win in the
        // first three cases; only the last spot, next to Elraenn alone, yields the talk hint.
        Assert.Equal("E  otur, oyna", Ipucu(new Vector3(6.5f, 0, 3), new Vector3(7, 0, 3)));
        Assert.Equal("E  atış yap", Ipucu(new Vector3(11.6f, 0, 9.2f), new Vector3(11.6f, 0, 8.6f)));
        Assert.Equal("E  airsoft tüfeğini al", Ipucu(new Vector3(11, 0, 7.2f), new Vector3(11.8f, 0, 7.2f)));
        Assert.Equal("E  Elraenn ile sohbet et", Ipucu(new Vector3(-3, 0, 2), new Vector3(-2.2f, 0, 2)));

        // The notification is given a 1 s lifetime: it is visible after one frame and gone after
        // 1.1 s more.
        O.Bildir("deneme bildirimi", 1);
        Kare();
        Assert.Contains("deneme bildirimi", Ekran);
        Kare(1.1f);
        Assert.DoesNotContain("deneme bildirimi", Ekran);
    }
}

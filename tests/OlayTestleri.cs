/*
 * Triggers the scenario's choice events, the director, the visitors and the residents' own
 * decisions, and follows their effects over real frames. Most tests first call HerkesSerbest so
 * that the residents are inside, free and idle, with the director's automatic events off. Cevapla
 * then fires an event and answers its panel with one key. Bekle polls with a time limit until the
 * consequence appears on screen, in the lights or in the scene objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Seçimli olaylar, yönetmen, misafirler ve sakinlerin kendi kararları.</summary>
public class OlayTestleri : Ortam
{
    /// <summary>
    /// Oyuncu rraenee; ev sahiplerinin hepsi ayakta, serbest ve birkaç saniye kendi kararını
    /// vermiyor. Yönetmenin kendi olayları kapalı.
    /// </summary>
    static void HerkesSerbest()
    {
        // Places the player at (-3, 0, 2) before the residents are reset.
        Oyna("rraenee", new Vector3(-3, 0, 2));
        Yonetmen.I.otomatikKapali = true;
        var ev = O.karakterler.Where(k => !k.misafir && !k.oyuncu).ToList();
        // Residents that start inactive, or outside, are activated so that everyone is in the
        // house.
        foreach (var k in ev) if (!k.gameObject.activeSelf) k.gameObject.SetActive(true);
        var oturan = ev.Where(k => k.durum == Durum.Oturuyor || k.durum == Durum.Yatiyor).ToList();
        foreach (var k in oturan) k.KalkmayaBasla();
        // Those sitting or lying start to stand, and all of them must be free within 3 s.
        Assert.True(Bekle(() => oturan.All(k => k.durum == Durum.Serbest), 3));
        // Sonrakini beklerken öncekiler yeniden bir işe dalmış olabilir; hepsi serbest kalana dek yinele.
        for (int tur = 0; tur < 4 && (tur == 0 || ev.Any(k => k.durum != Durum.Serbest)); tur++)
            foreach (var k in ev) { Serbest(k); k.KontrolAl(); k.KontrolBirak(); }
    }

    /// <summary>
    /// Returns the first transform with the given name, clones included, or null if there is none.
    /// Unity's FindObjectsByType with only a sort mode skips inactive objects.
    /// </summary>
    static Transform Nesne(string ad) => UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).FirstOrDefault(t => t.name == ad);
    static float Lamba => Bul<Light>("lamba_salon").intensity;

    /// <summary>
    /// The event must report that it started and must open the panel. One key press, which runs one
    /// frame, must close it.
    /// </summary>
    static void Cevapla(Func<bool> olay, Key tus)
    {
        Assert.True(olay());
        Assert.True(Secim.I.Acik);
        Bas(tus);
        Assert.False(Secim.I.Acik);
    }

    [Fact]
    public void SenaryoPanelAcar_RakamlaCevaplanir_ZamanAsimiVarsayilan_BesCevapGorevi()
    {
        Oyna("rraenee");
        // The scenario's first panel is awaited for up to 81 s and must appear after 55 s. Its
        // title and its first option, written as "1   " + the option, must be on screen.
        Assert.True(Bekle(() => Secim.I.Acik, 81));
        Assert.True(Time.time > 55);
        Assert.Contains(Secim.I.baslik, Ekran);
        Assert.Contains("1   " + Secim.I.secenekler[0], Ekran);
        Bas(Key.Digit1);
        Assert.False(Secim.I.Acik);

        int cevap = -1;
        // As the timed question below shows, the last two arguments act as a timeout in seconds
        // and a default index.
        Assert.True(Secim.Sor("iki", "soru", new[] { "a", "b" }, s => cevap = s, 14, 0));
        // Digit3 has no option in a two-option panel, so the panel stays open; Digit2 then answers
        // with index 1.
        Bas(Key.Digit3);
        Assert.True(Secim.I.Acik);
        Bas(Key.Digit2);
        Assert.Equal(1, cevap);
        Secim.Sor("zaman", "soru", new[] { "a", "b", "c" }, s => cevap = s, 1, 2);
        // With no key pressed, after 1.2 s the 1 s timeout applies the default index 2.
        Kare(1.2f);
        Assert.Equal(2, cevap);
        Assert.False(Gorev("5 seçimli olayda karar ver"));
        for (int i = 0; i < 3; i++) { Secim.Sor("üç", "soru", new[] { "a", "b", "c" }, s => cevap = s); Kare(); Bas(Key.Digit3); }
        Assert.Equal(2, cevap);
        // One extra frame is run, because the task tick shows up on the frame after the last
        // answer.
        Kare();
        Assert.True(Gorev("5 seçimli olayda karar ver"));
    }

    [Fact]
    public void KargoCevabi2_KoliYukariTasinir()
    {
        HerkesSerbest();
        Cevapla(Senaryo.I.KargoSecimi, Key.Digit2);
        // Within 40 s someone is carrying a box. Within 60 s, a Koli clone must lie within 1.5 m
        // of the director's box room.
        Assert.True(Bekle(() => O.karakterler.Any(k => k.tasiyor), 40));
        var oda = Yonetmen.I.koliOdasi.position;
        Assert.True(Bekle(() => UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None)
            .Any(t => t.name == "Koli(Clone)" && Vector3.Distance(t.position, oda) < 1.5f), 60));
    }

    [Fact]
    public void MustafaCevabi2_PanoyaGider_IsiklarKesilir()
    {
        HerkesSerbest();
        var m = Kisi("mustafa");
        Cevapla(Senaryo.I.MustafaSecimi, Key.Digit2);
        // Answer 2 must put Mustafa on the electric panel activity right away.
        Assert.Same(Yonetmen.I.elektrikPanosu, m.aktivite);
        Assert.True(Bekle(() => O.IsikOrani == 0, 40));
        Kare();
        Assert.Equal(0, Lamba);
        Assert.Contains("Elektrik gitti! (Mustafa kesmeden tamir ediyordu)", Ekran);
        // The light ratio reaches 0 within 40 s, and the outage notification is shown. The lamp
        // rises above 1 again within 5 s.
        Assert.True(Bekle(() => Lamba > 1, 5));
    }

    [Fact]
    public void AksamCevabi1_PizzaGelir()
    {
        HerkesSerbest();
        Cevapla(Senaryo.I.AksamYemegi, Key.Digit1);
        Kare(3);
        Assert.Contains("Pizza geldi! Herkes mutfağa.", Ekran);
        // After 3 s the pizza notification is shown and a pizza_kutusu object exists.
        Assert.NotNull(Nesne("pizza_kutusu"));
    }

    [Theory]
    [InlineData(Key.Digit1, 0.54f)]
    [InlineData(Key.Digit2, 0.144f)]
    public void HikayeCevabi1ve2_SomineSohbetiBaslar(Key tus, float lamba)
    {
        HerkesSerbest();
        Cevapla(Senaryo.I.HikayeSecimi, tus);
        Assert.Contains("Şömine başında gece sohbeti. Elraenn korku hikâyesi anlatacak...", Ekran);
        // At least two characters must be walking to seats whose names contain "L_".
        Assert.True(O.karakterler.Count(k => k.durum == Durum.KoltugaGidiyor && k.koltuk.name.Contains("L_")) >= 2);
        Kare(16);
        // After 16 s the lamp must read 0.54 for answer 1 and 0.144 for answer 2, that is, 0.45
        // and 0.12 of the full 1.2.
        Assert.Equal(lamba, Lamba, 0.01f);
    }

    [Fact]
    public void LimonataVeKomsuCevaplari()
    {
        HerkesSerbest();
        Cevapla(Senaryo.I.LimonataSecimi, Key.Digit1);
        // Lemonade answer 1 puts Mustafa on the barista activity at once.
        Assert.Equal("barista", Kisi("mustafa").aktivite.ad);
        Assert.Contains("Limonata: Bal şerbeti oldu ama herkes sevdi", Ekran);
        Cevapla(Senaryo.I.KapidakiKomsu, Key.Digit2);
        Kare(1.5f);
        // The neighbor answer 2 dims the lamp within 1.5 s to 1.2 × 0.85 = 1.02.
        Assert.Equal(1.2f * 0.85f, Lamba, 0.01f);
    }

    [Fact]
    public void YayinOlayi_BiriPCyeOturur_YayinAcilir_OyuncuIcinGorev()
    {
        HerkesSerbest();
        var pc = Yonetmen.I.pcKoltugu;
        // YayinAc sends someone to the PC seat, and that person must still be walking there.
        Assert.True(Yonetmen.I.YayinAc());
        var k = pc.dolu;
        Assert.Equal(Durum.KoltugaGidiyor, k.durum);
        Assert.True(Bekle(() => Yonetmen.I.yayinAcik, 20));
        Assert.True(Yonetmen.I.onAir.activeSelf);
        // Once the stream is on, the on-air object is shown and the chat speed multiplier is 2.2.
        Assert.Equal(2.2f, Chat.HizCarpani);
        Kare();
        Assert.Contains($"{k.ad} yayını açtı. Chat coştu.", Ekran);
        Serbest(k);
        // Freeing the streamer resets the multiplier to 1. A stream opened by a bot does not tick
        // the player's task.
        Assert.Equal(1f, Chat.HizCarpani);
        Assert.False(Gorev("Yayını aç"));

        var o = O.aktif;
        // The player is teleported 0.6 m past the PC seat's approach point, facing 90, before E is
        // pressed.
        o.Isinla(pc.Yaklasma + pc.transform.forward * 0.6f, 90);
        Kare(0.2f);
        Bas(Key.E);
        Assert.True(Bekle(() => Yonetmen.I.yayinAcik, 3));
        // When the player opens the stream with E, the task is ticked within 3 s.
        Assert.True(Gorev("Yayını aç"));
    }

    [Fact]
    public void UyuyanaBattaniyeOrtulur()
    {
        HerkesSerbest();
        var el = Kisi("elraenn");
        el.KoltugaYonel(Bul<Koltuk>("L_koltuk_yatak"));
        Assert.Equal(Durum.KoltugaGidiyor, el.durum);
        // Elraenn must reach the bed and be lying asleep within 20 s.
        Assert.True(Bekle(() => el.durum == Durum.Yatiyor && el.uyuyor, 20));
        // Örtecek biri boşta kalsın: yürüyen 25 sn karar vermez.
        Serbest(Kisi("taner")).GitVeBekle(el.transform.position + Vector3.back * 2);
        var omurga = Yardim.Bul(el.transform, "spine");
        // A blanket clone must be active within 0.1 m of Elraenn's spine bone within 45 s. On
        // failure, the message dumps the time, the positions and every active character's state.
        Assert.True(Bekle(() => Nesne("Battaniye(Clone)") is Transform b && b.gameObject.activeSelf
            && Vector3.Distance(b.position, omurga.position) < 0.1f, 45), $"{Time.time} {Nesne("Battaniye(Clone)")?.position} {omurga.position} {el.durum} " + string.Join(",", O.karakterler.Where(k=>k.gameObject.activeInHierarchy).Select(k => k.kimlik+":"+k.durum)));
    }

    [Fact]
    public void ZilCalar_PanelSorar_MisafirlerKapidanGelirVeAkvaryumaGider()
    {
        Oyna("rraenee", new Vector3(-3, 0, 2));
        // Yönetmenin ve senaryonun olayları (uyuyana bekleyen battaniye de) misafirleri yoldan çekmesin.
        Yonetmen.I.otomatikKapali = true;
        // Stopping the director's coroutines cancels events that are already waiting, such as the
        // blanket for a sleeper.
        Yonetmen.I.StopAllCoroutines();
        Senaryo.I.enabled = false;
        // Evdekiler misafirlerle sohbete durup yollarını kesmesin.
        foreach (var x in O.karakterler.Where(x => !x.misafir && !x.oyuncu)) x.gameObject.SetActive(false);
        ((List<Karakter>)Alan(O, "disarida")).Clear(); // zil çalınca dışarıdaki de gelmesin
        var firat = Kisi("firat");
        // Ringing for Fırat and Ceyda must open a panel within 6 s.
        Ziyaret.I.NoluyoYa();
        Assert.True(Bekle(() => Secim.I.Acik, 6));
        Assert.Contains("Kapıda Fırat ve Ceyda! (Noluyo Ya)", Ekran);
        Bas(Key.Digit2);
        Kare();
        Assert.True(firat.gameObject.activeSelf && Kisi("ceyda").gameObject.activeSelf);
        // After answer 2, both visitors are active and Fırat stands within 1 m of the outside door
        // point.
        Assert.True(Vector3.Distance(firat.transform.position, O.kapiDisi.position) < 1);
        Assert.True(Bekle(() => Gorev("Fırat ve Ceyda'yı ağırla"), 90), $"{Time.time} {firat.transform.position} {firat.durum} {Kisi("ceyda").durum} " + string.Join("|", Ekran));
        // Within 90 s the hosting task must be ticked, and Fırat must be within 2 m of (1.6, 3.2,
        // 9.8).
        Assert.True(Vector3.Distance(firat.transform.position, new Vector3(1.6f, 3.2f, 9.8f)) < 2, $"{Time.time} {firat.transform.position} {firat.durum} {firat.ajan.destination}");
    }

    [Fact]
    public void HavuzPartisiAtlatir_KurbagaGelipGider()
    {
        HerkesSerbest();
        Ziyaret.I.HavuzPartisi(0);
        Kare();
        Assert.Contains("Havuz partisi! Havlu 50 TL, şezlong 5000 TL.", Ekran);
        // Within 20 s someone must be below y = -0.3. Within the next 20 s, nobody may remain in
        // the Surus state.
        Assert.True(Bekle(() => O.karakterler.Any(k => k.transform.position.y < -0.3f), 20));
        Assert.True(Bekle(() => O.karakterler.All(k => k.durum != Durum.Surus), 20));

        var kurbaga = Ziyaret.I.kurbaga;
        Ziyaret.I.KurbagaGeldi();
        Assert.True(kurbaga.activeSelf);
        // The frog's text may appear either as a label or as the panel title, so both are
        // searched.
        Assert.Contains("Terasta yeşil bir ağaç kurbağası!", Ekran.Concat(new[] { Secim.I.baslik }));
        Bas(Key.Digit1);
        // After answer 1, the frog must be hidden within 15 s.
        Assert.True(Bekle(() => !kurbaga.activeSelf, 15));
    }

    [Fact]
    public void KararVerAktiviteyeKoltugaKisiyeYaDaIlgiNoktasinaGonderir()
    {
        Oyna("rraenee", new Vector3(-3, 0, 2));
        var k = Serbest(Kisi("taner"));
        var turler = new System.Collections.Generic.HashSet<string>();
        // Up to eighty decisions are made from (5, 0, 5) until all four kinds have been seen.
        for (int i = 0; i < 80 && turler.Count < 4; i++)
        {
            k.KontrolAl(); k.KontrolBirak();
            k.Isinla(new Vector3(5, 0, 5), 0);
            k.KararVer();
            if (k.durum == Durum.AktiviteyeGidiyor) turler.Add("aktivite");
            else if (k.durum == Durum.KoltugaGidiyor) turler.Add("koltuk");
            else if (O.ilgiNoktalari.Any(p => Vector3.Distance(p.position, k.ajan.destination) < 0.81f)) turler.Add("ilgi");
            else if (O.karakterler.Any(d => d != k && Vector3.Distance(d.transform.position, k.ajan.destination) < 1.11f)) turler.Add("kisi");
        }
        Assert.Equal(4, turler.Count);
    }

    [Fact]
    public void ZilDisaridakiniIceriGetirir()
    {
        Karakter disarida = null;
        // Rebuilds the scene up to thirty times until some non-guest resident starts inactive.
        for (int i = 0; i < 30 && disarida == null; i++)
            if ((disarida = O.karakterler.FirstOrDefault(k => !k.misafir && !k.gameObject.activeSelf)) == null) Kur();
        Oyna("elraenn");
        Assert.True(Bekle(() => disarida.gameObject.activeSelf, 50));
        // Within 50 s that resident must be active within 0.5 m of the outside door point, and the
        // "geldi." notification must follow.
        Assert.True(Vector3.Distance(disarida.transform.position, O.kapiDisi.position) < 0.5f);
        Kare();
        Assert.Contains($"{disarida.ad} geldi.", Ekran);
    }
}

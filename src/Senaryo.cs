/*
 * Runs a timed event director that, every minute or two, offers the player a three-way choice and
 * acts out the result through the characters, chat reactions, sounds and notifications. Update
 * keeps a single due time and, once it passes, walks a pool of event methods in a shuffled order
 * that favours those not run lately, stopping at the first one that accepts. Most event methods
 * first check that the characters they need are present or free, then return what Secim.Sor
 * returns; the chosen option index goes to a callback, and longer outcomes run as coroutines with
 * fixed waits. The set yapildi blocks repeats of one-off events, and the dictionary son stores
 * when each pool entry last ran.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Zamanlı olaylar: bir-iki dakikada bir oyuncuya bir seçim çıkar. Beklenmedik şeyler —
/// biri bir video bulur, kuryeci kapı çalar, Mustafa aleti alıyor, Eray ile Enis
/// yemek savaşına kalkıyor.
/// </summary>
public class Senaryo : MonoBehaviour
{
    /// <summary>
    /// Static handle, assigned in Awake, so other code can reach the event director without a scene
    /// search.
    /// </summary>
    public static Senaryo I;
    /// <summary>
    /// The living-room screen: the video event needs both this and its video to be set, and swaps
    /// it back to the oyun content when the video ends.
    /// </summary>
    public Ekran salonTV;
    /// <summary>
    /// Time.time at which Update may next try an event. Update pushes it forward, and the video
    /// event's postpone option can pull it in.
    /// </summary>
    private float sonraki;

    void Awake() { I = this; }
    /// <summary>
    /// The first event attempt comes 55 to 80 seconds after Start; later rounds are spaced 70 to
    /// 115 seconds apart.
    /// </summary>
    void Start() { sonraki = Time.time + UnityEngine.Random.Range(55f, 80f); }

    Oyun O => Oyun.I;
    Yonetmen Y => Yonetmen.I;
    /// <summary>
    /// Returns the first character in Oyun's list whose kimlik matches and whose object is active
    /// in the hierarchy, or null. Unlike Musait, it accepts busy characters and the
    /// player-controlled one.
    /// </summary>
    Karakter Kim(string id) => O.karakterler.FirstOrDefault(k => k != null && k.kimlik == id && k.gameObject.activeInHierarchy);
    /// <summary>
    /// Null-safe. It excludes the player-controlled character and anyone not in the Serbest state, so
    /// busy characters are never pulled into an event.
    /// </summary>
    bool Musait(Karakter k) => k != null && !k.oyuncu && k.durum == Durum.Serbest && k.gameObject.activeInHierarchy;
    /// <summary>
    /// Sorting by a fresh random value per element shuffles the list, so FirstOrDefault or Take on
    /// the result picks random free characters. Each call makes a new list in a new order.
    /// </summary>
    System.Collections.Generic.List<Karakter> Musaitler() => O.karakterler.Where(Musait).OrderBy(_ => UnityEngine.Random.value).ToList();
    /// <summary>
    /// The character the player controls at the moment; it can be null, which is why most calls on
    /// it use ?.
    /// </summary>
    Karakter Oyuncu => O.aktif;

    void Update()
    {
        // No new choice is opened while one is still on screen. Because sonraki is not moved here,
        // an overdue event fires on the first frame after the open choice closes.
        if (O == null || Secim.I == null || Secim.I.Acik) return;
        // Until the due time passes, Update returns straight away each frame.
        if (Time.time < sonraki) return;

        // Olay havuzu. Az önce olmayanı önce dene, hepsi olmadıysa bu tur sessiz.

        sonraki = Time.time + UnityEngine.Random.Range(70f, 115f);

        // Each entry pairs a key for son with an event method. A method returns true once its
        // event has started. A false return, from a failed precondition or from Secim.Sor, lets
        // the loop try the next entry.
        var havuz = new System.Collections.Generic.List<(string ad, Func<bool> run)>
        {
            ("video",    MaymunAkliVideosu),
            ("kargo",    KargoSecimi),
            ("mustafa",  MustafaSecimi),
            ("jüri",     YemekJurisi),
            ("aksam",    AksamYemegi),
            ("hikaye",   HikayeSecimi),
            ("uyuyan",   UyuyanSecimi),
            ("tarantula",TarantulaSecimi),
            ("kapı",     KapidakiKomsu),
            ("havuz",    HavuzSecimi),
            ("kurbaga",  KurbagaSecimi),
            ("kura",     KuraSecimi),
            ("limonata", LimonataSecimi),
            ("quiz",     SallaKazan),
            ("kamp",     KampSecimi),
            ("kart",     KartSecimi),
        };

        // Son gösterileni geri çevir
        foreach (var h in havuz.OrderBy(x => (son.TryGetValue(x.ad, out var t) ? t : -999f) + UnityEngine.Random.value * 60f))
            if (h.run()) { son[h.ad] = Time.time; break; }
    }

    /// <summary>
    /// One-off video event. Its key stays in yapildi unless the player picks the postpone option,
    /// which removes the key so the event can be offered again.
    /// </summary>
    public bool MaymunAkliVideosu()
    {
        // Besides the one-shot guard, the event needs the TV and its video set, because VideoAkisi
        // casts that video to VideoOyunu.
        if (yapildi.Contains("video") || salonTV == null || salonTV.video == null) return false;
        yapildi.Add("video");
        // Only the wording changes: the line names Elraenn if that character is active, and says
        // "Biri" otherwise.
        string atti = Kim("elraenn") != null ? "Elraenn" : "Biri";
        // Option 2 (watch later) gives chat lines, sets the next round only 40 seconds away, and
        // releases the one-shot key. That overrides the 70 to 115 second gap that Update has just
        // set. Options 0 and 1 both start VideoAkisi; only option 1 adds the closing subscribe
        // lines in chat.
        return Secim.Sor(
            "Chat bir link attı",
            "\"Abi Maymun Aklı diye bir kanal sizin evi oyun yapmış!\" " + atti + " linke baktı. Ne yapalım?",
            new[]
            {
                "Açın, salon TV'sinde hep beraber izleyelim",
                "Önce yayında chat'le izleyelim",
                "Sonra izleriz, maç bitsin",
            },
            s => { if (s == 2) { Chat.Tepki("izleyin ama", "link burda", "Maymun Aklı efsane"); sonraki = Time.time + 40f; yapildi.Remove("video"); } else StartCoroutine(VideoAkisi(s == 1)); },
            14f, 0);
    }

    /// <summary>
    /// Puts the video on the TV, seats the free characters facing it, has the people nearby react
    /// six times, then switches back to the game. It runs for about 49 to 67 seconds: 10 seconds of
    /// wait, then six gaps of 4 to 7 seconds, then 15 seconds.
    /// </summary>
    IEnumerator VideoAkisi(bool yayinda)
    {
        O.Bildir("Salon TV'sinde: Maymun Aklı videosu", 4f);
        Chat.Tepki("MAYMUN AKLI", "bu video efsane", "kendinizi izliyorsunuz KEKW", "yapay zekâ sizi yapmış");
        // The acik flag on the cast VideoOyunu is set here and cleared before the TV goes back to
        // oyun, so the two stay paired.
        salonTV.Goster(salonTV.video);
        ((VideoOyunu)salonTV.video).acik = true;

        // Salonda kim varsa ekrana dönsün: sayılı L köşe + sonraki gelenler sırayla yere
        var bos = O.koltuklar.Where(x => x.dolu == null && !x.yatak && x.name.Contains("L_")).ToList();
        // Takes at most two more characters than there are free seats. The first bos.Count of them
        // sit down, and the rest stand in a line. For example, with 3 seats and 5 free characters,
        // i=3 stands at z=6.1 and i=4 at z=7.0.
        var etrafta = Musaitler().Take(bos.Count + 2).ToList();
        for (int i = 0; i < etrafta.Count; i++)
        {
            // kalkmaYasagi is set 70 seconds ahead, which covers the longest run of this
            // coroutine, so the seated viewers should stay for the whole video.
            if (i < bos.Count) { etrafta[i].KoltugaYonel(bos[i]); etrafta[i].kalkmaYasagi = Time.time + 70f; }
            else etrafta[i].GitVeBekle(new Vector3(5.8f, 0f, 3.4f + i * 0.9f));
        }

        // The first reactions come 10 seconds after the video starts.
        yield return new WaitForSeconds(10f);
        string[] tepkiler = {
            "Bu bizim ev mi?!", "Ben bu kadar yakışıklı mıyım", "İguanayı bile koymuşlar",
            "Abi kafam niye böyle", "Taner abinin sakalına bak", "Bir gecede mi yapmış?",
            "L koltuğu bile var!", "Mustafa yine elektriği kesmiş KEKW"
        };
        // The speakers are anyone active within 9 units of the TV, counted once after the first
        // wait, and they are not checked again during the loop. If nobody is in range, the loop is
        // skipped.
        var konusanlar = O.karakterler.Where(k => k && k.gameObject.activeInHierarchy &&
            Vector3.Distance(k.transform.position, salonTV.transform.position) < 9f).ToList();
        // Six reaction lines at most; the speaker and the line are each picked with Sec on every
        // pass.
        for (int i = 0; i < 6 && konusanlar.Count > 0; i++)
        {
            konusanlar.Sec().Konus(tepkiler.Sec(), 3f);
            // Crowd noise plays only on odd passes (1, 3 and 5), so three times, placed 3 units
            // from the TV against its forward direction.
            if (i % 2 == 1) Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), salonTV.transform.position + salonTV.transform.forward * -3f, 0.45f, 1f, 14f);
            yield return new WaitForSeconds(UnityEngine.Random.Range(4f, 7f));
        }
        if (yayinda) Chat.Tepki("abone olun Maymun Aklı'na", "W video", "kanal linki?", "<3");

        // After the last reaction the video keeps going for 15 more seconds before the TV switches
        // back.
        yield return new WaitForSeconds(15f);
        ((VideoOyunu)salonTV.video).acik = false;
        salonTV.Goster(salonTV.oyun);
        O.Bildir("Video bitti. Maç kaldığı yerden.", 4f);
    }

    // ----- Beklenmedik şeyler -----

    public bool KargoSecimi()
    {
        // Always offered, since it has no precondition of its own; whether it opens depends on
        // Secim.Sor. Every choice starts KargoAkisi with the option index.
        return Secim.Sor(
            "Kapıda DHL kuryesi",
            "Sarı bir koli bıraktı. Üstünde Elraenn yazıyor. Ne yapalım?",
            new[]
            {
                "Yayında açalım (kutu açılımı)",
                "Mustafa yukarıdaki koli odasına çıkarsın",
                "Taner Abi tahmin etsin içinden ne çıkacak",
            },
            s => StartCoroutine(KargoAkisi(s)),
            14f, -1);
    }

    /// <summary>
    /// Plays the door sound first whatever the choice. Option 1 is handed to Yonetmen and ends
    /// there; options 0 and 2 run the unboxing with a random item.
    /// </summary>
    IEnumerator KargoAkisi(int s)
    {
        O.onKapi?.Cal();
        // Choice 1 is handed to Yonetmen's public Kargo method by reflection. If that method
        // is renamed, the lookup gives null and nothing happens.
        if (s == 1) { Y?.GetType().GetMethod("Kargo", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)?.Invoke(Y, null); yield break; }

        // The unboxer is Elraenn if active, or else a random free character. If there is neither,
        // nothing past the door sound happens.
        var el = Kim("elraenn") ?? Musaitler().FirstOrDefault();
        if (el == null) yield break;
        yield return new WaitForSeconds(2f);
        string[] olasi = { "yeni bir mikrofon", "iguana için ısı lambası", "40 tane patates (Enis için)", "kedi kulaklı pembe yastık", "Cengiz'e yeni yelek", "bir koli dolusu kart paketi" };
        // The real item is picked once, before Taner's guess. The guess is a separate pick from
        // the same list, so it may or may not match.
        string cikan = olasi.Sec();
        if (s == 2)
        {
            var taner = Kim("taner");
            if (taner != null) taner.Konus("Bence içinden " + olasi.Sec() + " çıkacak", 3.5f);
            yield return new WaitForSeconds(4f);
        }
        el.Konus("Bakalım ne gelmiş...", 2.5f);
        Yardim.Cal("koli", el.transform.position, 0.6f, 1f, 12f);
        yield return new WaitForSeconds(3f);
        el.Konus("Oha, " + cikan + "!", 3f);
        el.Tepki("laugh", 2f);
        Yardim.Cal("parilti", el.transform.position + Vector3.up, 0.5f, 1f, 12f);
        // The chat line is the item in upper case, cut to at most 14 characters. For example,
        // "yeni bir mikrofon" (17 characters) keeps only its first 14.
        Chat.Tepki("NE ÇIKTI", "unboxing W", cikan.ToUpperInvariant().Substring(0, Mathf.Min(14, cikan.Length)), "efsane");
    }

    /// <summary>
    /// Offered only while Mustafa is active, free and not player-controlled. The callback then uses
    /// the same character reference captured here.
    /// </summary>
    public bool MustafaSecimi()
    {
        var m = Kim("mustafa");
        if (!Musait(m)) return false;
        return Secim.Sor(
            "Mustafa tornavidayı aldı",
            "\"Abi o prizi değiştiriyorum, elektriği kesmeye gerek yok.\"",
            new[]
            {
                "Dur! Önce sigortayı indir",
                "Bırak yapsın, Mustafa'ya güveniyoruz",
                "Ben hallederim, ver tornavidayı",
            },
            s =>
            {
                if (s == 0)
                {
                    m.Konus("Tamam abi, haklısın", 2.5f);
                    Chat.Tepki("W Mustafa", "güvenlik önce", "sigortacı kral");
                    // The safe option sends Mustafa to Yonetmen's electrical panel activity.
                    m.AktiviteyeYonel(Y.elektrikPanosu);
                }
                else if (s == 1)
                {
                    // The power cut runs through a public Yonetmen method found by name.
                    Y.GetType().GetMethod("ElektrikGitti", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)?.Invoke(Y, null);
                }
                else
                {
                    Oyuncu?.Konus("Ver bakalım şunu", 2f);
                    if (UnityEngine.Random.value < 0.5f) Y.OyuncuElektrik(Oyuncu);
                    else { Chat.Tepki("usta", "W tamirci", "Mustafa izle öğren"); m.Konus("Abi sen ustaymışsın", 2.5f); }
                }
            }, 13f, 1);
    }

    /// <summary>
    /// Needs both Eray and Enis active, though they may be busy. All three outcomes play crowd
    /// noise at the point midway between the two, one unit up.
    /// </summary>
    public bool YemekJurisi()
    {
        var e = Kim("eray"); var n = Kim("enis");
        if (e == null || n == null) return false;
        return Secim.Sor(
            "Yemek Savaşları: jüri sensin",
            "Eray menemen yaptı, Enis \"patatesin hakkını verdim\" diyor. Kim kazandı?",
            new[]
            {
                "Eray (Yes şef!)",
                "Enis (patates kralı)",
                "Berabere, ikisine de patates cezası",
            },
            s =>
            {
                // When Eray wins, Enis is also sent to the potato activity, but only if that spot
                // exists, is empty, and Enis is free.
                if (s == 0) { e.Konus("Yes şef! Teşekkürler!", 2.5f); e.Tepki("dance", 2.5f); n.Konus("Ben ne yaptım?", 2.5f); Chat.Tepki("ERAY W", "yes şef", "Enis yine patates"); if (Y.patatesYeri && Y.patatesYeri.Bos && Musait(n)) n.AktiviteyeYonel(Y.patatesYeri); }
                else if (s == 1) { n.Konus("Sonunda! Patates kazandı!", 3f); n.Tepki("dance", 2.5f); e.Konus("Şef bu haksızlık", 2.5f); Chat.Tepki("ENİS KAZANDI", "tarih yazıldı", "patates W"); }
                else { e.Konus("Neden ben de?!", 2.5f); n.Konus("Ben zaten alışkınım", 2.5f); Chat.Tepki("ikisi de ceza KEKW", "adalet", "OMEGALUL"); }
                Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), (e.transform.position + n.transform.position) / 2f + Vector3.up, 0.5f, 1f, 12f);
            }, 14f, -1);
    }

    public bool AksamYemegi()
    {
        // Always offered. The pizza option goes to Yonetmen by reflection, the barbecue option
        // moves people into the garden, and the tea option sends one free character to brew tea.
        return Secim.Sor(
            "Akşam yemeği",
            "Herkes acıktı. Chat de soruyor: ne yiyoruz?",
            new[]
            {
                "Pizza söyleyelim",
                "Taner Abi mangalı yaksın",
                "Çay ve tost, sade olsun",
            },
            s =>
            {
                var f = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
                if (s == 0) Y.GetType().GetMethod("Pizza", f)?.Invoke(Y, null);
                else if (s == 1)
                {
                    // Taner is used if active, even when busy; otherwise a random free character.
                    // The barbecue activity is used only while it is empty.
                    var taner = Kim("taner") ?? Musaitler().FirstOrDefault();
                    var mangal = O.aktiviteler.FirstOrDefault(a => a && a.ad == "mangal");
                    if (taner != null && mangal != null && mangal.Bos) { taner.AktiviteyeYonel(mangal); taner.Konus("Közü ben yakarım", 2.5f); }
                    // Up to three free characters, from a new shuffle, wait at random points
                    // around (-0.5, 0, -3.4): x from -1.5 to 0.5 and z from -4.2 to -3.0.
                    foreach (var k in Musaitler().Take(3)) k.GitVeBekle(new Vector3(-0.5f + UnityEngine.Random.Range(-1f, 1f), 0f, -3.4f + UnityEngine.Random.Range(-0.8f, 0.4f)));
                    O.Bildir("Bahçede mangal keyfi.", 4f);
                    Chat.Tepki("mangal W", "köfte köfte", "acıktım");
                }
                else { var ck = O.aktiviteler.FirstOrDefault(a => a && a.ad == "çay demleme"); var k = Musaitler().FirstOrDefault(); if (k != null && ck != null && ck.Bos) k.AktiviteyeYonel(ck); Chat.Tepki("çay tost ikilisi", "sade ama güzel", "ince belli"); }
            }, 14f, -1);
    }

    public bool HikayeSecimi()
    {
        // Needs at least two free characters. Options 0 and 1 both start Yonetmen's fireside chat
        // by reflection; option 1 also dims the lights, and option 2 tells a joke instead.
        if (Musaitler().Count < 2) return false;
        return Secim.Sor(
            "Gece oldu, şömine yanıyor",
            "Ekip toplandı. Elraenn \"bir hikâye anlatayım mı?\" diyor.",
            new[]
            {
                "Korku hikâyesi (Bloody Mary)",
                "Işıkları tamamen kapat, en korkuncu olsun",
                "Komik bir anı anlat",
            },
            s =>
            {
                var f = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
                if (s < 2) { Y.GetType().GetMethod("SomineSohbeti", f)?.Invoke(Y, null); if (s == 1) StartCoroutine(EkstraKorku()); }
                else StartCoroutine(KomikAni());
            }, 14f, 0);
    }

    /// <summary>
    /// Dims the lights 13 seconds into the story, calling IsikCarpani with 0.12, then restores them
    /// to 1 twenty seconds later, so the dark spell runs from about 13 to 33 seconds.
    /// </summary>
    IEnumerator EkstraKorku()
    {
        yield return new WaitForSeconds(13f);
        O.IsikCarpani(0.12f, 2f);
        yield return new WaitForSeconds(20f);
        O.IsikCarpani(1f, 3f);
    }

    /// <summary>
    /// Four story lines, 3.4 seconds apart, take about 13.6 seconds. After them, every other
    /// character within 6 units of the teller reacts: seated ones cheer and everyone else laughs.
    /// </summary>
    IEnumerator KomikAni()
    {
        var el = Kim("elraenn") ?? Musaitler().FirstOrDefault();
        if (el == null) yield break;
        string[] satirlar = { "Bir gün iguana kaçtı...", "Bütün evi aradık...", "Bir baktık...", "Buzdolabının üstünde uyuyor!" };
        foreach (var l in satirlar) { el.Konus(l, 3f); yield return new WaitForSeconds(3.4f); }
        Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), el.Kafa.position, 0.55f, 1f, 12f);
        foreach (var k in O.karakterler)
            if (k && Vector3.Distance(k.transform.position, el.transform.position) < 6f && k != el)
                k.Tepki(k.durum == Durum.Oturuyor ? "sit_cheer" : "laugh", 2f);
        Chat.Tepki("KEKW", "iguana kral", "buzdolabı KEKW", "gerçek mi bu");
    }

    public bool UyuyanSecimi()
    {
        var el = Kim("elraenn");
        // Offered only while Elraenn is active, marked asleep and in the Yatiyor state.
        if (el == null || !el.uyuyor || el.durum != Durum.Yatiyor) return false;
        return Secim.Sor(
            "Elraenn L koltukta uyuyakaldı",
            "Yayın hâlâ açık, chat 'uyandırın' diye coşuyor.",
            new[]
            {
                "Üstüne battaniye ört, sessiz olun",
                "Kulağına \"MAÇ BAŞLADI!\" diye bağır",
                "Uyurken fotoğrafını çekip chat'e göster",
            },
            s =>
            {
                if (s == 0) { Y.UyuyanaBattaniye(el); Chat.Tepki("ne tatlı", "<3", "uyusun adam", "sessiz olun"); }
                else if (s == 1) StartCoroutine(Uyandir(el));
                else
                {
                    // The photo option changes nothing in the scene: it only plays a 2D sound,
                    // chat lines and a notice.
                    Yardim.Cal2D("parilti", 0.4f, 1.6f);
                    Chat.Tepki("ÇERÇEVELETİN", "duvar kâğıdı yaptım", "efsane poz", "KEKW");
                    O.Bildir("Fotoğraf chat'e düştü. 2.000 kişi kaydetti.", 4f);
                }
            }, 14f, 0);
    }

    /// <summary>
    /// Shout, then the sleeper starts to get up 0.6 seconds later, speaks and is scared 2.2 seconds
    /// after that, and 3 seconds on is sent to the first empty seat that has a screen, if there is
    /// one.
    /// </summary>
    IEnumerator Uyandir(Karakter el)
    {
        Oyuncu?.Konus("MAÇ BAŞLADI!", 1.5f);
        yield return new WaitForSeconds(0.6f);
        Yardim.Cal("ooo", el.transform.position + Vector3.up, 0.5f, 1f, 12f);
        el.KalkmayaBasla();
        yield return new WaitForSeconds(2.2f);
        el.Konus("NE? Kim kazanıyor?!", 2.5f);
        el.Tepki("scared", 1.2f);
        Chat.Tepki("KEKW", "uyandı", "maç yok ki OMEGALUL", "kalbi durdu");
        yield return new WaitForSeconds(3f);
        var l = O.koltuklar.FirstOrDefault(k => k.dolu == null && k.ekran != null);
        if (l != null) el.KoltugaYonel(l);
    }

    public bool TarantulaSecimi()
    {
        var el = Kim("elraenn");
        // Offered only while Elraenn is free. Taking the tarantula out uses the named activity,
        // and only while it exists and is empty.
        if (!Musait(el)) return false;
        return Secim.Sor(
            "Chat tarantulayı görmek istiyor",
            "Elraenn: \"Çıkarayım mı? Çok uysaldır.\"",
            new[]
            {
                "Çıkar, koluna al",
                "Sadece kutusunun içinde göster",
                "Hayır! Ben odadan çıkıyorum",
            },
            s =>
            {
                var at = O.aktiviteler.FirstOrDefault(a => a && a.ad == "tarantulayı kola al");
                if (s == 0) { if (at != null && at.Bos) el.AktiviteyeYonel(at); Chat.Tepki("ABİ İNDİR", "tüylü dostumuz", "ben kaçtım", "KEKW"); }
                else if (s == 1) { el.Konus("Bakın burada, uyuyor", 2.5f); Chat.Tepki("tatlıymış aslında", "bakamıyorum"); }
                else { Oyuncu?.Konus("Ben yokum!", 1.8f); Chat.Tepki("haklısın", "KEKW", "korkak W"); }
            }, 13f, -1);
    }

    public bool KapidakiKomsu()
    {
        // Always offered. The door sound plays whatever the choice, and only the "turn it down"
        // option changes anything, calling IsikCarpani with 0.85.
        return Secim.Sor(
            "Kapı çaldı: yan komşu",
            "\"Gençler biraz ses var ama... maç kaç kaç?\"",
            new[]
            {
                "İçeri buyur, maça ortak olsun",
                "Özür dile, sesi kıs",
                "Ona da bir tabak köfte götür",
            },
            s =>
            {
                O.onKapi?.Cal();
                if (s == 0) { Chat.Tepki("komşu W", "en iyi komşu", "maça gel abi"); O.Bildir("Komşu maçı kapıdan izleyip gitti, keyfi yerinde.", 4f); }
                else if (s == 1) { Chat.Tepki("saygı", "fısıltı modu", "chat sessiz"); O.IsikCarpani(0.85f, 1f); }
                else { Chat.Tepki("köfte diplomasisi", "W", "komşuluk böyle olur"); O.Bildir("Komşu köfteye bayıldı. Ses şikâyeti iptal.", 4f); }
            }, 13f, -1);
    }

    public bool HavuzSecimi()
    {
        // Needs Ziyaret and at least three free characters. The option index is passed straight to
        // Ziyaret.I.HavuzPartisi, which handles the party.
        if (Ziyaret.I == null || Musaitler().Count < 3) return false;
        return Secim.Sor(
            "Havuz partisi saati",
            "Mert tabelayı astı: \"Havlu 50 TL, şezlong kira 5000 TL.\" Ne yapalım?",
            new[]
            {
                "Herkes havuza! (birbirini atma serbest)",
                "Su tabancası savaşı",
                "Sakin sakin şezlong keyfi",
            },
            s => Ziyaret.I.HavuzPartisi(s),
            14f, 0);
    }

    /// <summary>
    /// One-off event with no prompt. It triggers Ziyaret's frog visit directly and returns true, so
    /// it counts as that round's event.
    /// </summary>
    public bool KurbagaSecimi()
    {
        if (Ziyaret.I == null || yapildi.Contains("kurbaga")) return false;
        yapildi.Add("kurbaga"); Ziyaret.I.KurbagaGeldi(); return true;
    }

    public bool KuraSecimi()
    {
        // The drawer offered by name is Cordiseps if active, or else a random free character, and
        // that character is carried into the coroutine.
        var cor = Kim("cordiseps") ?? Musaitler().FirstOrDefault();
        if (cor == null) return false;
        return Secim.Sor(
            "Kura çekiliyor",
            "Elraenn'in hazırladığı kâğıtlardan biri çekilecek. Kime çektirelim?",
            new[]
            {
                cor.ad + " çeksin",
                "Taner Abi çeksin",
                "Sen çek!",
            },
            s => StartCoroutine(KuraAkisi(s, cor)),
            14f, 0);
    }

    /// <summary>
    /// Option 1 uses Taner if active, or else falls back to the captured character. Option 2 uses
    /// the player character and ends at once if there is none.
    /// </summary>
    IEnumerator KuraAkisi(int s, Karakter cor)
    {
        var secilen = s == 0 ? cor : s == 1 ? (Kim("taner") ?? cor) : Oyuncu;
        if (secilen == null) yield break;
        // "INSTA" has no branch of its own and reaches the final else, which gives the story line.
        string[] olasi = { "KARIŞIM", "INSTA", "ŞARKI SÖYLE", "DANS ET", "TANER ABİ KÖŞESİNDE OTUR" };
        string cikan = olasi.Sec();
        secilen.Konus("Kâğıtta yazan: " + cikan + "!", 3f);
        Chat.Tepki("CEZA: " + cikan, "KEKW", "yapacaksın", "kurallar kurallar");
        yield return new WaitForSeconds(3.5f);
        if (cikan == "KARIŞIM")
        {
            secilen.Tepki("drink", 2.5f);
            yield return new WaitForSeconds(2.5f);
            // Only the Cordiseps character gets the "can't drink it" line; any other drawer gets a
            // generic one.
            secilen.Konus(secilen.kimlik == "cordiseps" ? "İçemiyorum abi, içemiyorum!" : "Bu ne ya?!", 3f);
            secilen.Tepki("scared", 1.2f);
            Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), secilen.Kafa.position, 0.55f, 1f, 12f);
        }
        else if (cikan == "DANS ET" || cikan == "ŞARKI SÖYLE")
        {
            secilen.EmoteBasla("dance", 6f);
            Yardim.Cal("alkis", secilen.Kafa.position, 0.45f, 1f, 12f);
        }
        else if (cikan == "TANER ABİ KÖŞESİNDE OTUR")
        {
            // The drawer is sent to a free seat with ipucu "taner", if there is one, unless that
            // drawer is the player character.
            var k = O.koltuklar.FirstOrDefault(x => x.ipucu == "taner" && x.dolu == null);
            if (k != null && !secilen.oyuncu) secilen.KoltugaYonel(k);
        }
        else secilen.Konus("Story atıyorum, beni etiketleyin", 3f);
    }

    public bool SallaKazan()
    {
        // Always offered. Each option only gives lines and chat. Elraenn and Taner are looked up
        // again inside the callback, so their lines are skipped if they are not active then.
        return Secim.Sor(
            "Salla Kazan yarışmasına hoş geldiniz!",
            "Elraenn soruyor: \"Dünyadaki en uzun sakal kaç metredir?\"",
            new[]
            {
                "5,33 metre",
                "Taner Abi'ninkinden uzun değildir",
                "Salla gitsin: 12 metre",
            },
            s =>
            {
                var el = Kim("elraenn"); var tn = Kim("taner");
                if (s == 0) { el?.Konus("DOĞRU! Bilginize sunarız efendim.", 3f); Yardim.Cal2D("alkis", 0.35f, 1f); Chat.Tepki("bildi W", "ansiklopedi", "kral"); }
                else if (s == 1) { tn?.Konus("Gençler... saygı.", 2.5f); tn?.Tepki("laugh", 2f); Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), (tn ?? el ?? Oyuncu).Kafa.position, 0.5f, 1f, 12f); Chat.Tepki("TANER ABİ KEKW", "saygılar", "sakal efsanesi"); }
                else { el?.Konus("Salla kazan dedik ama bu kadar da değil!", 3f); Chat.Tepki("OMEGALUL", "12 metre KEKW", "salladı"); }
            }, 14f, -1);
    }

    /// <summary>
    /// Needs at least two free characters. Every choice lights the campfire through Yonetmen, and
    /// the chosen scene plays 14 seconds later.
    /// </summary>
    public bool KampSecimi()
    {
        if (Musaitler().Count < 2) return false;
        return Secim.Sor(
            "Limon Tayfa kamp gecesi",
            "Çadırlar bahçede, ateş hazır. Elraenn: \"Ben gece bunların hepsini korkutacağım.\"",
            new[]
            {
                "Çadırları kurun, ateşi yakın",
                "Elraenn herkesi korkutsun",
                "Marshmallow gecesi, sakin",
            },
            s => StartCoroutine(KampAkisi(s)),
            14f, 0);
    }

    IEnumerator KampAkisi(int s)
    {
        Y.KampAtesi();
        yield return new WaitForSeconds(14f);
        var el = Kim("elraenn") ?? Musaitler().FirstOrDefault();
        // Campers are the characters seated on seats whose ipucu is "kamp", counted once at the
        // 14-second mark. The scare and marshmallow outcomes act only on them.
        var kamptakiler = O.karakterler.Where(k => k && k.durum == Durum.Oturuyor && k.koltuk != null && k.koltuk.ipucu == "kamp").ToList();
        if (s == 0)
        {
            el?.Konus("Biz bununla ayı kaçırırız!", 3f);
            Chat.Tepki("çadır ustaları", "tente gerildi", "ayı yok merak etmeyin");
        }
        else if (s == 1)
        {
            el?.Konus("Şşş... duydunuz mu o sesi?", 3f);
            yield return new WaitForSeconds(4f);
            // If no teller was found, the scare sound plays at the world origin instead.
            Yardim.Cal("korku", el != null ? el.transform.position : Vector3.zero, 0.6f, 1f, 20f);
            yield return new WaitForSeconds(2.6f);
            foreach (var k in kamptakiler) k.Tepki("scared", 1.2f);
            Chat.Tepki("AAAA", "kalbim", "KEKW", "Elraenn yine yaptı");
            yield return new WaitForSeconds(1.5f);
            Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), el != null ? el.Kafa.position : Vector3.zero, 0.55f, 1f, 18f);
        }
        else
        {
            // At most three campers speak, 1.5 seconds apart; with no campers only the chat line
            // plays.
            foreach (var k in kamptakiler.Take(3))
            {
                k.Konus(new[] { "Marshmallow kimde?", "Benimki yandı!", "Bir tane daha" }.Sec(), 2.5f);
                yield return new WaitForSeconds(1.5f);
            }
            Chat.Tepki("marshmallow W", "sakin gece", "<3");
        }
    }

    public bool KartSecimi()
    {
        // Fırat and Ceyda are both required; Elraenn is optional and only gives the opening line.
        var f = Kim("firat"); var c = Kim("ceyda"); var el = Kim("elraenn");
        if (f == null || c == null) return false;
        return Secim.Sor(
            "Kart paketleri açılıyor",
            "Fırat, Ceyda ve Elraenn masaya paketleri dizdi. Kurallar ne olsun?",
            new[]
            {
                "Herkes kendi açtığını alır",
                "Parlak çıkan ortaya konur",
                "Ceyda seçsin, başına buyruk!",
            },
            s => StartCoroutine(KartAkisi(s, f, c, el)),
            14f, 0);
    }

    IEnumerator KartAkisi(int s, Karakter f, Karakter c, Karakter el)
    {
        // Elraenn speaks only when present and not player-controlled. Options 1 and 2 share the
        // "don't bend it" line.
        if (el != null && !el.oyuncu)
            el.Konus(s == 0 ? "Bak benim açtıklarım bende, Fırat'ın açtıkları Fırat'ta!" : "Bükmeyeceksin, kırmayacaksın!", 3.5f);
        yield return new WaitForSeconds(3.8f);
        Yardim.Cal("parilti", f.Kafa.position, 0.5f, 1f, 12f);
        // Whether the pack is shiny is a coin flip, independent of the chosen rule.
        f.Konus(UnityEngine.Random.value < 0.5f ? "PARLAK ÇIKTI!" : "Bu aynısı değil, küçük hâli...", 3f);
        Chat.Tepki("PARLAK", "pack aç pack", "Fırat şanslı", "efsane kart");
        yield return new WaitForSeconds(3.5f);
        if (s == 2)
        {
            c.Konus("Hepsi benim. Başına buyruk!", 3f);
            f.Konus("Rahatsız oluyorum...", 2.5f);
            Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), c.Kafa.position, 0.5f, 1f, 12f);
        }
        else if (s == 1) c.Konus("Ortaya koyduk, kimse dokunmasın!", 3f);
        else c.Konus("Hım, çok iyi!", 2.5f);
    }

    /// <summary>
    /// Offered only while Mustafa is free. He is sent to the barista activity if it is empty, but
    /// the result text depends only on the choice.
    /// </summary>
    public bool LimonataSecimi()
    {
        var m = Kim("mustafa");
        if (!Musait(m)) return false;
        return Secim.Sor(
            "Barista Mustafa limonata yapıyor",
            "Tarif 4-6 kaşık bal diyor. Elraenn \"8 kaşık koyalım\" diye ısrar ediyor.",
            new[]
            {
                "8 kaşık! Tatlı güzel olur",
                "Tarife uy, 5 kaşık",
                "Bal yok, ekşi olsun",
            },
            s =>
            {
                var barista = O.aktiviteler.FirstOrDefault(a => a && a.ad == "barista");
                if (barista != null && barista.Bos) m.AktiviteyeYonel(barista);
                string sonuc = s == 0 ? "Bal şerbeti oldu ama herkes sevdi" : s == 1 ? "Biraz ekşi ama güzel" : "Yüzler buruştu KEKW";
                O.Bildir("Limonata: " + sonuc, 4f);
                Chat.Tepki(s == 0 ? "şeker komasu" : s == 1 ? "tarif ustası" : "limon suyu içtiler KEKW", "barista Mustafa W", "bana da bir bardak");
            }, 14f, -1);
    }

    /// <summary>
    /// Keys of one-off events that have already run. The video event can take its key back out.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<string> yapildi = new System.Collections.Generic.HashSet<string>();
    /// <summary>
    /// Pool key to the Time.time of its last successful run. Update adds a random value from 0 to
    /// 60 to this value when ordering the pool. Entries that never ran count as -999, so they
    /// always sort before any that have run. Two entries that ran within 60 seconds of each other
    /// may swap places: for example, runs at 100 and 140 give ranges of 100 to 160 and 140 to 200.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, float> son = new System.Collections.Generic.Dictionary<string, float>();
}

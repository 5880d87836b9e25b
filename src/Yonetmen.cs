/*
 * Runs one scheduler that starts a house event every 45–85 seconds, with the first attempt 18–30
 * seconds after start. Each attempt tries the events in an order that pushes recently run ones
 * toward the back, and stops at the first event method that reports it could start. Event methods
 * check for free characters, seats or activities and return false when something is missing.
 * Otherwise they send characters somewhere directly or start a coroutine that runs a timed
 * sequence. They share the Oyun singleton for characters, notifications and lighting. The fear
 * flag and blanket fields carry state between coroutines and the per-frame light cycling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Ev düzeni: yayın, şömine hikayeleri, elektrik, kargo, yemek savaşları, pizza.
/// Tek bir Yönetmen Ev'in her ~45-85 sn'de bir içinden 1 olay seçer; ev asla sessiz kalmaz.</summary>
public class Yonetmen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so when several instances exist the last one to wake is the one other code
    /// reaches.
    /// </summary>
    public static Yonetmen I;

    /// <summary>
    /// Target seat for the stream event, which refuses to start while someone sits in it.
    /// </summary>
    public Koltuk pcKoltugu;
    public Aktivite elektrikPanosu;
    public Aktivite patatesYeri;
    /// <summary>
    /// Drop point at the door and target spot in the storage room for the parcel event.
    /// </summary>
    public Transform koliKapi, koliOdasi, battaniyeYeri;
    public GameObject onAir;          // PC yayın ışığı
    public Light[] rgbLambalar;

    /// <summary>
    /// Time.time at which Update next tries to start an event.
    /// </summary>
    float sonraki;
    /// <summary>
    /// Changed only through YayinDurumu, which also switches the on-air object and the chat speed.
    /// </summary>
    public bool yayinAcik;
    [System.NonSerialized]
    public bool otomatikKapali;
    /// <summary>
    /// Count of parcels stacked in the storage room; it picks the slot for the next one.
    /// </summary>
    int koliSayisi;

    void Awake() { I = this; }

    void Start()
    {
        // The first event comes sooner than the regular 45–85 second interval.
        sonraki = Time.time + Random.Range(18f, 30f);
        if (onAir) onAir.SetActive(false);
    }

    Oyun O => Oyun.I;
    /// <summary>
    /// Matches by id among active characters only and returns null when none matches, so callers
    /// check it, usually through Musait.
    /// </summary>
    Karakter Kim(string id) => O.karakterler.FirstOrDefault(k => k != null && k.kimlik == id && k.gameObject.activeInHierarchy);
    /// <summary>
    /// A character is free only when it is not player-controlled, is in the Serbest state and is
    /// active.
    /// </summary>
    bool Musait(Karakter k) => k != null && !k.oyuncu && k.durum == Durum.Serbest && k.gameObject.activeInHierarchy;
    /// <summary>
    /// Free characters in shuffled order, so taking from the front picks random participants.
    /// </summary>
    List<Karakter> Musaitler()
        => O.karakterler.Where(Musait).OrderBy(_ => Random.value).ToList();

    // ================= ARA ALARMI =================
    void Update()
    {
        // Hue wraps every ~33 seconds (0.03 per second). This is skipped while korkuModu keeps the
        // lights red during the scare.
        if (rgbLambalar != null && !korkuModu)
            foreach (var l in rgbLambalar)
                if (l) l.color = Color.HSVToRGB(Mathf.Repeat(Time.time * 0.03f, 1f), 0.7f, 1f);

        if (otomatikKapali) return;
        if (Time.time < sonraki) return;
        // The next time is set before any event is tried, so when none can start nothing retries
        // until the next window.
        sonraki = Time.time + Random.Range(45f, 85f);

        // Each entry's function both checks its preconditions and starts the event when it returns
        // true.
        var olaylar = new List<(string ad, System.Func<bool> f)>
        {
            ("yayin", YayinAc),
            ("somine", SomineSohbeti),
            ("elektrik", ElektrikGitti),
            ("kargo", Kargo),
            ("yemek", YemekSavasi),
            ("pizza", Pizza),
            ("masa", MasaTesti),
            ("patates", PatatesCezasi),
            ("kamp", KampAtesi),
            ("atv", AtvTuru),
            ("kahve", KahveMolasi),
        };
        // yakın zamanda çalışan olaylar sona kalsın
        foreach (var o in olaylar.OrderBy(a => (sonCalisma.TryGetValue(a.ad, out float t) ? t : 0f) + Random.value * 30f))
        {
            // Sort key is the last start time (0 if never run) plus up to 30 seconds of noise. A
            // never-run event keys 0–30, while one started at t=200 keys 200–230 and is tried
            // later.
            if (o.f())
            {
                // Only the event that actually started gets its time recorded.
                sonCalisma[o.ad] = Time.time;
                break;
            }
        }
    }

    // ================= YAYIN =================
    public bool YayinAc()
    {
        // Fails while the stream is already on, the seat is missing, or the seat is occupied.
        if (yayinAcik || pcKoltugu == null || pcKoltugu.dolu != null) return false;
        var el = Kim("elraenn");
        // Falls back to the first free character in shuffled order.
        if (!Musait(el)) el = Musaitler().FirstOrDefault();
        if (el == null) return false;
        // Only sends the character to the seat; the stream state changes in YayinDurumu, not here.
        el.KoltugaYonel(pcKoltugu);
        return true;
    }
    public void YayinDurumu(Karakter k, bool acik)
    {
        // Calls that repeat the current state do nothing, so sounds and messages fire once per
        // change.
        if (acik == yayinAcik) return;
        yayinAcik = acik;
        if (onAir) onAir.SetActive(acik);
        if (acik)
        {
            Yardim.Cal2D("yayin_ding", 0.35f);
            // A player-controlled streamer also completes the stream task.
            if (k.oyuncu) Gorevler.Tamamla("yayin");
            k.Konus("Hop! Arkadaşlar selamlar", 3.5f);
            O.Olay("yayin", k, null);
            O.Bildir($"{k.ad} yayını açtı. Chat coştu.", 4f);
            // The chat speed multiplier stays raised while streaming and is reset to 1 on stop.
            Chat.HizCarpani = 2.2f;
        }
        else
        {
            k.Konus("Öpüyorum hepinizi", 3f);
            Chat.Tepki("görüşürüz babuş", "yayın bitti mi", "öptük", "<3");
            Chat.HizCarpani = 1f;
        }
    }

    // ================= HİKAYE ÖĞLESİ (ortak sohbet) =================
    public bool SomineSohbeti()
    {
        // el may be null or busy; SomineAkisi then uses the first free character as narrator.
        var el = Kim("elraenn");
        var l = Musaitler();
        if (l.Count < 2) return false;
        // Only empty, non-bed seats whose name contains "L_" qualify, and at least two are needed.
        var koltuklar = O.koltuklar.Where(x => x.dolu == null && !x.yatak && x.name.Contains("L_")).ToList();
        if (koltuklar.Count < 2) return false;
        StartCoroutine(SomineAkisi(koltuklar, l, el));
        return true;
    }
    IEnumerator SomineAkisi(List<Koltuk> koltuklar, List<Karakter> l, Karakter el)
    {
        O.Bildir("Şömine başında gece sohbeti. Elraenn korku hikâyesi anlatacak...", 4f);
        Chat.Tepki("korku hikâyesi saati", "ışıkları kapatın", "bloody mary anlatcak kesin");
        var gelenler = new List<Karakter>();
        // The narrator is enumerated first and so gets seat 0. The others take the remaining seats
        // in shuffled order, and Take keeps the seat index in range.
        var anlatan = Musait(el) ? el : l[0];
        foreach (var k in (new[] { anlatan }).Concat(l.Where(x => x != anlatan)).Take(koltuklar.Count))
        {
            var s = koltuklar[gelenler.Count];
            k.KoltugaYonel(s); gelenler.Add(k);
            // The 50 second stand-up block covers the roughly 34 seconds the sequence takes (12 +
            // 5×3.6 + 2.5 + 1.5).
            k.kalkmaYasagi = Time.time + 50f;
        }
        yield return new WaitForSeconds(12f);
        // Only the narrator is checked. If they are not seated after 12 seconds the story is
        // dropped, while the others keep their seats and their stand-up block.
        if (anlatan.durum != Durum.Oturuyor) yield break;   // dizilim iptal olmuş
        // The light multiplier is lowered for the story and set back to 1 at the end.
        O.IsikCarpani(0.45f, 2f);
        anlatan.anlatiyor = true;
        string[] hikaye = {
            "Size bir hikâye anlatayım...",
            "Eski mahallede bir büyücü vardı.",
            "Gece yarısı aynanın karşısına geçtin mi...",
            "Üç kere söylersen...",
            "BLOODY MARY!"
        };
        foreach (var s in hikaye)
        {
            anlatan.Konus(s, 3.2f);
            yield return new WaitForSeconds(3.6f);
        }
        // KORKUTMA
        korkuModu = true;
        // korkuModu was just set, so Update no longer overwrites this red until the flag is
        // cleared below.
        if (rgbLambalar != null) foreach (var lm in rgbLambalar) if (lm) lm.color = Color.red;   // RGB → kan kırmızısı
        Yardim.Cal2D("korku", 0.8f);
        yield return new WaitForSeconds(2.5f);
        O.Karart(0.7f);
        foreach (var k in gelenler) k.Tepki("scared", 1.2f);
        Chat.Tepki("AAAAAA", "kalbim", "KEKW", "Mustafa çığlık attı", "OMEGALUL");
        yield return new WaitForSeconds(1.5f);
        anlatan.anlatiyor = false;
        foreach (var k in gelenler)
            if (k != anlatan) k.Konus(Random.value < 0.5f ? "Abi yapma ya!" : "Kalbim durdu", 2.5f);
        Yardim.Cal("kahkaha1", anlatan.Kafa.position, 0.6f, 1f, 12f);   // anlatan gülüyor
        // Hue cycling in Update resumes on the next frame.
        korkuModu = false;
        O.IsikCarpani(1f, 3f);
    }

    // ================= ELEKTRİK GİTTİ =================
    public bool ElektrikGitti()
    {
        // Needs the panel activity to be free and a specific character to be free.
        if (elektrikPanosu == null || !elektrikPanosu.Bos) return false;
        var m = Kim("mustafa");
        if (!Musait(m)) return false;
        StartCoroutine(ElektrikAkisi(m));
        return true;
    }
    IEnumerator ElektrikAkisi(Karakter m)
    {
        m.AktiviteyeYonel(elektrikPanosu);
        float t0 = Time.time;
        while (m.durum != Durum.Aktivite && Time.time - t0 < 25f) yield return null;
        // Gives up if the character has not entered the activity state within 25 seconds of
        // polling.
        if (m.durum != Durum.Aktivite) yield break;
        m.Konus("Bi priz takıcam, kesmeye gerek yok...", 3f);
        yield return new WaitForSeconds(3.5f);
        Yardim.Cal2D("elektrik_git", 0.8f);
        O.Karart(3.2f);
        Chat.Tepki("ELEKTRİK GİTTİ", "MUSTAFAAAA", "yine mi Mustafa", "KEKW", "sigortaya bakın");
        O.Bildir("Elektrik gitti! (Mustafa kesmeden tamir ediyordu)", 4f);
        // Every other active character reacts, whether player-controlled or not.
        foreach (var k in O.karakterler)
            if (k && k.gameObject.activeInHierarchy && k != m)
                k.Konus(Random.value < 0.5f ? "MUSTAFA!" : "Ne oldu?!", 2f);
        yield return new WaitForSeconds(3.4f);
        Yardim.Cal2D("elektrik_gel", 0.6f);
        m.Konus("Kesmeden yaptım abi, çalışıyor", 3f);
    }
    // oyuncu priz takarsa
    public void OyuncuElektrik(Karakter k) => StartCoroutine(OyuncuElektrikAkisi(k));
    /// <summary>
    /// A player-triggered outage starts after 2.5 seconds and has no dialogue or notification.
    /// </summary>
    IEnumerator OyuncuElektrikAkisi(Karakter k)
    {
        yield return new WaitForSeconds(2.5f);
        Yardim.Cal2D("elektrik_git", 0.8f);
        O.Karart(2.6f);
        Chat.Tepki("ELEKTRİK GİTTİ", "sigortayı attın KEKW", "Mustafa'ya döndün", "OMEGALUL");
        yield return new WaitForSeconds(2.8f);
        Yardim.Cal2D("elektrik_gel", 0.6f);
    }

    // ================= KARGO KOLİSİ =================
    public bool Kargo()
    {
        if (koliKapi == null || koliOdasi == null) return false;
        var l = Musaitler();
        // Prefers a specific id among free characters, otherwise the first in shuffled order.
        var k = l.FirstOrDefault(x => x.kimlik == "mustafa") ?? l.FirstOrDefault();
        if (k == null) return false;
        StartCoroutine(KargoAkisi(k));
        return true;
    }
    IEnumerator KargoAkisi(Karakter k)
    {
        // The door sound and event hook run first; the parcel appears two seconds later.
        O.onKapi?.Cal();
        O.Olay("kargo", null, null);
        yield return new WaitForSeconds(2f);
        var koli = Instantiate(Resources.Load<GameObject>("Koli"), koliKapi.position, koliKapi.rotation);
        Yardim.Cal("koli", koliKapi.position, 0.6f);
        // The carrier is sent to a point 0.6 m in front of the door.
        k.GitVeBekle(koliKapi.position + koliKapi.forward * 0.6f);
        float t0 = Time.time;
        while (Vector3.Distance(k.transform.position, koliKapi.position) > 1.0f && Time.time - t0 < 25f) yield return null;
        // Walking ends on arrival within 1 m or after 25 seconds. A carrier that is then
        // player-controlled or busy drops the job, and the door parcel removes itself 30 seconds
        // later.
        if (k.oyuncu || k.durum != Durum.Serbest) { Destroy(koli, 30f); yield break; }
        Destroy(koli);
        k.KoliAl();
        k.Konus(Random.value < 0.5f ? "Yine koli geldi" : "Bunu yukarı çıkarıyorum", 2.5f);
        k.GitVeBekle(koliOdasi.position);
        t0 = Time.time;
        while (Vector3.Distance(k.transform.position, koliOdasi.position) > 1.2f && Time.time - t0 < 40f) yield return null;
        // Reached on arrival within 1.2 m or after 40 seconds, so on a timeout the stacked parcel
        // still appears in the room.
        k.ElBirak();
        koliSayisi++;
        // x cycles 0, 0.6, −0.6 by count mod 3, and y rises 0.42 per full three. For example count
        // 1 gives x 0, y 0, and count 3 gives x −0.6, y 0.42. The integer Random.Range gives −10
        // to 9 degrees.
        Instantiate(Resources.Load<GameObject>("Koli"),
            koliOdasi.position + new Vector3((koliSayisi % 3) * 0.6f - 0.6f, (koliSayisi / 3) * 0.42f, 0),
            Quaternion.Euler(0, Random.Range(-10, 10), 0));
        Yardim.Cal("koli", koliOdasi.position, 0.6f);
        // Hands the carrier back to normal decision making.
        k.KararVer();
    }

    // ================= YEMEK SAVAŞLARI =================
    public List<Koltuk> kampSandalyeleri = new List<Koltuk>();
    public List<Aktivite> mutfakIsleri = new List<Aktivite>();
    /// <summary>
    /// Time.time of each event's last successful start, keyed by the names in Update's list.
    /// </summary>
    readonly Dictionary<string, float> sonCalisma = new Dictionary<string, float>();

    public bool YemekSavasi()
    {
        var l = Musaitler();
        // Null entries are skipped; at least two free characters and two free kitchen activities
        // are needed.
        var isler = mutfakIsleri.Where(a => a && a.Bos).ToList();
        if (l.Count < 2 || isler.Count < 2) return false;
        O.Bildir("Yemek Savaşları başladı! Şef Elraenn, asistan Eray.", 4f);
        Chat.Tepki("YEMEK SAVAŞLARI", "Taner abi jüri olsun", "yes şef", "mutfak yanacak");
        var eray = Kim("eray");
        if (Musait(eray)) eray.Konus("Yes şef!", 2.5f);
        // The pan accident runs on its own timer and may do nothing.
        StartCoroutine(TavaPatlamasi());
        int n = 0;
        // The two preferred ids sort first because true orders above false. At most three
        // characters are assigned, and never more than the free activities.
        foreach (var k in l.OrderByDescending(x => x.kimlik == "eray" || x.kimlik == "elraenn"))
        {
            if (n >= isler.Count) break;
            if (n >= 3) break;
            k.AktiviteyeYonel(isler[n]);
            n++;
        }
        return true;
    }

    // ================= PİZZA =================
    public bool Pizza()
    {
        var l = Musaitler();
        if (l.Count < 2) return false;
        StartCoroutine(PizzaAkisi(l));
        return true;
    }
    IEnumerator PizzaAkisi(List<Karakter> l)
    {
        O.onKapi?.Cal();
        yield return new WaitForSeconds(2.5f);
        O.Olay("pizza", null, null);
        O.Bildir("Pizza geldi! Herkes mutfağa.", 4f);
        // The collider is removed so nothing collides with the box.
        var kutu = GameObject.CreatePrimitive(PrimitiveType.Cube);
        kutu.name = "pizza_kutusu";
        Destroy(kutu.GetComponent<Collider>());
        kutu.transform.position = new Vector3(4f, 0.99f, 9.3f);   // mutfak AKTİVİTE masası üstü
        kutu.transform.localScale = new Vector3(0.45f, 0.05f, 0.45f);
        var r = kutu.GetComponent<Renderer>();
        r.material = Yardim.Lit();
        r.material.SetColor("_BaseColor", new Color(0.78f, 0.62f, 0.42f));
        // etrafa düzgün dağıl (ortada yığılmasın)
        Vector3[] noktalar = {
            new Vector3(2.6f, 0f, 8.4f), new Vector3(3.6f, 0f, 8.3f), new Vector3(4.6f, 0f, 8.3f),
            new Vector3(5.6f, 0f, 8.6f), new Vector3(5.6f, 0f, 10.2f), new Vector3(2.6f, 0f, 10.3f)
        };
        // Up to six characters each get one fixed standing point.
        int i = 0;
        foreach (var k in l.Take(noktalar.Length)) k.GitVeBekle(noktalar[i++]);
        yield return new WaitForSeconds(9f);
        // pizzaya dönsünler ki 5-6 kişi aynı tabaktan yesin (güvenlik ağı)
        foreach (var k in l.Take(noktalar.Length))
            if ((Musait(k) || k.durum == Durum.Serbest) && !k.oyuncu)
            {
                // A free, non-player character turns toward the box's x,z position only when it is
                // between 0.1 and 3 m away; the rest keep their facing.
                var df = (new Vector3(4f, 0f, 9.3f) - k.transform.position);
                df.y = 0;
                if (df.sqrMagnitude > 0.01f && df.magnitude < 3f) k.transform.rotation = Quaternion.LookRotation(df);
            }
        string[] sozler = { "Benim dilim bu!", "Kenarları kim yemiyor?", "Ketçap var mı?", "Bir dilim daha", "Diyet yarın" };
        // Only the first four speak, 1.2 seconds apart.
        foreach (var k in l.Take(4))
        {
            k.Konus(Yardim.Sec(sozler), 2.5f);
            yield return new WaitForSeconds(1.2f);
        }
        yield return new WaitForSeconds(20f);
        // About 36 seconds after the doorbell, the box is removed and every listed character,
        // including any who never arrived, goes back to deciding.
        Destroy(kutu);
        foreach (var k in l) k.KararVer();
    }

    // Zaman zaman tava patlıyor
    IEnumerator TavaPatlamasi()
    {
        // Fires 14–22 seconds after the kitchen event starts, then skips 40% of the time.
        yield return new WaitForSeconds(Random.Range(14f, 22f));
        if (Random.value < 0.4f) yield break;             // her yemek patlamasın
        // Only the activity named "ocakta yemek" can burst, and only while someone is using it.
        var ocakta = mutfakIsleri.FirstOrDefault(a => a && a.ad == "ocakta yemek");
        if (ocakta == null || ocakta.kullanan == null) yield break;
        var asci = ocakta.kullanan;
        Yardim.Cal("ooo", ocakta.transform.position + Vector3.up, 0.55f);
        // Twelve translucent, gravity-free spheres drift upward and are destroyed after 2.5
        // seconds.
        for (int p = 0; p < 12; p++)                      // mini duman patlaması
        {
            var d = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            Destroy(d.GetComponent<Collider>());
            d.transform.position = ocakta.transform.position + ocakta.transform.forward * 0.6f + Vector3.up;
            d.transform.localScale = Vector3.one * Random.Range(0.1f, 0.25f);
            var r = d.GetComponent<Renderer>();
            r.material = Yardim.Unlit(true);
            r.material.SetColor("_BaseColor", new Color(0.85f, 0.85f, 0.85f, 0.45f));
            var rb = d.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.linearVelocity = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0.6f, 1.4f), Random.Range(-0.5f, 0.5f));
            Destroy(d, 2.5f);
        }
        asci.Tepki("scared", 1.2f);
        asci.Konus("Tava köpürdü!", 2f);
        // bekçi geliyor
        var bekci = Kim("mustafa");
        // Kim does not require this character to be free, only active and different from the cook.
        if (bekci != null && bekci != asci)
        {
            yield return new WaitForSeconds(1.5f);
            bekci.Konus("Sana bir şey oldu mu?", 2.5f);
            yield return new WaitForSeconds(2.5f);
            asci.Konus("Yok yok, Mustafa sağ olsun beni kurtardı", 3f);
        }
        Chat.Tepki("YANGIN VAR MI", "Mustafa kahraman", "evin güvende", "KEKW");
    }

    // ================= MASA TESTİ (Mustafa masaya yatıyor) =================
    public bool MasaTesti()
    {
        var m = Kim("mustafa");
        // Takes the first empty seat whose ipucu is "masa".
        var masa = O.koltuklar.FirstOrDefault(x => x.ipucu == "masa" && x.dolu == null);
        if (!Musait(m) || masa == null) return false;
        m.KoltugaYonel(masa);
        // Keeps the character seated for at least 20 seconds.
        m.kalkmaYasagi = Time.time + 20f;
        m.Konus("Masa sağlam mı? Yatıp deneyeyim", 3f);
        Chat.Tepki("MUSTAFA MASAYA YATTI", "masa testi KEKW", "monitörlere dikkat", "sağlammış");
        O.Bildir("Mustafa yeni masayı üstüne yatarak test ediyor.", 4f);
        return true;
    }

    // ================= PATATES CEZASI =================
    public bool PatatesCezasi()
    {
        var e = Kim("enis");
        if (!Musait(e) || patatesYeri == null || !patatesYeri.Bos) return false;
        e.AktiviteyeYonel(patatesYeri);
        Chat.Tepki("Enis patates cezasında KEKW", "Enis ne yaptı", "patates sayısı?", "özgür Enis");
        O.Bildir("Enis'e yine patates cezası.", 4f);
        return true;
    }

    // ================= KAMP ATEŞİ (bahçe, Limon Tayfa) =================
    public bool KampAtesi()
    {
        var l = Musaitler();
        // Up to four shuffled characters are paired with empty chairs in list order, and each is
        // blocked from standing for 70 seconds.
        var sandalyeler = kampSandalyeleri.Where(s => s.dolu == null).ToList();
        if (l.Count < 2 || sandalyeler.Count < 2) return false;
        O.Bildir("Bahçede kamp ateşi yandı. Limon Tayfa toplanıyor.", 4f);
        Chat.Tepki("DÜMDÜZ KAMP", "marshmallow getirin", "kamp ateşi efsane");
        for (int i = 0; i < Mathf.Min(l.Count, sandalyeler.Count, 4); i++)
        {
            l[i].KoltugaYonel(sandalyeler[i]);
            l[i].kalkmaYasagi = Time.time + 70f;
        }
        return true;
    }

    // ================= ATV TURU (bahçe geldi, Elraenn sürüyor) =================
    public Atv atv;
    public bool AtvTuru()
    {
        if (atv == null || atv.Dolu) return false;
        // Elraenn müsaitse o sürer, değilse rastgele biri
        var k = Musaitler().OrderByDescending(x => x.kimlik == "elraenn").FirstOrDefault();
        if (k == null) return false;
        // The event counts as run only when the vehicle's own tour method reports success.
        return atv.OtomatikTur(k);
    }

    // ================= BUZLU KAHVE MOLASI (Elraenn kahve alıyor) =================
    public bool KahveMolasi()
    {
        var el = Kim("elraenn");
        // Skipped while the character already holds a coffee.
        if (!Musait(el) || el.kahveli) return false;
        el.KahveAl();
        el.Konus("Buzlu kahvesiz olmaz", 2.5f);
        return true;
    }

    // ================= UYUYANA BATTANİYE =================
    public void UyuyanaBattaniye(Karakter uyuyan) { StartCoroutine(BattaniyeAkisi(uyuyan)); }
    /// <summary>
    /// Waits 8–16 seconds, then continues only if the target is still lying and asleep.
    /// </summary>
    IEnumerator BattaniyeAkisi(Karakter uyuyan)
    {
        yield return new WaitForSeconds(Random.Range(8f, 16f));
        if (uyuyan == null || uyuyan.durum != Durum.Yatiyor || !uyuyan.uyuyor) yield break;
        var k = Musaitler().FirstOrDefault();
        if (k == null) yield break;
        k.GitVeBekle(uyuyan.transform.position + uyuyan.transform.right * 1f);
        float t0 = Time.time;
        while (Vector3.Distance(k.transform.position, uyuyan.transform.position) > 1.5f && Time.time - t0 < 20f) yield return null;
        // Walking ends within 1.5 m or after 20 seconds. Only the lying state is checked again, so
        // a sleeper who woke but still lies down is covered.
        if (uyuyan.durum != Durum.Yatiyor) yield break;
        k.Konus("Şşş... üşümesin", 2.5f);
        // battaniye yoksa Resources'tan üret
        if (battaniye == null)
        {
            // The blanket is created once and reused for every later sleeper.
            var pref = Resources.Load<GameObject>("Battaniye");
            if (pref) battaniye = Instantiate(pref);
        }
        if (battaniye)
        {
            battaniye.SetActive(true);
            var gog = Yardim.Bul(uyuyan.transform, "spine");
            // Placed 5 cm above the spine bone if one is found, else 0.65 m above the sleeper's
            // root, and turned 90 degrees from the sleeper.
            battaniye.transform.position = (gog ? gog.position : uyuyan.transform.position + Vector3.up * 0.6f) + Vector3.up * 0.05f;
            battaniye.transform.rotation = uyuyan.transform.rotation * Quaternion.Euler(0, 90, 0);
            // Records the current owner so an earlier coroutine does not hide a blanket that has
            // been moved to someone else.
            ortulen = uyuyan;
        }
        Chat.Tepki("battaniye örttüler", "ne tatlı", "<3", "uyandırmayın");
        while (uyuyan != null && uyuyan.durum == Durum.Yatiyor) yield return null;
        // The blanket is hidden once the sleeper leaves the lying state, unless it has since been
        // laid on another sleeper.
        if (battaniye && ortulen == uyuyan) battaniye.SetActive(false);
    }

    /// <summary>
    /// One blanket shared by all BattaniyeAkisi runs.
    /// </summary>
    GameObject battaniye;
    Karakter ortulen;
    /// <summary>
    /// True during the scare in SomineAkisi, where it pauses hue cycling in Update.
    /// </summary>
    bool korkuModu;
}

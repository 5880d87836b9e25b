using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Sahnenin beyni. Karakterleri yerleştirir, kamera modunu yönetir, arayüzü çizer.
/// </summary>
public class Oyun : MonoBehaviour
{
    /// <summary>
    /// Set to the instance in Awake; if several instances wake, the last one wins.
    /// </summary>
    public static Oyun I;
    public static Font Yazitipi;
    /// <summary>
    /// Yuvarlak is the plain texture from Yardim.Beyaz, and Kutu rounds its corners at draw time.
    /// Ucgen is the 32×32 triangle built by UcgenYap.
    /// </summary>
    public static Texture2D Yuvarlak, Ucgen;
    /// <summary>
    /// When left empty in the inspector, Start fills karakterler, koltuklar and aktiviteler from a
    /// scene search. ilgiNoktalari and dogusNoktalari are used only as assigned.
    /// </summary>
    public List<Karakter> karakterler = new List<Karakter>();
    public List<Koltuk> koltuklar = new List<Koltuk>();
    public List<Transform> ilgiNoktalari = new List<Transform>();
    public List<Transform> dogusNoktalari = new List<Transform>();
    public List<Aktivite> aktiviteler = new List<Aktivite>();
    public Kapi onKapi;
    public Transform kapiDisi;
    /// <summary>
    /// The character that the camera, the HUD card and the hints follow. Sec, MenudenCik and
    /// OtopilotGuncelle reassign it.
    /// </summary>
    public Karakter aktif;
    /// <summary>
    /// Holds the seed that Start passes to Random.InitState, so the layout of a run is fixed by
    /// this value.
    /// </summary>
    public int tohum;

    /// <summary>
    /// Parallel to isikGuc. isikGuc[i] keeps the intensity that evIsiklari[i] had at Start, so each
    /// frame scales from the original value and never compounds.
    /// </summary>
    List<Light> evIsiklari = new List<Light>();
    List<float> isikGuc = new List<float>();
    /// <summary>
    /// isikCarpan is the live multiplier. It moves toward isikHedef at isikHiz units per second.
    /// </summary>
    float isikCarpan = 1f, isikHedef = 1f, isikHiz = 1f;
    /// <summary>
    /// Characters deactivated during setup. BiriGelsin brings them back from the front of the list,
    /// one per doorbell.
    /// </summary>
    List<Karakter> disarida = new List<Karakter>();

    /// <summary>
    /// The help panel stays visible until this time even when yardimAcik is false.
    /// </summary>
    float yardimBitis;
    bool yardimAcik = true;
    bool duraklat;
    string bildirim;
    float bildirimBitis;
    GUIStyle sAd, sKucuk, sIpucu, sBaslik, sBalon, sListe;
    bool menu;
    int menuSecim;
    public bool otopilot;
    GUIStyle sDev, sAlt;
    /// <summary>
    /// The delegate is kept in a field so that OnDestroy can unsubscribe the exact instance that
    /// Start added.
    /// </summary>
    System.Action<Font> atlasYenilendi;

    void Awake()
    {
        I = this;
        // Turns vSync off when the -kayit argument is present, and otherwise syncs once per
        // vertical blank.
        QualitySettings.vSyncCount = System.Array.IndexOf(System.Environment.GetCommandLineArgs(), "-kayit") >= 0 ? 0 : 1;
        // Asks the OS for the first available font from the list, at size 32.
        Yazitipi = Font.CreateDynamicFontFromOSFont(new[] { "Bahnschrift", "Segoe UI", "Arial" }, 32);
        Yuvarlak = Yardim.Beyaz;
        Ucgen = UcgenYap();
    }

    // The handler is static, so it is removed with the controller that added it.
    void OnDestroy() { Font.textureRebuilt -= atlasYenilendi; }

    /// <summary>
    /// Builds a white triangle on a transparent background. Its point is at texture row 0 and it
    /// widens toward the top row.
    /// </summary>
    static Texture2D UcgenYap()
    {
        const int n = 32;
        var t = new Texture2D(n, n);
        for (int y = 0; y < n; y++)
            for (int x = 0; x < n; x++)
            {
                // Row y is filled where |x − 16| < y / 2. Row 0 is empty, and row 31 is almost full
                // width.
                float g = y / 2f;
                // Example: for y = 10, g = 5, so x = 12 through 20 (9 pixels) are white, because
                // |12−16| = 4 < 5 while |11−16| = 5 is not.
                t.SetPixel(x, y, Mathf.Abs(x - n / 2f) < g ? Color.white : new Color(1, 1, 1, 0));
            }
        // Apply uploads the SetPixel changes; without it the texture would keep its initial
        // contents.
        t.Apply();
        return t;
    }

    void Start()
    {
        // TickCount changes constantly, so each launch gets a different layout.
        tohum = System.Environment.TickCount;
        Random.InitState(tohum);
        // FindObjectsSortMode.None gives no guaranteed order, so the menu and list numbering can
        // differ between runs.
        if (karakterler.Count == 0) karakterler = FindObjectsByType<Karakter>(FindObjectsSortMode.None).ToList();
        if (koltuklar.Count == 0) koltuklar = FindObjectsByType<Koltuk>(FindObjectsSortMode.None).ToList();

        foreach (var ek in FindObjectsByType<Ekran>(FindObjectsSortMode.None))
        {
            // Both the oyun and video parts of every Ekran are set up at 768×432.
            if (ek.oyun != null) ek.oyun.Kur(ek, 768, 432);
            if (ek.video != null) ek.video.Kur(ek, 768, 432);
        }
        // Layer 31 text is excluded. Requesting each text's characters puts their glyphs into the
        // dynamic font atlas before the atlas texture is copied.
        var yazilar = FindObjectsByType<TextMesh>(FindObjectsSortMode.None).Where(t => t.gameObject.layer != 31).ToList();
        foreach (var t in yazilar)
            if (t.font) t.font.RequestCharactersInTexture(t.text, t.fontSize, t.fontStyle);
        // Points each text mesh's shared material at its font's current atlas texture. A dynamic
        // font rebuild replaces that texture, so the copy must be redone.
        void AtlasiAta()
        {
            foreach (var t in yazilar)
                if (t && t.font)
                {
                    var mr = t.GetComponent<MeshRenderer>();
                    if (mr && mr.sharedMaterial) mr.sharedMaterial.mainTexture = t.font.material.mainTexture;
                }
        }
        // Runs once immediately; the subscription on the next line repeats it after every later
        // atlas rebuild.
        AtlasiAta();
        // Stores the lambda in atlasYenilendi and subscribes it in the same expression.
        Font.textureRebuilt += atlasYenilendi = f => AtlasiAta();
        if (aktiviteler.Count == 0) aktiviteler = FindObjectsByType<Aktivite>(FindObjectsSortMode.None).ToList();

        // Evi karartmak için sabit ev ışıkları
        foreach (var l in FindObjectsByType<Light>(FindObjectsSortMode.None))
            if (l.type != LightType.Directional && l.transform.position.x < 900f)
            { evIsiklari.Add(l); isikGuc.Add(l.intensity); }

        // Must run after karakterler and koltuklar are filled above, because it places characters
        // on these lists.
        RastgeleKurulum();
        Cursor.lockState = CursorLockMode.None; // isim menüsü tıklanabilir olsun; Enter ile imleci kilitleriz
        Cursor.visible = true;
        // The first doorbell comes 25–45 s after start; Update then schedules each later one.
        kapiZaman = Time.time + Random.Range(25f, 45f);
        // Keeps the help panel up for the first 14 s.
        yardimBitis = Time.time + 14f;
        Yardim.Dongu(gameObject, "oda_ugultu", 0.1f, 0, true);
        // Oturma koltuklarının sohbeti ev içinde merkezden duyulur; menzilde kimse yoksa susar.
        var sohbetSesNesnesi = new GameObject("sohbet_ugultu");
        // A fixed world position; Canlilik sets the loop's volume rather than moving it.
        sohbetSesNesnesi.transform.position = new Vector3(4.5f, 1.2f, 5f);
        // Starts silent, and Canlilik fades it toward a volume based on the crowd count.
        sohbetSesi = Yardim.Dongu(sohbetSesNesnesi, "sohbet_uzak", 0f, 16f, true);
        // The first group laugh is 15–30 s after start.
        samataZaman = Time.time + Random.Range(15f, 30f);
    }

    // Her açılışta ev farklı bir akşamla başlar: kim evde, kim yolda, kim nerede.
    void RastgeleKurulum()
    {
        // Guests are only hidden here; they never enter disarida, so the doorbell never brings
        // them in.
        foreach (var misafir in karakterler.Where(k => k != null && k.misafir))
            misafir.gameObject.SetActive(false);
        var evdekiler = karakterler.Where(k => k != null && !k.misafir).ToList();
        // Picks the resident with a fixed kimlik, or the first resident if none matches; this
        // character is placed before everyone else.
        var elraenn = evdekiler.FirstOrDefault(k => k.kimlik == "elraenn") ?? evdekiler[0];
        // Leaves out that character and one other fixed kimlik, then shuffles the rest by sorting
        // on random keys.
        var digerleri = evdekiler.Where(k => k != elraenn && k.kimlik != "rraenee").OrderBy(_ => Random.value).ToList();
        // The integer Random.Range excludes its maximum, so this is 0 or 1 offstage characters.
        int yoldakiler = Random.Range(0, 2);
        for (int i = 0; i < yoldakiler && i < digerleri.Count; i++)
        {
            disarida.Add(digerleri[i]);
            digerleri[i].gameObject.SetActive(false);
        }
        var icerde = evdekiler.Where(k => !disarida.Contains(k)).ToList();
        // The shuffled non-bed seats are consumed from the front, so each seat goes to at most one
        // character.
        var oturaklar = koltuklar.Where(k => !k.yatak).OrderBy(_ => Random.value).ToList();
        var yatak = koltuklar.FirstOrDefault(k => k.yatak);
        var noktalar = dogusNoktalari.OrderBy(_ => Random.value).ToList();
        int sira = 0;
        // Example rolls: zar = 0.2 with a bed puts the character to sleep there; zar = 0.2 with no
        // bed falls to the next branch because 0.2 < 0.7 still holds; zar = 0.9 teleports them to
        // a spawn point.
        float zar = Random.value;
        string hal;
        if (zar < 0.35f && yatak != null)
        {
            elraenn.HemenOtur(yatak, false, true);
            hal = "uyuyor";
        }
        else if (zar < 0.7f)
        {
            var pc = oturaklar.FirstOrDefault(x => x.ekran != null);
            if (pc != null)
            {
                // Removed before seating so no later resident is given the same seat.
                oturaklar.Remove(pc);
                elraenn.HemenOtur(pc, true, false);
            }
            hal = "oynuyor";
        }
        else
        {
            // sira++ modulo the count cycles through the shuffled spawn points. If there are more
            // characters than points, the points are reused.
            var t = noktalar[sira++ % noktalar.Count];
            elraenn.Isinla(t.position, Random.Range(0, 360));
            hal = "dolaşıyor";
        }
        foreach (var kisi in icerde)
        {
            if (kisi == elraenn) continue;
            float z = Random.value;
            // A seat qualifies only if it is free and every player of its screen is null,
            // unseated, or seated at this same screen. This keeps two people on one screen from
            // being split across seats.
            var ekranli = oturaklar.FirstOrDefault(x => x.ekran != null &&
                x.ekran.oyuncular.All(o => o == null || o.koltuk == null || o.koltuk.ekran == x.ekran));
            // Rolls: below 0.45, a screen seat if one exists; below 0.6, the first remaining plain
            // seat; otherwise a spawn point. For example, z = 0.3 with no screen seat left still
            // takes a plain seat.
            if (z < 0.45f && ekranli != null)
            {
                oturaklar.Remove(ekranli);
                kisi.HemenOtur(ekranli, true, false);
            }
            else if (z < 0.6f && oturaklar.Count > 0)
            {
                var ko = oturaklar[0];
                oturaklar.RemoveAt(0);
                kisi.HemenOtur(ko, false, false);
            }
            else
            {
                var t = noktalar[sira++ % noktalar.Count];
                kisi.Isinla(t.position, Random.Range(0, 360));
            }
        }
        // Prefers another free resident as the starting pick, and falls back to the fixed
        // character.
        aktif = icerde.FirstOrDefault(k => k.durum == Durum.Serbest && k != elraenn) ?? elraenn;
        // If the fixed character is asleep and was picked anyway, any other resident is taken
        // instead.
        if (hal == "uyuyor" && aktif == elraenn)
            aktif = icerde.FirstOrDefault(k => k != elraenn) ?? elraenn;
        // Setup ends in cinematic camera mode with the menu open; MenudenCik or the autopilot
        // clears both.
        Kamera.Ana.sinema = true;
        menu = true;
        // The -otopilot argument makes Update skip the menu and input and switch characters on its
        // own.
        otopilot = System.Environment.GetCommandLineArgs().Any(a => a == "-otopilot");
        // The first autopilot switch comes 16 s in.
        if (otopilot) otoSonraki = Time.time + 16f;
        Bildir((hal == "uyuyor" ? "Elraenn L koltukta uyuyakalmış. Sessiz olun." : hal == "oynuyor" ? "Elraenn yine maçta." : "Akşam oldu, ev kalabalık.")
            + (disarida.Count > 0 ? " " + disarida[0].ad + " yolda, birazdan gelir." : ""), 4f);
        Chat.Tepki("yayın başladı!!", "HOP selamlar", "geldim geldim", "bugün ne oynuyoz");
    }

    AudioSource sohbetSesi;
    float samataZaman;

    float sssZaman;
    /// <summary>
    /// Runs first in every Update, in every mode. It sets the crowd-chatter volume, stages a
    /// periodic group laugh, and has someone hush the player near a sleeper.
    /// </summary>
    void Canlilik()
    {
        if (Kamera.Ana == null) return;
        var gozler = Kamera.Ana.transform.position;
        int kalabalik = 0;
        foreach (var k in karakterler)
            if (k && k.gameObject.activeInHierarchy && k.transform.position.y < 1.5f && k.transform.position.x < 10f && k.transform.position.z < 12f)
                kalabalik++;
        if (sohbetSesi)
            sohbetSesi.volume = Mathf.MoveTowards(sohbetSesi.volume,
                Mathf.Clamp01((kalabalik - 1) / 5f) * 0.32f, Time.deltaTime * 0.2f);
        if (Time.time > samataZaman)
        {
            samataZaman = Time.time + Random.Range(22f, 55f);
            // En kalabalık masanın ortasındaki nokta bir espri yapar.
            Karakter merkez = null; int enFazla = 1;
            foreach (var a in karakterler)
            {
                if (!a || !a.gameObject.activeInHierarchy || a.uyuyor) continue;
                int say = 0;
                foreach (var b in karakterler)
                    if (b && b != a && b.gameObject.activeInHierarchy && Vector3.Distance(b.transform.position, a.transform.position) < 3.5f) say++;
                if (say >= enFazla) { enFazla = say; merkez = a; }
            }
            // Skipped when the busiest group is 22 units or more from the camera; the timer has
            // already been reset either way.
            if (merkez != null && Vector3.Distance(merkez.transform.position, gozler) < 22f)
            {
                // The integer range picks one of four clips, numbered 1 to 4.
                Yardim.Cal("samata" + Random.Range(1, 5), merkez.Kafa.position, 0.5f, Random.Range(0.96f, 1.04f), 18f);
                foreach (var k in karakterler)
                    if (k && k.gameObject.activeInHierarchy && !k.oyuncu && Vector3.Distance(k.transform.position, merkez.transform.position) < 3.5f && Random.value < 0.6f)
                        k.Tepki(k.durum == Durum.Oturuyor ? "sit_cheer" : "laugh", Random.Range(1.2f, 2.2f));
                if (Random.value < 0.5f) Chat.Tepki("KEKW", "ne oldu ne oldu", "kahkahalar", "ben de güldüm", "OMEGALUL");
            }
        }
        // The 25 s cooldown starts only when a sleeping, lying character is within 3 units of
        // aktif. The break limits each check to one sleeper.
        if (aktif != null && Time.time > sssZaman)
        {
            foreach (var k in karakterler)
                if (k && k.uyuyor && k.durum == Durum.Yatiyor && Vector3.Distance(k.transform.position, aktif.transform.position) < 3f && k != aktif)
                {
                    sssZaman = Time.time + 25f;
                    // Takes the first match in list order within 7 units, not the nearest one.
                    var yakin = karakterler.FirstOrDefault(x => x && x != k && x != aktif && x.gameObject.activeInHierarchy && Vector3.Distance(x.transform.position, k.transform.position) < 7f);
                    if (yakin != null) yakin.Konus("Şşş! Uyuyor!", 2.2f);
                    Yardim.Cal("sss", k.transform.position + Vector3.up, 0.5f, 1f, 12f);
                    break;
                }
        }
    }

    float karartBitis;
    /// <summary>
    /// Reads 0 while a blackout from Karart runs, and the current multiplier otherwise.
    /// </summary>
    public float IsikOrani => Time.time < karartBitis ? 0f : isikCarpan;

    public void IsikCarpani(float hedef, float sure)
    {
        isikHedef = hedef;
        // The rate is the reciprocal of the duration, so one full unit of change takes sure
        // seconds. Example: IsikCarpani(0.3, 2) starting from 1 moves at 0.5 per second and
        // arrives in 1.4 s. The 0.05 floor caps the speed at 20 per second.
        isikHiz = 1f / Mathf.Max(0.05f, sure);
    }
    public void Karart(float sure)
    {
        // Overrides the multiplier completely until the time runs out, without changing isikHedef.
        karartBitis = Time.time + sure;
    }
    void IsiklariGuncelle()
    {
        isikCarpan = Mathf.MoveTowards(isikCarpan, isikHedef, Time.deltaTime * isikHiz);
        // During the blackout c is 0. For 0.5 s after it ends, each light picks 0.2 or 1 at random
        // every frame, which gives a flicker; after that c stays at 1.
        bool kesik = Time.time < karartBitis;
        for (int i = 0; i < evIsiklari.Count; i++)
        {
            var l = evIsiklari[i];
            if (!l) continue;
            float c = kesik ? 0f : 1f;
            if (!kesik && Time.time < karartBitis + 0.5f)
                c = Random.value < 0.5f ? 0.2f : 1f;
            l.intensity = isikGuc[i] * isikCarpan * c;
        }
    }

    public void KoltugaOturdu(Karakter k, Koltuk ko)
    {
        // Taking or leaving a seat named PC is reported to Yonetmen, if that instance exists.
        if (ko.ad == "PC") Yonetmen.I?.YayinDurumu(k, true);
        if (ko.ipucu == "taner")
        {
            k.Konus("Taner Abi köşesine hoş geldiniz", 3f);
            Chat.Tepki("TANER ABİ KÖŞESİ", "siperlik takıldı", "saygılar Taner abi");
        }
        // The camp seat speaks only 40% of the time, and each of its two lines is equally likely.
        if (ko.ipucu == "kamp" && Random.value < 0.4f)
            k.Konus(Random.value < 0.5f ? "Dümdüz kamp işte" : "Marshmallow kimde?", 2.6f);
        if (ko.ipucu == "salincak") Chat.Tepki("salıncak keyfi", "sallan sallan");
    }
    public void KoltuktanKalkti(Karakter k, Koltuk ko)
    {
        if (ko.ad == "PC") Yonetmen.I?.YayinDurumu(k, false);
    }

    /// <summary>
    /// Weighted random pick. Each enabled activity's weight is Agirlik divided by (1 + 0.08 ×
    /// distance). Example: weight 2 at 10 m gives 2 / 1.8 ≈ 1.11, and weight 1 at 0 m gives 1, so
    /// the far one is chosen slightly more often.
    /// </summary>
    public Aktivite AktiviteSec(Karakter k)
    {
        float toplam = 0f;
        foreach (var a in aktiviteler)
            if (a && a.isActiveAndEnabled)
                toplam += a.Agirlik(k) / (1f + 0.08f * Vector3.Distance(a.transform.position, k.transform.position));
        // With nothing enabled, or all weights at zero, no choice is made.
        if (toplam <= 0f) return null;
        // Roulette selection: the draw is reduced by each weight in the same order as the first
        // pass, and the entry that takes it to zero or below is chosen.
        var deger = Random.value * toplam;
        foreach (var a in aktiviteler)
            if (a && a.isActiveAndEnabled)
            {
                deger -= a.Agirlik(k) / (1f + 0.08f * Vector3.Distance(a.transform.position, k.transform.position));
                // If the drawn activity is not Bos, null is returned instead of trying another
                // activity.
                if (deger <= 0f) return a.Bos ? a : null;
            }
        // Returned when the second pass never brings deger to zero or below.
        return null;
    }
    public Aktivite EnYakinAktivite(Vector3 p, float menzil)
    {
        // Only activities strictly closer than menzil count, because bulunan starts at menzil.
        Aktivite en = null; float bulunan = menzil;
        foreach (var a in aktiviteler)
            if (a && a.Bos)
            {
                float d = Vector3.Distance(a.transform.position, p);
                if (d < bulunan) { bulunan = d; en = a; }
            }
        return en;
    }

    public Koltuk BosKoltuk(bool yatak, Karakter k)
    {
        // Skips taken, inactive and masa-hinted seats. When a bed is asked for, only beds with the
        // sleep animation count.
        var liste = koltuklar.Where(x => x.dolu == null && x.yatak == yatak && x.gameObject.activeInHierarchy && x.ipucu != "masa" && (!yatak || x.yatAnim == "sleep")).ToList();
        if (liste.Count == 0) return null;
        // Each distance is multiplied by a random 0.5–1.5, so nearer seats usually win but not
        // always. A seat at 2 m with factor 1.4 (2.8) loses to a seat at 3 m with factor 0.8
        // (2.4).
        return liste.OrderBy(x => Vector3.Distance(x.transform.position, k.transform.position) * Random.Range(0.5f, 1.5f)).First();
    }
    public Karakter RastgeleKarakter(Karakter haric)
    {
        // Only free, active characters other than haric are candidates; null is returned when
        // there are none.
        var l = karakterler.Where(x => x != haric && x != null && x.gameObject.activeInHierarchy && x.durum == Durum.Serbest).ToList();
        return l.Count > 0 ? Yardim.Sec(l) : null;
    }
    public Vector3 IlgiNoktasi()
    {
        if (ilgiNoktalari.Count == 0) return Vector3.zero;
        // Adds a random offset to a random point of interest: insideUnitSphere passed through
        // WithY0 and scaled by 0.8.
        return Yardim.Sec(ilgiNoktalari).position + Random.insideUnitSphere.WithY0() * 0.8f;
    }
    /// <summary>
    /// Nearest free, active seat strictly within menzil. Beds with the sleep animation need
    /// k.uykucu, and masa seats are offered only to the character with the mustafa kimlik.
    /// </summary>
    public Koltuk EnYakinKoltuk(Vector3 p, float menzil, Karakter k)
    {
        Koltuk en = null; float bulunan = menzil;
        foreach (var a in koltuklar)
        {
            if (a.dolu != null || !a.gameObject.activeInHierarchy) continue;
            if (a.yatak && !k.uykucu && a.yatAnim == "sleep") continue;
            if (a.ipucu == "masa" && k.kimlik != "mustafa") continue;
            float d = Vector3.Distance(a.transform.position, p);
            if (d < bulunan) { bulunan = d; en = a; }
        }
        return en;
    }
    // Oyuncu her şeyi yapabilmeli: yakındaki kullanılabilir her şey tuşa bağlanır.
    Etkilesim EnYakinEtkilesim(Karakter k)
    {
        Etkilesim en = null;
        // Two limits apply: the candidate must be inside its own menzil and closer than the best
        // so far, which starts at 99.
        float d0 = 99f;
        // Searches the scene on every call. Ipucu calls this from OnGUI, so it runs at least once
        // per frame for a free character.
        foreach (var e in FindObjectsByType<Etkilesim>(FindObjectsSortMode.None))
        {
            if (!e.isActiveAndEnabled || !e.Uygun(k)) continue;
            float d = Vector3.Distance(e.transform.position, k.transform.position);
            if (d < e.menzil && d < d0) { d0 = d; en = e; }
        }
        return en;
    }
    public void EtkilesimDene(Karakter k)
    {
        var e = EnYakinEtkilesim(k);
        // Does nothing when no suitable Etkilesim is in range.
        if (e != null) e.Kullan(k);
    }

    // Olaylara verilen tepkiler.
    public void Olay(string tip, Karakter a, Karakter b = null)
    {
        // Defaults are used when a or b is missing, so the messages can be built without the
        // characters.
        string kim = a ? a.ad : "biri";
        string rakip = b ? b.ad : "CPU";
        switch (tip)
        {
            case "uyudu":
                // Replace strips the emoji, so the last line is posted without it.
                Chat.Tepki(kim.ToUpperInvariant() + " UYUDU KEKW", "zzz", "sessiz olun uyuyor", "battaniye getirin", "chat fısıltı moduna geçiyoruz", "uyandırmayın 😴".Replace("😴", ""));
                Bildir(kim + " uyuyakaldı.");
                break;
            case "uyukladi":
                Chat.Tepki("uyukluyor KEKW", "kanka uyan", "göz kapakları gitti");
                break;
            case "uyandi":
                Chat.Tepki("GÜNAYDIN", "uyandııı", "kaç saat uyudun", "W uyku");
                break;
            case "gol":
                // Only characters currently doing the activity named maçı izle react to a goal.
                foreach (var k in karakterler)
                    if (k && k.aktivite != null && k.aktivite.ad == "maçı izle" && k.durum == Durum.Aktivite)
                    {
                        k.Tepki("dance", 1.6f);
                        if (Random.value < 0.5f) k.Konus(Random.value < 0.5f ? "GOOOL!" : "Bu nasıl gol!", 1.8f);
                    }
                Chat.Tepki(kim.ToUpperInvariant() + " GOOOOL", "GOL GOL GOL", rakip + " savunma nerde KEKW", "bu nasıl gol", "OMEGALUL", "W");
                break;
            case "mac_bitti":
                Yardim.Cal2D("alkis", 0.25f);
                Chat.Tepki(kim + " KRAL", "GG", rakip + " rövanş istiyor", "maç bitti!!", "KEKW");
                Bildir(kim + " maçı kazandı!");
                break;
            case "oyuna_basladi":
                if (Random.value < 0.5f)
                    Chat.Tepki(kim + " kolu aldı", "maç başlıyo", "bahis açın");
                break;
            case "kapi":
                Chat.Tepki("kapı çalıyo!!", "kargo mu geldi", "kim geldi", "pizza??");
                break;
            case "geldi":
                Chat.Tepki(kim + " GELDİ", "hoş geldin " + kim, "kadro tamam");
                Bildir(kim + " geldi.");
                break;
            case "gecis":
                if (Random.value < 0.4f) Chat.Tepki("kamera " + kim + "'da", kim + " POV", "bu kim");
                break;
            case "dans":
                Chat.Tepki("DANS KEKW", "bu ne hareket", "TikTok'a atın", "OMEGALUL");
                break;
            case "atv":
                Chat.Tepki("ATV GELDİ", "kask tak kask", "VRRRM", "bahçe gitti");
                break;
            case "atis":
                Chat.Tepki("headshot", "keskin nişancı", "10 numara", "W aim");
                break;
            case "iskaladi":
                Chat.Tepki("ıska KEKW", "gözlük lazım", "L aim");
                break;
            case "iguana":
                Chat.Tepki("İGUANA!!", "iguana çok tatlı", "adı ne", "yeşil kral");
                break;
            case "yayin":
                Chat.Tepki("yayın açıldı", "HOP arkadaşlar selamlar", "selam babuş", "ilk", "bugün ne oynuyoz");
                break;

            // Oyuncunun kendi dokunuşları — izleyenler başkasının "saçmalığına" tepki verir.
            case "kargo":
                Chat.Tepki("kargo geldi", "yine koli KEKW", "DHL abi geldi", "ne aldın");
                break;
            case "cay":
                if (Random.value < 0.5f) Chat.Tepki("çay demlendi", "bi çay da bana", "ince belli");
                break;
            case "yemek":
                if (Random.value < 0.5f) Chat.Tepki("mutfakta ne oluyo", "yes şef", "duman çıkıyo KEKW");
                break;
            case "mangal":
                Chat.Tepki("mangal yandı", "köfte kokusu buraya geldi", "acıktım");
                break;
            case "dart":
                Chat.Tepki("180!!", "tam on ikiden", "dart kralı");
                break;
            case "langirt":
                Chat.Tepki("langırt maçı", "çevirme yok", "KEKW");
                break;
            case "cengiz":
                Chat.Tepki("CENGİZ", "Cengiz abiye selam", "Cengiz yine dayak yiyo");
                break;
            case "buzdolabi":
                if (Random.value < 0.4f) Chat.Tepki("buzdolabı baskını", "bana da");
                break;
            case "akvaryum":
                Chat.Tepki("aksolotl!!", "gülüyo bak", "çok tatlı");
                break;
            case "karinca":
                Chat.Tepki("KÇ", "karınca çiftliği", "kraliçe nerde");
                break;
            case "camasir":
                if (Random.value < 0.4f) Chat.Tepki("çamaşır günü", "makine dönüyo");
                break;
            case "yakalandi":
                Chat.Tepki("YAKALANDI KEKW", "arkana bak arkana", "kat 1'e dönüş", "L");
                break;
            case "kactin":
                Chat.Tepki("KAÇTI!!", "W", "bir kat daha", "Backrooms ustası");
                break;
            case "tarantula":
                Chat.Tepki("TARANTULA", "abi indir onu", "ben kaçtım", "tüylü dostumuz", "KEKW");
                break;
            case "pizza":
                Chat.Tepki("PİZZA GELDİ", "bana da dilim", "ananaslı mı", "acıktım");
                break;
            case "kart":
                Chat.Tepki("PARLAK ÇIKTI", "pack aç pack", "efsane kart");
                break;
        }
    }

    // Ekranın üstünde kısa süreli bir bildirim gösterir.
    public void Bildir(string s, float sure = 4f)
    {
        // A new notification replaces any current one and restarts its timer.
        bildirim = s;
        bildirimBitis = Time.time + sure;
    }

    void MenudenCik(Karakter k)
    {
        // Clearing menu switches Update and OnGUI to normal play. The cursor is locked here, right
        // after the menu needed it free.
        menu = false;
        aktif = k;
        k.KontrolAl();
        Kamera.Ana.sinema = false;
        Kamera.Ana.HedefDegis(k.transform, true);
        // Aligns the camera yaw with the character so play starts looking the way it faces.
        Kamera.Ana.yaw = k.transform.eulerAngles.y;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        yardimBitis = Time.time + 14f;
        Yardim.Cal2D("gecis", 0.4f, 1f);
        Bildir($"Artık {k.ad} sensin. Tab ile istediğin an başkasına geç.", 5f);
    }

    // Otopilotta kamera belli aralıklarla başka bir karaktere geçer.
    float otoSonraki;
    void OtopilotGuncelle()
    {
        if (Time.time < otoSonraki) return;
        // The next switch comes 14–20 s later.
        otoSonraki = Time.time + Random.Range(14f, 20f);
        // Bir şeyle meşgul olanlar önce seçilir.
        var k = Gorunen().OrderBy(x => x.durum == Durum.Serbest ? 1 : 0)
                         .ThenBy(_ => Random.value).First();
        // The first autopilot switch also closes the menu and the cinematic camera that setup
        // opened.
        if (menu) { menu = false; Kamera.Ana.sinema = false; }
        // The old character is released by clearing oyuncu; the new one does not get KontrolAl, so
        // autopilot only watches.
        if (aktif != null) aktif.oyuncu = false;
        aktif = k;
        Kamera.Ana.HedefDegis(k.transform, true);
        // Camera yaw, pitch and distance are randomized for each cut, with the yaw within 40
        // degrees of the character's facing.
        Kamera.Ana.yaw = k.transform.eulerAngles.y + Random.Range(-40f, 40f);
        Kamera.Ana.pitch = Random.Range(10f, 22f);
        Kamera.Ana.mesafe = Random.Range(2.6f, 4.2f);
    }
    public void VitrinBasla()
    {
        menu = false;
        otopilot = true;
        // Time.time never exceeds float.MaxValue, so OtopilotGuncelle always returns early. Update
        // still takes the otopilot branch, so player input stays off.
        otoSonraki = float.MaxValue; // otomatik geçiş yok
        Kamera.Ana.sinema = false;
    }

    void MenuGuncelle()
    {
        var l = Gorunen();
        // Selection wraps around. With 5 entries, moving right from 4 gives 0, and moving left
        // from 0 gives (−1 + 5) % 5 = 4.
        if (Yardim.Bas(Key.D) || Yardim.Bas(Key.RightArrow) || Yardim.Bas(Key.S) || Yardim.Bas(Key.DownArrow)) menuSecim = (menuSecim + 1) % l.Count;
        if (Yardim.Bas(Key.A) || Yardim.Bas(Key.LeftArrow) || Yardim.Bas(Key.W) || Yardim.Bas(Key.UpArrow)) menuSecim = (menuSecim - 1 + l.Count) % l.Count;
        for (int i = 0; i < 9; i++)
            if (Yardim.Bas(Key.Digit1 + i) && i < l.Count) { MenudenCik(l[i]); return; }
        if (Yardim.Bas(Key.Enter) || Yardim.Bas(Key.Space))
            MenudenCik(l[Mathf.Clamp(menuSecim, 0, l.Count - 1)]);
    }

    /// <summary>
    /// Draws the start menu at scale s: a title, one pill per visible character numbered to match
    /// the digit keys, the status of the highlighted character, and key hints.
    /// </summary>
    void MenuCiz(float s)
    {
        // Created on first use and reused, while the sizes and colours are reset on every draw.
        sDev ??= new GUIStyle { font = Yazitipi, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleLeft };
        sAlt ??= new GUIStyle(sDev) { fontStyle = FontStyle.Normal };
        var eski = GUI.color;
        GUI.color = new Color(0, 0, 0, 0.45f);
        // Dims the bottom 45% of the screen behind the menu text.
        GUI.DrawTexture(new Rect(0, Screen.height * 0.55f, Screen.width, Screen.height * 0.45f), Yuvarlak);
        GUI.color = eski;
        sDev.fontSize = Mathf.RoundToInt(96 * s);
        sDev.normal.textColor = Color.white;
        GUI.Label(new Rect(80 * s, Screen.height - 420 * s, 1400 * s, 120 * s), "ELRAENN'İN EVİ", sDev);
        sAlt.fontSize = Mathf.RoundToInt(28 * s);
        sAlt.normal.textColor = new Color(1, 1, 1, 0.8f);
        GUI.Label(new Rect(84 * s, Screen.height - 320 * s, 1400 * s, 40 * s), "Sabah akşam oyun, yayın ve kaos. Bir gecede yapay zekâ yaptı.", sAlt);

        var l = Gorunen();
        sAlt.fontSize = Mathf.RoundToInt(24 * s);
        float x = 84 * s;
        for (int i = 0; i < l.Count; i++)
        {
            var k = l[i];
            var metin = $"{i + 1}  {k.ad}";
            // Each pill is as wide as its text plus 40 × s, and the pills are laid out left to
            // right with 12 × s gaps.
            float w = sAlt.CalcSize(new GUIContent(metin)).x + 40 * s;
            var r = new Rect(x, Screen.height - 240 * s, w, 52 * s);
            bool secili = i == menuSecim;
            Kutu(r, secili ? new Color(1, 1, 1, 0.95f) : new Color(0.04f, 0.04f, 0.05f, 0.6f), 26 * s);
            Kutu(new Rect(r.x + 14 * s, r.y + 20 * s, 12 * s, 12 * s), k.chatRengi, 6 * s);
            sAlt.normal.textColor = secili ? new Color(0.08f, 0.08f, 0.1f) : Color.white;
            GUI.Label(new Rect(r.x + 32 * s, r.y, r.width, r.height), metin, sAlt);
            x += w + 12 * s;
        }
        sAlt.fontSize = Mathf.RoundToInt(22 * s);
        sAlt.normal.textColor = new Color(1, 1, 1, 0.75f);
        string not = "";
        // Guards against menuSecim pointing past a list that has shrunk.
        if (menuSecim < l.Count)
        {
            var k = l[menuSecim];
            not = $"{k.ad}: {DurumYazi(k)}";
        }
        GUI.Label(new Rect(84 * s, Screen.height - 170 * s, 1600 * s, 36 * s), not, sAlt);
        GUI.Label(new Rect(84 * s, Screen.height - 120 * s, 1600 * s, 36 * s), "← →  seç     Enter  başla     1-9  doğrudan seç", sAlt);
        sAlt.alignment = TextAnchor.MiddleRight;
        sAlt.fontSize = Mathf.RoundToInt(18 * s);
        sAlt.normal.textColor = new Color(1, 1, 1, 0.5f);
        GUI.Label(new Rect(Screen.width - 900 * s, Screen.height - 60 * s, 860 * s, 30 * s), "hayran oyunu · Kuzey Atölyesi · kişiler ve olaylar yayınlardan, ton sevgi dolu", sAlt);
        // The alignment is restored because sAlt is reused by the next frame's draw.
        sAlt.alignment = TextAnchor.MiddleLeft;
    }

    /// <summary>
    /// Canlilik always runs. Autopilot and the menu each update the lights and return, so player
    /// input and the doorbell timer run only in normal play.
    /// </summary>
    void Update()
    {
        Canlilik();
        if (otopilot) { OtopilotGuncelle(); IsiklariGuncelle(); return; }
        if (menu) { MenuGuncelle(); IsiklariGuncelle(); return; }
        // Esc imleci serbest bırakır ya da yeniden kilitler.
        if (Yardim.Bas(Key.Escape))
        {
            // Esc toggles between locked-hidden and free-visible, and the help panel opens
            // whenever the cursor is freed.
            bool serbest = Cursor.lockState == CursorLockMode.Locked;
            Cursor.lockState = serbest ? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = serbest;
            yardimAcik = serbest;
        }
        // A left click while the cursor is free locks it again and hides the help.
        if (Yardim.M != null && Yardim.M.leftButton.wasPressedThisFrame && Cursor.lockState != CursorLockMode.Locked)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            yardimAcik = false;
        }
        if (Yardim.Bas(Key.F1)) yardimAcik = !yardimAcik;
        IsiklariGuncelle();
        // When Secim reports that it used a key this frame, Tab and the digit keys are left to it,
        // so the same press does not also switch characters.
        bool seciciKullaniyor = Secim.I != null && Secim.I.TusuKullandi;
        if (Yardim.Bas(Key.Tab) && !seciciKullaniyor) Gec(1);
        if (!seciciKullaniyor)
            for (int i = 0; i < 9; i++)
                if (Yardim.Bas(Key.Digit1 + i))
                {
                    var l = Gorunen();
                    if (i < l.Count) Sec(l[i]);
                }

        // Later rings come every 70–140 s. A ring starts a 4 s delay before BiriGelsin only while
        // someone is still offstage.
        if (Time.time > kapiZaman)
        {
            kapiZaman = Time.time + Random.Range(70f, 140f);
            if (onKapi != null)
            {
                onKapi.Cal();
                Olay("kapi", null);
                if (disarida.Count > 0) Invoke(nameof(BiriGelsin), 4f);
            }
        }
    }

    // Ana giriş kapısı bazen gerçekten çalıyor. Kimse kapıyı açmıyor; dışarıdaki biri geliyor
    // ve görünürde beliriyor.
    void BiriGelsin()
    {
        // Brings back the first offstage character at kapiDisi, walks it 4 units along kapiDisi's
        // forward direction, and queues its KararVer for 4 s later.
        if (disarida.Count == 0 || kapiDisi == null) return;
        var k = disarida[0];
        disarida.RemoveAt(0);
        k.gameObject.SetActive(true);
        k.Isinla(kapiDisi.position, kapiDisi.eulerAngles.y);
        IlgiNoktasi();
        // A destination is only set when the agent is on the NavMesh after the teleport.
        if (k.ajan.isOnNavMesh) k.ajan.SetDestination(kapiDisi.position + kapiDisi.forward * 4f);
        k.Invoke("KararVer", 4f);
        k.Konus("Selaam!", 3f);
        Olay("geldi", k);
    }

    float kapiZaman;

    /// <summary>
    /// A fresh list on every call. The menu, the side list, Tab and the digit keys all number
    /// characters in this order.
    /// </summary>
    List<Karakter> Gorunen() => karakterler.Where(k => k != null && k.gameObject.activeInHierarchy).ToList();

    void Gec(int adim)
    {
        var l = Gorunen();
        // If aktif is not in the list, IndexOf gives −1 and a step of 1 selects index 0. Example:
        // with 4 visible and i = 3, (3 + 1 + 4) % 4 = 0 wraps to the first.
        int i = l.IndexOf(aktif);
        Sec(l[(i + adim + l.Count) % l.Count]);
    }

    public void Sec(Karakter k)
    {
        // Re-selecting the current character, or passing null, is ignored, so no sound or chat
        // reaction fires.
        if (k == aktif || k == null) return;
        // Screen mode is left before control moves, so the new character does not inherit the old
        // one's screen view.
        if (Kamera.Ana.EkranModu) Kamera.Ana.EkrandanCik();
        aktif.KontrolBirak();
        aktif = k;
        k.KontrolAl();
        Kamera.Ana.HedefDegis(k.transform, false);
        Yardim.Cal2D("gecis", 0.35f, 1f);
        Olay("gecis", k);
    }

    // ------------------ arayüz ------------------
    void Stiller()
    {
        // The styles are built once on the first OnGUI call, because GUIStyle needs the GUI system
        // to be running.
        if (sAd != null) return;
        sAd = new GUIStyle { font = Yazitipi, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleLeft };
        sAd.normal.textColor = Color.white;
        sKucuk = new GUIStyle(sAd) { fontStyle = FontStyle.Normal };
        sKucuk.normal.textColor = new Color(1, 1, 1, 0.75f);
        sIpucu = new GUIStyle(sAd) { alignment = TextAnchor.MiddleCenter };
        sBaslik = new GUIStyle(sAd) { alignment = TextAnchor.MiddleCenter };
        sListe = new GUIStyle(sKucuk) { alignment = TextAnchor.MiddleLeft };
        sBalon = new GUIStyle { font = Yazitipi, alignment = TextAnchor.MiddleCenter, fontStyle = FontStyle.Bold };
        // The speech bubbles share this style through Balon.stil.
        Balon.stil = sBalon;
    }

    void Kutu(Rect r, Color c, float yaricap)
    {
        var eski = GUI.color;
        GUI.color = c;
        // The colour is passed both as GUI.color and as the tint argument, with yaricap as the
        // corner radius on the stretched plain texture.
        GUI.DrawTexture(r, Yuvarlak, ScaleMode.StretchToFill, true, 0, c, 0, yaricap);
        GUI.color = eski;
    }

    void OnGUI()
    {
        Stiller();
        // The layout is designed for a 1080-pixel-tall screen. At 720 pixels, s ≈ 0.667, so a 34
        // px name font becomes 23 px.
        float s = Screen.height / 1080f;

        // Balonlar önce çizilir, paneller üstte kalsın.
        var cam = Kamera.Ana != null ? Kamera.Ana.cam : null;
        // Bubbles are hidden in screen mode.
        if (cam != null && !Kamera.Ana.EkranModu)
            foreach (var b in Balon.Hepsi)
                if (b.sahip != null && b.sahip.gameObject.activeInHierarchy)
                    b.Ciz(cam);

        // The menu draws alone; the HUD below waits until a character is controlled.
        if (menu) { MenuCiz(s); return; }
        if (aktif == null) return;
        if (Vitrin.Acik)
        {
            // Vitrinde yalnızca seçim penceresi ve bildirim çizilir.
            if (Secim.I != null) Secim.I.Ciz(s);
            VitrinBildirim(s);
            return;
        }
        if (Secim.I != null) Secim.I.Ciz(s);

        // A four-bar crosshair with a gap in the middle. At s = 1 the left bar runs from cx − 16
        // to cx − 6, and the right bar from cx + 6 to cx + 16.
        if (aktif.nisanda)
        {
            var eskiRenk = GUI.color;
            GUI.color = new Color(1, 1, 1, 0.85f);
            float cx = Screen.width / 2f, cy = Screen.height / 2f;
            float kol = 10 * s;
            GUI.DrawTexture(new Rect(cx - kol * 1.6f, cy - 1, kol, 2), Yardim.Beyaz);
            GUI.DrawTexture(new Rect(cx + kol * 0.6f, cy - 1, kol, 2), Yardim.Beyaz);
            GUI.DrawTexture(new Rect(cx - 1, cy - kol * 1.6f, 2, kol), Yardim.Beyaz);
            GUI.DrawTexture(new Rect(cx - 1, cy + kol * 0.6f, 2, kol), Yardim.Beyaz);
            GUI.color = eskiRenk;
            sIpucu.fontSize = Mathf.RoundToInt(20 * s);
            GUI.Label(new Rect(cx - 200 * s, cy + 40 * s, 400 * s, 30 * s), $"Puan: {Hedef.Skor}", sIpucu);
        }

        if (Gorevler.I != null && !otopilot)
            Gorevler.I.Ciz(s);

        // aktif kişi paneli
        sAd.fontSize = Mathf.RoundToInt(34 * s);
        sKucuk.fontSize = Mathf.RoundToInt(20 * s);
        // The card for the active character sits at the bottom left, with a strip in its chat
        // colour on the left edge.
        var kart = new Rect(28f * s, Screen.height - 118f * s, 420 * s, 90 * s);
        Kutu(kart, new Color(0.04f, 0.04f, 0.05f, 0.55f), 16 * s);
        Kutu(new Rect(kart.x, kart.y, 8 * s, kart.height), aktif.chatRengi, 4 * s);
        GUI.Label(new Rect(kart.x + 24 * s, kart.y + 8 * s, kart.width, 44 * s), aktif.ad, sAd);
        GUI.Label(new Rect(kart.x + 24 * s, kart.y + 50 * s, kart.width, 30 * s), DurumYazi(aktif), sKucuk);

        // saat göstergesi
        if (Saat.I != null)
        {
            var sr = new Rect(Screen.width - 380 * s, 28 * s, 118 * s, 34 * s);
            Kutu(sr, new Color(0.04f, 0.04f, 0.05f, 0.5f), 10 * s);
            sListe.fontSize = Mathf.RoundToInt(22 * s);
            sListe.normal.textColor = Color.white;
            sListe.alignment = TextAnchor.MiddleCenter;
            // The centre alignment is set only for the clock and restored right after, because
            // sListe also draws the list below.
            GUI.Label(sr, Saat.I.Yazi, sListe);
            sListe.alignment = TextAnchor.MiddleLeft;
        }

        // liste
        var l = Gorunen();
        sListe.fontSize = Mathf.RoundToInt(20 * s);
        for (int i = 0; i < l.Count; i++)
        {
            var k = l[i];
            // One row per visible character, stacked downward 40 × s apart at the top right.
            var r = new Rect(Screen.width - 250 * s, 28 * s + i * 40 * s, 222 * s, 34 * s);
            bool secili = k == aktif;
            Kutu(r, secili ? new Color(1, 1, 1, 0.92f) : new Color(0.04f, 0.04f, 0.05f, 0.5f), 10 * s);
            Kutu(new Rect(r.x + 8 * s, r.y + 9 * s, 16 * s, 16 * s), k.chatRengi, 8 * s);
            sListe.normal.textColor = secili ? new Color(0.08f, 0.08f, 0.1f) : new Color(1, 1, 1, 0.85f);
            // Sleeping takes precedence over playing when choosing the marker after the name.
            string ek = k.uyuyor ? "  zzz" : (k.oynuyor ? "  ▶" : "");
            GUI.Label(new Rect(r.x + 32 * s, r.y, r.width, r.height), $"{i + 1}  {k.ad}{ek}", sListe);
        }

        // No context hint is shown in autopilot.
        string ipucu = otopilot ? null : Ipucu();
        if (!string.IsNullOrEmpty(ipucu))
        {
            sIpucu.fontSize = Mathf.RoundToInt(24 * s);
            var icerik = new GUIContent(ipucu);
            var b = sIpucu.CalcSize(icerik);
            var r = new Rect(Screen.width / 2 - b.x / 2 - 22 * s, Screen.height - 190 * s, b.x + 44 * s, 52 * s);
            Kutu(r, new Color(0.04f, 0.04f, 0.05f, 0.6f), 26 * s);
            sIpucu.normal.textColor = Color.white;
            GUI.Label(r, icerik, sIpucu);
        }
        if (Time.time < bildirimBitis && !string.IsNullOrEmpty(bildirim))
        {
            sBaslik.fontSize = Mathf.RoundToInt(30 * s);
            var icerik = new GUIContent(bildirim);
            var b = sBaslik.CalcSize(icerik);
            // The notification fades during its last 0.5 s: with 0.25 s left, a = 0.5.
            float a = Mathf.Clamp01((bildirimBitis - Time.time) * 2f);
            var r = new Rect(Screen.width / 2 - b.x / 2 - 30 * s, 34 * s, b.x + 60 * s, 60 * s);
            Kutu(r, new Color(0.04f, 0.04f, 0.05f, 0.6f * a), 30 * s);
            sBaslik.normal.textColor = new Color(1, 1, 1, a);
            GUI.Label(r, icerik, sBaslik);
        }

        if (!otopilot)
        {
            // The help shows while toggled open or during the timed window after start and after
            // leaving the menu.
            if (yardimAcik || Time.time < yardimBitis)
            {
                sKucuk.fontSize = Mathf.RoundToInt(19 * s);
                string[] ipuclari =
                    {
                "WASD  yürü   ·   Shift  koş   ·   fare  bak",
                "E  otur / kalk / kullan   ·   F  kolu al, oyuna geç",
                "Tab ya da 1-7  karakter değiştir",
                "G  gül   ·   H  dans   ·   T  anlat   ·   Z  uyukla",
                "J  akşamın listesi   ·   1/2/3  olaylarda seçim",
                "Esc  imleç   ·   F1  bu yardım",
            };
                // The height fits the lines at 30 px each plus padding: 6 lines give 204 × s.
                var r = new Rect(28 * s, 28 * s, 560 * s, (ipuclari.Length * 30 + 24) * s);
                Kutu(r, new Color(0.04f, 0.04f, 0.05f, 0.5f), 14 * s);
                for (int i = 0; i < ipuclari.Length; i++)
                    GUI.Label(new Rect(r.x + 20 * s, r.y + 12 * s + i * 30 * s, r.width, 30 * s), ipuclari[i], sKucuk);
            }
        }

        // The controller hint is drawn last, so it sits above the other panels while in screen
        // mode.
        if (Kamera.Ana.EkranModu)
        {
            sIpucu.fontSize = Mathf.RoundToInt(22 * s);
            var r = new Rect(Screen.width / 2 - 330 * s, Screen.height - 70 * s, 660 * s, 46 * s);
            Kutu(r, new Color(0.04f, 0.04f, 0.05f, 0.6f), 23 * s);
            GUI.Label(r, "WASD  oyna   ·   Space  şut   ·   F  kolu bırak", sIpucu);
        }
    }

    // Vitrinde yalnızca üstteki bildirimi çizer.
    void VitrinBildirim(float s)
    {
        // Uses the same layout and fade as the notification in OnGUI.
        if (Time.time >= bildirimBitis || string.IsNullOrEmpty(bildirim)) return;
        sBaslik.fontSize = Mathf.RoundToInt(30 * s);
        var ic = new GUIContent(bildirim);
        var b = sBaslik.CalcSize(ic);
        float a = Mathf.Clamp01((bildirimBitis - Time.time) * 2f);
        var r = new Rect(Screen.width / 2 - b.x / 2 - 30 * s, 34 * s, b.x + 60 * s, 60 * s);
        Kutu(r, new Color(0.04f, 0.04f, 0.05f, 0.6f * a), 30 * s);
        sBaslik.normal.textColor = new Color(1, 1, 1, a);
        GUI.Label(r, ic, sBaslik);
    }

    string DurumYazi(Karakter k)
    {
        switch (k.durum)
        {
            // While seated, playing takes precedence over dozing.
            case Durum.Oturuyor: return k.oynuyor ? "maçta" : (k.uyuyor ? "uyukluyor" : "koltukta");
            case Durum.Yatiyor: return "L koltukta uyuyor";
            case Durum.KoltugaGidiyor: return "koltuğa gidiyor";
            case Durum.Emote: return "keyfi yerinde";
            case Durum.Surus: return "ATV'de";
            case Durum.Nisan: return "nişan alıyor";
            case Durum.Aktivite: return k.aktivite != null ? k.aktivite.ad : "iş başında";
            case Durum.AktiviteyeGidiyor: return k.aktivite != null ? k.aktivite.ad + " için gidiyor" : "yolda";
            default: return "evde dolaşıyor";
        }
    }

    /// <summary>
    /// Gives the first hint that applies, in priority order: the current seated, lying or activity
    /// state; nothing for other busy states; then a seat within 1.8, an activity within 1.6, an
    /// Etkilesim, and a character within 1.8.
    /// </summary>
    string Ipucu()
    {
        var k = aktif;
        // In screen mode the seated hint is left to the controller panel, so this check falls
        // through.
        if (k.durum == Durum.Oturuyor && !Kamera.Ana.EkranModu)
            return k.koltuk != null && k.koltuk.ekran != null ? "F  kolu al   ·   E  kalk" : "E  kalk   ·   Z  uyukla";
        if (k.durum == Durum.Yatiyor) return "E  uyan";
        if (k.durum == Durum.Aktivite) return "E  bırak";
        if (k.durum != Durum.Serbest) return null;
        var en = EnYakinKoltuk(k.transform.position, 1.8f, k);
        // The wording depends on the seat: a bed, a seat with a screen, or a plain seat.
        if (en != null) return "E  " + (en.yatak ? "uzan, uyu" : (en.ekran != null ? "otur, oyna" : "otur"));
        var akt = EnYakinAktivite(k.transform.position, 1.6f);
        if (akt != null) return "E  " + akt.ipucu;
        var et = EnYakinEtkilesim(k);
        if (et != null) return "E  " + et.ipucu;
        foreach (var b in karakterler)
            if (b != null && b != k && b.gameObject.activeInHierarchy && Vector3.Distance(b.transform.position, k.transform.position) < 1.8f)
                return "E  " + b.ad + " ile sohbet et";
        return null;
    }
}

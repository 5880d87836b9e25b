/*
 * Builds the whole scene in code, the way a scene file would be loaded. Every root object is
 * created inactive and recorded in kokler; components are then added and their fields wired to one
 * another, and only the last loop of Kur activates the roots. Child objects are parented under
 * those roots and follow their active state. The helpers create roots (Yeni without a parent,
 * Ekle) or children (Kutu, Yeni with a parent) and fill a component's fields. Kur calls them in
 * groups and keeps the returned references to hand to the managers that need them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sahnenin kendisi — Unity'nin sahne dosyası yerine kodla kurulur. Nesneler pasif kurulur,
/// bileşenleri ve alanları verilir, sonra sahne yüklenir gibi hepsi birden açılır.
/// </summary>
public static class Sahne
{
    /// <summary>
    /// Objects created without a parent. Kur activates exactly this list at its end, so removing an
    /// object from it leaves that object inactive.
    /// </summary>
    static readonly List<GameObject> kokler = new List<GameObject>();

    /// <summary>
    /// yon is a turn about the Y axis in degrees. A root is deactivated before any component is
    /// added to it. A child keeps its own active flag and follows its parent's state, and
    /// SetParent(..., false) makes yer local to the parent.
    /// </summary>
    static GameObject Yeni(string ad, Vector3 yer, float yon = 0, Transform ebeveyn = null)
    {
        var g = new GameObject(ad);
        if (ebeveyn == null) { g.SetActive(false); kokler.Add(g); }
        else g.transform.SetParent(ebeveyn, false);
        g.transform.localPosition = yer;
        g.transform.localRotation = Quaternion.Euler(0, yon, 0);
        return g;
    }

    /// <summary>
    /// boy is the final size, since the primitive cube is one unit on each side. The collider is
    /// removed unless carpar is true; in this file only the target boards and the ATV body pass
    /// true.
    /// </summary>
    static GameObject Kutu(string ad, Vector3 yer, Vector3 boy, Transform ebeveyn, bool carpar = false)
    {
        var g = GameObject.CreatePrimitive(PrimitiveType.Cube);
        if (!carpar) Object.Destroy(g.GetComponent<Collider>());
        g.name = ad;
        g.transform.SetParent(ebeveyn, false);
        g.transform.localPosition = yer;
        g.transform.localScale = boy;
        return g;
    }

    /// <summary>
    /// Every object made this way is a root, so it stays inactive until the end of Kur.
    /// </summary>
    static T Ekle<T>(string ad, Vector3 yer, float yon = 0) where T : Component => Yeni(ad, yer, yon).AddComponent<T>();

    /// <summary>
    /// ipucu defaults to empty and yatAnim to "sleep". The desk passes "lie" and the sun loungers
    /// pass "lie_back".
    /// </summary>
    static Koltuk Koltuk(string ad, Vector3 yer, float yon, string ipucu = "", bool yatak = false, string yatAnim = "sleep")
    {
        var k = Ekle<Koltuk>(ad, yer, yon);
        k.ad = ad; k.ipucu = ipucu; k.yatak = yatak; k.yatAnim = yatAnim;
        return k;
    }

    /// <summary>
    /// kimler is params, so kimler: "mustafa" becomes a one-element array, and leaving it out gives
    /// an empty array rather than null. olay defaults to null.
    /// </summary>
    static Aktivite Aktivite(string ad, string ipucu, Vector3 yer, float yon, string olay = null, string anim = "idle", params string[] kimler)
    {
        var a = Ekle<Aktivite>(ad, yer, yon);
        a.ad = ad; a.ipucu = ipucu; a.olay = olay; a.anim = anim; a.kimler = kimler;
        return a;
    }

    /// <summary>
    /// The body box is 1.8 tall and centred at 0.9, so it stands on the feet at y 0. The named
    /// bones form a chain: the spine is 1.1 above the feet, the head 0.5 above the spine (1.6 in
    /// all), the mouth and eyelids hang on the head, and both hands hang on the spine.
    /// </summary>
    static Karakter Kisi(string kimlik, string ad, string renk, Vector3 yer, bool uykucu, bool misafir, params string[] sozler)
    {
        var g = Yeni(ad, yer);
        g.AddComponent<Animator>();
        var k = g.AddComponent<Karakter>();
        k.kimlik = kimlik; k.ad = ad; k.chatRengi = Yardim.Hex(renk); k.uykucu = uykucu; k.misafir = misafir; k.sozler = sozler;
        Kutu("govde", new Vector3(0, 0.9f, 0), new Vector3(0.45f, 1.8f, 0.3f), g.transform);
        var omurga = Yeni("spine", new Vector3(0, 1.1f, 0), 0, g.transform).transform;
        var kafa = Yeni("head", new Vector3(0, 0.5f, 0), 0, omurga).transform;
        foreach (var (kemik, y) in new[] { ("mouth", new Vector3(0, -0.08f, 0.1f)), ("lid.L", new Vector3(-0.04f, 0.05f, 0.1f)), ("lid.R", new Vector3(0.04f, 0.05f, 0.1f)) })
            Yeni(kemik, y, 0, kafa);
        Yeni("hand.R", new Vector3(0.3f, -0.1f, 0.1f), 0, omurga);
        Yeni("hand.L", new Vector3(-0.3f, -0.1f, 0.1f), 0, omurga);
        return k;
    }

    /// <summary>
    /// The 1.6 by 0.9 surface box has a 16:9 face, and its Renderer becomes the Ekran's yuzey.
    /// </summary>
    static Ekran Ekran(string ad, Vector3 yer, float yon, MiniOyun oyun, MiniOyun video = null)
    {
        var e = Ekle<Ekran>(ad, yer, yon);
        e.ad = ad; e.oyun = oyun; e.video = video;
        e.yuzey = Kutu("yuzey", Vector3.zero, new Vector3(1.6f, 0.9f, 0.05f), e.transform).GetComponent<Renderer>();
        return e;
    }

    /// <summary>
    /// The light is placed but not turned; the one directional light is turned afterwards in Kur.
    /// </summary>
    static Light Isik(string ad, Vector3 yer, float guc, LightType tip = LightType.Point)
    {
        var l = Ekle<Light>(ad, yer);
        l.type = tip; l.intensity = guc;
        return l;
    }

    /// <summary>Sahneyi kurar ve açar: her nesnenin Awake'i çalışır, Start'lar ilk karede.</summary>
    public static void Kur()
    {
        // Kur starts from an empty root list. Objects from an earlier call are not removed from
        // the world.
        kokler.Clear();

        // ---- yöneticiler ----
        var y = Yeni("Yonetici", Vector3.zero);
        var oyun = y.AddComponent<Oyun>();
        var secim = y.AddComponent<Secim>();
        y.AddComponent<Gorevler>();
        y.AddComponent<Saat>();
        var senaryo = y.AddComponent<Senaryo>();
        var yonetmen = y.AddComponent<Yonetmen>();
        var ziyaret = y.AddComponent<Ziyaret>();
        y.AddComponent<Vitrin>();
        y.AddComponent<FpsOlcer>();
        y.AddComponent<Kayitci>();
        y.AddComponent<SesKaydedici>();

        var kg = Yeni("Ana Kamera", new Vector3(8, 3, -2));
        var cam = kg.AddComponent<Camera>();
        cam.fieldOfView = 55;
        // Mini oyunların katmanı (31) ana kamerada görünmez.
        cam.cullingMask = int.MaxValue;
        kg.AddComponent<Kamera>();

        // The six spawn points are the starting positions of the first six residents created
        // below.
        foreach (var p in new[] { new Vector3(3, 0, 3), new Vector3(5, 0, 6), new Vector3(7, 0, 8), new Vector3(2, 0, 8), new Vector3(8, 0, 2), new Vector3(4, 0, 4) })
            oyun.dogusNoktalari.Add(Yeni("dogus", p).transform);
        foreach (var p in new[] { new Vector3(4, 0, 8.5f), new Vector3(6, 0, 5), new Vector3(-2, 0, -3), new Vector3(5, 3.2f, 4), new Vector3(-6.5f, 0, -10) })
            oyun.ilgiNoktalari.Add(Yeni("ilgi", p).transform);

        // ---- ev sakinleri ----
        Kisi("elraenn", "Elraenn", "#53FC18", new Vector3(3, 0, 3), true, false, "Hop arkadaşlar selamlar", "Babuş", "Limon tayfa!");
        Kisi("eldadex", "Eldadex", "#6BCBFF", new Vector3(5, 0, 6), true, false, "Kanka", "Hop!", "Dodoş burada");
        Kisi("mustafa", "Mustafa", "#FF9F43", new Vector3(7, 0, 8), false, false, "Abi hallederim", "Priz bende");
        Kisi("taner", "Taner Abi", "#C38BFF", new Vector3(2, 0, 8), false, false, "Gençler...", "Saygılar");
        Kisi("eray", "Eray", "#FF6B6B", new Vector3(8, 0, 2), false, false, "Yes şef!", "Menemen bende");
        Kisi("enis", "Enis", "#FFD93D", new Vector3(4, 0, 4), false, false, "Patates mi?", "Ben ne yaptım");
        Kisi("cordiseps", "Cordiseps", "#7CF5C9", new Vector3(3, 0, 6), false, false, "İçemiyorum abi", "Olur mu öyle");
        Kisi("rraenee", "Rraenee", "#FF7AC6", new Vector3(6, 0, 7), false, false, "Kaliforniya!", "Tatlım");
        Kisi("quavenix", "Quavenix", "#B6E35A", new Vector3(5, 0, 3), false, false, "GG", "Bir el daha");
        Kisi("firat", "Fırat", "#FF6B6B", new Vector3(14.5f, 0, 2), false, true, "Rahatsız oluyorum", "Kalp atışım artmış");
        Kisi("ceyda", "Ceyda", "#FFD93D", new Vector3(14.5f, 0, 2.5f), false, true, "Başına buyruk!", "Çekiyorum");

        // ---- ekranlar ve mini oyunlar (evden uzakta) ----
        var futbol = Ekle<FutbolOyunu>("futbol", new Vector3(1000, 0, 0));
        var video = Ekle<VideoOyunu>("video", new Vector3(1000, 0, 40));
        var labirent = Ekle<YarisOyunu>("arka_odalar", new Vector3(1000, 0, 80));
        // The TV gets both the football game and the video. The PC screen gets the game object
        // named arka_odalar.
        var tv = Ekran("salon_tv", new Vector3(6.5f, 1.2f, 1f), 180, futbol, video);
        var pc = Ekran("pc_ekran", new Vector3(0.9f, 4f, 2.8f), 270, labirent);
        senaryo.salonTV = tv;

        // ---- koltuklar ----
        var l1 = Koltuk("L_koltuk_1", new Vector3(6f, 0, 3.8f), 180); l1.ekran = tv; l1.oyuncuSirasi = 0;
        var l2 = Koltuk("L_koltuk_2", new Vector3(7f, 0, 3.8f), 180); l2.ekran = tv; l2.oyuncuSirasi = 1;
        Koltuk("L_koltuk_3", new Vector3(8f, 0, 4f), 200);
        Koltuk("L_koltuk_4", new Vector3(5f, 0, 4.2f), 160);
        Koltuk("L_koltuk_yatak", new Vector3(8.2f, 0, 5.4f), 270, yatak: true);
        // The PC seat is at height 3.2, the same height as the aquarium, ant farm and laundry
        // spots, and has kolGerek set to false.
        var pcK = Koltuk("PC", new Vector3(1.8f, 3.2f, 2.8f), 270); pcK.kolGerek = false; pcK.ekran = pc;
        Koltuk("masa", new Vector3(2.5f, 0, 6f), 0, "masa", true, "lie");
        Koltuk("taner_kosesi", new Vector3(1.2f, 0, 1.5f), 45, "taner");
        // The three camp chairs are collected into a list for the director.
        var kamp = new List<Koltuk>();
        foreach (var (p, yon) in new[] { (new Vector3(-3, 0, -4.5f), 200f), (new Vector3(-4.2f, 0, -5.6f), 120f), (new Vector3(-2, 0, -6f), 330f) })
            kamp.Add(Koltuk("kamp_sandalyesi", p, yon, "kamp"));
        Koltuk("sezlong_1", new Vector3(-9, 0, -9.5f), 180, yatak: true, yatAnim: "lie_back");
        Koltuk("sezlong_2", new Vector3(-7.5f, 0, -9.5f), 180, yatak: true, yatAnim: "lie_back");
        // The swing gets a seat-marker child and two seats 0.8 apart, listed in its koltuklar.
        var salincak = Ekle<Salincak>("salincak", new Vector3(2, 0, -8));
        Yeni("nc_salincak_oturak", new Vector3(0, 0.5f, 0), 0, salincak.transform);
        salincak.koltuklar = new[] { Koltuk("salincak_1", new Vector3(1.6f, 0, -8), 180, "salincak"), Koltuk("salincak_2", new Vector3(2.4f, 0, -8), 180, "salincak") };

        // ---- aktiviteler ----
        var pano = Aktivite("elektrik tamiri", "sigortaya bak", new Vector3(9.6f, 0, 0.6f), 90, kimler: "mustafa");
        var patates = Aktivite("patates soyma", "patates soy", new Vector3(2, 0, 9), 0, kimler: "enis");
        Aktivite("çay demleme", "çay demle", new Vector3(5.5f, 0, 10.8f), 0, "cay");
        var ocak = Aktivite("ocakta yemek", "yemek yap", new Vector3(3, 0, 10.8f), 0, "yemek");
        var tezgah = Aktivite("salata doğrama", "salata doğra", new Vector3(4.2f, 0, 10.8f), 0, "yemek");
        Aktivite("dart", "dart at", new Vector3(14, 0, 13), 0, "dart");
        Aktivite("mangal", "mangalı yak", new Vector3(-0.5f, 0, -4.5f), 180, "mangal", kimler: "taner");
        Aktivite("langırt", "langırt oyna", new Vector3(9, 0, 9), 90, "langirt");
        Aktivite("Cengiz'le boks", "Cengiz'e vur", new Vector3(1, 0, 10), 270, "cengiz");
        Aktivite("buzdolabı", "buzdolabını aç", new Vector3(6.8f, 0, 11), 0, "buzdolabi");
        Aktivite("akvaryum", "akvaryuma bak", new Vector3(1.6f, 3.2f, 10.4f), 0, "akvaryum");
        Aktivite("karınca çiftliği", "karıncalara bak", new Vector3(8.8f, 3.2f, 6.5f), 90, "karinca");
        Aktivite("çamaşır", "çamaşırı as", new Vector3(9.2f, 3.2f, 4.5f), 0, "camasir");
        Aktivite("kart paketi", "paket aç", new Vector3(4, 0, 8.6f), 0, "kart");
        Aktivite("tarantulayı kola al", "tarantulayı al", new Vector3(6.2f, 3.2f, 10.6f), 0, "tarantula", kimler: "elraenn");
        var barista = Aktivite("barista", "limonata yap", new Vector3(6.5f, 0, 10.8f), 0, kimler: "mustafa");
        barista.elde = "Kahve";
        Aktivite("maçı izle", "maçı izle", new Vector3(6.5f, 0, 2.8f), 180);
        // A turn of 90 points the shooting spot toward +x. The targets stand at x 20 and face back
        // with a turn of 270.
        Aktivite("airsoft atışı", "atış yap", new Vector3(12, 0, 10), 90).atis = true;

        // ---- etkileşimler ----
        var kapi = Ekle<Kapi>("on_kapi", new Vector3(13, 0, 2));
        kapi.ipucu = "kapıyı aç / kapat";
        // Menteşe kapı boşluğunun bir kenarında, kanat ona yarım genişlik uzakta: kanat menteşe çevresinde döner.
        kapi.kanat = Yeni("mentese", new Vector3(0, 0, -0.5f), 0, kapi.transform).transform;
        // The wing box is 1 deep and centred 0.5 from the hinge, so it spans z -0.5 to 0.5 around
        // the door's origin. It is 2 high with its centre at 1, so it stands on the floor.
        Kutu("kanat", new Vector3(0, 1, 0.5f), new Vector3(0.1f, 2, 1), kapi.kanat);
        oyun.onKapi = kapi;
        // kapi_disi is 1.5 beyond the door on x and turned 270; the two guests are created at this
        // spot.
        oyun.kapiDisi = Yeni("kapi_disi", new Vector3(14.5f, 0, 2), 270).transform;
        var iguana = Ekle<Iguana>("iguana", new Vector3(8, 3.2f, 10.4f));
        iguana.ipucu = "iguanayı sev";
        Yeni("iguana_kafa", new Vector3(0, 0.2f, 0.3f), 0, iguana.transform);
        Ekle<AirsoftRafi>("airsoft_rafi", new Vector3(11, 0, 8));
        foreach (var z in new[] { 9f, 11f })
        {
            var h = Ekle<Hedef>("hedef", new Vector3(20, 0, z), 270);
            // The boards keep their colliders, so physics queries can hit them. Each board is 0.9
            // square and centred 1.15 above the ground.
            Kutu("tahta", new Vector3(0, 1.15f, 0), new Vector3(0.9f, 0.9f, 0.08f), h.transform, true);
        }
        var atv = Ekle<Atv>("atv", new Vector3(8, 0, -14.5f), 90);
        Kutu("govde", new Vector3(0, 0.6f, 0), new Vector3(1.2f, 0.8f, 1.9f), atv.transform, true);
        foreach (var (ad, x, z) in new[] { ("nc_teker_on_sol", -0.55f, 0.7f), ("nc_teker_on_sag", 0.55f, 0.7f), ("nc_teker_arka_sol", -0.55f, -0.7f), ("nc_teker_arka_sag", 0.55f, -0.7f) })
            Kutu(ad, new Vector3(x, 0.3f, z), new Vector3(0.25f, 0.6f, 0.6f), atv.transform);

        // ---- yönetmen ve ziyaret ----
        yonetmen.pcKoltugu = pcK;
        yonetmen.elektrikPanosu = pano;
        yonetmen.patatesYeri = patates;
        yonetmen.koliKapi = Yeni("koli_kapi", new Vector3(12, 0, 2), 270).transform;
        yonetmen.koliOdasi = Yeni("koli_odasi", new Vector3(8.5f, 3.2f, 1.5f)).transform;
        yonetmen.battaniyeYeri = Yeni("battaniye_yeri", new Vector3(7, 0, 5.5f)).transform;
        yonetmen.kampSandalyeleri = kamp;
        yonetmen.mutfakIsleri = new List<Aktivite> { ocak, tezgah };
        yonetmen.atv = atv;
        var onAir = Ekle<OnAir>("on_air", new Vector3(1, 4.6f, 2.8f));
        onAir.r = Kutu("tabela", Vector3.zero, new Vector3(0.05f, 0.2f, 0.6f), onAir.transform).GetComponent<Renderer>();
        onAir.l = Isik("on_air_isik", Vector3.zero, 1.2f);
        // Isik makes the light as a root, so its own active flag is off and it stays in kokler
        // after being re-parented here. The final loop still activates it.
        onAir.l.transform.SetParent(onAir.transform, false);
        yonetmen.onAir = onAir.gameObject;
        yonetmen.rgbLambalar = new[] { Isik("rgb_1", new Vector3(1, 4, 2), 1), Isik("rgb_2", new Vector3(7, 1, 1), 1) };
        ziyaret.oyunEviPencere = Yeni("oyun_evi_pencere", new Vector3(-4, 0, -2)).transform;
        ziyaret.oyunEviIc = Yeni("oyun_evi_ic", new Vector3(-5.5f, 0, -1)).transform;
        ziyaret.havuzMerkez = Yeni("havuz_merkez", new Vector3(-6.5f, 0, -12.5f)).transform;
        ziyaret.kurbagaYeri = Yeni("kurbaga_yeri", new Vector3(3, 0, -1.5f)).transform;
        ziyaret.kurbaga = Yeni("kurbaga", new Vector3(3, 0.1f, -1.5f));
        Kutu("kurbaga_govde", Vector3.zero, Vector3.one * 0.1f, ziyaret.kurbaga.transform);
        // The frog was made as a root and so is inactive. Dropping it from kokler keeps it, and
        // its box, inactive when the scene opens.
        kokler.Remove(ziyaret.kurbaga);

        // ---- ev ----
        Ekle<Chat>("chat_paneli", new Vector3(0.1f, 1.8f, 6), 90);
        var webcam = Ekle<WebcamTV>("webcam_tv", new Vector3(9.9f, 1.8f, 6), 270);
        webcam.yuzey = Kutu("yuzey", Vector3.zero, new Vector3(1.6f, 0.9f, 0.05f), webcam.transform).GetComponent<Renderer>();
        Isik("lamba_salon", new Vector3(6, 2.6f, 4), 1.2f);
        Isik("lamba_mutfak", new Vector3(4, 2.6f, 9), 1.2f);
        Isik("lamba_ust", new Vector3(5, 5.8f, 5), 1f);
        // This directional light is turned 50 degrees down and 30 degrees around, then set as
        // RenderSettings.sun.
        var gunes = Isik("ay_isigi", new Vector3(0, 20, 0), 0.6f, LightType.Directional);
        gunes.transform.rotation = Quaternion.Euler(50, 30, 0);
        RenderSettings.sun = gunes;
        Isik("somine_isik", new Vector3(6.5f, 0.6f, 6.8f), 1.5f).gameObject.AddComponent<AtesIsigi>();
        Ekle<Donen>("vantilator", new Vector3(4.5f, 2.9f, 5));
        // The water goes at the pool centre handed to Ziyaret. That transform already has its
        // position even though the object is still inactive.
        var su = Ekle<SuDalga>("havuz_su", ziyaret.havuzMerkez.position);
        Kutu("su", Vector3.zero, new Vector3(6, 0.05f, 3), su.transform);
        // Both sounds sit at their sources: the aquarium sound is just above the aquarium
        // activity, and the fireplace sound is at the fireplace light's position.
        Ekle<SesKaynagi>("ses_akvaryum", new Vector3(1.6f, 3.8f, 10.6f)).Ayarla("akvaryum_fokur", 0.25f, 6);
        Ekle<SesKaynagi>("ses_somine", new Vector3(6.5f, 0.6f, 6.8f)).Ayarla("somine_citirti", 0.3f, 8);

        // sahne yüklenir: hepsi birden açılır
        foreach (var g in kokler) g.SetActive(true);
    }
}

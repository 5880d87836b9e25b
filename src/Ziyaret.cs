/*
 * Runs scripted visitor events as coroutines on one global instance: a timed doorbell visit, a
 * pool party and a tree-frog event. Update starts the visit once its random delay has passed while
 * no Vitrin or Secim dialog is open and Oyun has an active character. The visit and the frog event
 * ask the player through Secim.Sor, and the chosen index selects which coroutine branch plays.
 * Every flow drives Karakter objects with GitVeBekle, Konus and Tepki and paces them with fixed
 * waits, or with Var, which waits for a character to arrive or time out. Characters are found by
 * kimlik in Oyun.I.karakterler, and Musait keeps only free, active, non-player ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Misafirler geliyor (Noluyo Ya gibi). Ev turu, havuz partisi ve ağaç kurbağası.
/// </summary>
public class Ziyaret : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several components exist, the last one to wake is the one reachable
    /// here.
    /// </summary>
    public static Ziyaret I;
    /// <summary>
    /// The pool and frog flows read havuzMerkez and kurbagaYeri directly, so those must be assigned
    /// before they run; the playhouse anchors are null-checked in OyunEvi.
    /// </summary>
    public Transform oyunEviPencere, oyunEviIc, havuzMerkez, kurbagaYeri;
    /// <summary>
    /// Hidden in Start, shown by KurbagaGeldi, and hidden again at the end of every frog branch.
    /// </summary>
    public GameObject kurbaga;

    /// <summary>
    /// Set before the visit coroutine starts, so later Update frames and repeated NoluyoYa calls do
    /// nothing for the rest of this component's life.
    /// </summary>
    bool geldiler;
    float ziyaretZamani;

    void Awake() { I = this; }
    void Start()
    {
        // Absolute time, not a countdown: starting at Time.time 10 makes the visit due somewhere
        // between 160 and 270.
        ziyaretZamani = Time.time + UnityEngine.Random.Range(150f, 260f); // ~2.5-4.5 dk sonra
        if (kurbaga) kurbaga.SetActive(false);
    }

    Oyun O => Oyun.I;
    /// <summary>
    /// Returns the first match or null; inactive characters are skipped unless pasifDahil is true.
    /// </summary>
    Karakter Kim(string id, bool pasifDahil = false) =>
        O.karakterler.FirstOrDefault(k => k != null && k.kimlik == id && (pasifDahil || k.gameObject.activeInHierarchy));
    bool Musait(Karakter k) => k != null && !k.oyuncu && k.durum == Durum.Serbest && k.gameObject.activeInHierarchy;

    void Update()
    {
        // Checked every frame; the Secim.I null test comes before Acik is read, and the visit
        // waits while any blocking dialog is open.
        if (!geldiler && !Vitrin.Acik && Time.time > ziyaretZamani && Secim.I != null && !Secim.I.Acik && O.aktif != null)
            NoluyoYa();
    }

    // ---- Noluyo Ya ----
    public void NoluyoYa()
    {
        if (geldiler) return;
        geldiler = true;
        StartCoroutine(ZilAkisi());
    }

    /// <summary>
    /// Two rings 3.5 s apart, then 1.5 s later the choice; the callback index goes to Gelis, where
    /// 0 is the tour, 1 the aquarium and any other value the playhouse.
    /// </summary>
    IEnumerator ZilAkisi()
    {
        // zil (2 kez)
        var kapi = O.onKapi;
        Yardim.Cal("zil", kapi.transform.position, 0.9f, 1, 40);
        yield return new WaitForSeconds(3.5f);
        Yardim.Cal("zil", kapi.transform.position, 0.9f, 1, 40);
        Chat.Tepki("zil çaldı", "kim geldi", "kargo mu yine");
        yield return new WaitForSeconds(1.5f);

        Secim.Sor("Kapıda Fırat ve Ceyda! (Noluyo Ya)",
            "Vlog çekmeye gelmişler. Ceyda kamerayı açmış bile. Ne yapıyoruz?",
            new[] { "İçeri buyur, ev turu atalım", "Önce görüntülü kurduğumuz akvaryuma bakalım", "Bahçedeki oyun evine yerleştir, pencereden korkut" },
            s => StartCoroutine(Gelis(s)), 16f);
    }

    IEnumerator Gelis(int secim)
    {
        // pasifDahil is true because the guests may be inactive until this flow switches them on.
        var firat = Kim("firat", true); var ceyda = Kim("ceyda", true);

        // If either guest is missing the flow ends quietly, and since geldiler is already true the
        // visit is never retried.
        if (firat == null || ceyda == null) yield break;
        // kapıdan gir
        foreach (var c in new[] { firat, ceyda })
        {
            c.gameObject.SetActive(true);
            // The guests stand half a unit either side of kapiDisi along its right axis and face
            // its yaw.
            c.Isinla(O.kapiDisi.position + O.kapiDisi.right * (c == firat ? .5f : -.5f), O.kapiDisi.eulerAngles.y);
            c.kalkmaYasagi = 0;
        }
        ceyda.EleAl("Kamera", new Vector3(0, .07f, .05f), Vector3.zero);
        Yardim.Cal("kapi_ac", O.onKapi.transform.position, .6f, 1, 12);
        O.Bildir("Noluyo Ya geldi: Fırat ve Ceyda vlog çekiyor!", 5);
        Chat.Tepki("NOLUYO YA GELDİ", "FIRAT VE CEYDA", "efsane ikili", "ortak video geliyor", "Başına buyruk KEKW");
        Yardim.Cal("alkis", O.onKapi.transform.position + Vector3.forward * 2f, .4f, 1, 12);

        // selamlaşma
        firat.GitVeBekle(new Vector3(12.8f, 0, 2.2f));
        ceyda.GitVeBekle(new Vector3(13.4f, 0, 2f));
        yield return new WaitForSeconds(2.5f);
        firat.Konus("Zilde MS mi var abi, 5 saat sonra çaldı!", 3.5f);
        yield return new WaitForSeconds(3.5f);
        ceyda.Konus("Hello! Herkese merhaba, ne yapıyorsunuz?", 3.5f);

        // The host counts only while active in the hierarchy, and every later step checks it for
        // null.
        Karakter ev = Kim("elraenn", false);
        // Ev sahibi yataktaysa kalksın
        if (ev != null && ev.durum == Durum.Yatiyor) { ev.KalkmayaBasla(); yield return new WaitForSeconds(2.5f); }
        if (ev != null && ev.durum == Durum.Oturuyor) { ev.KalkmayaBasla(); yield return new WaitForSeconds(1.8f); }
        // A player-controlled host is neither moved nor voiced here, leaving the player in
        // control.
        if (ev != null && !ev.oyuncu)
        {
            ev.GitVeBekle(new Vector3(12f, 0, 3.2f));
            yield return new WaitForSeconds(3f);
            ev.Konus("Hoş geldiniz! Saray lan burası!", 3f); ev.Tepki("wave", 2);
        }
        yield return new WaitForSeconds(3.5f);

        // Yielding a nested IEnumerator makes Unity run the chosen sub-flow to its end before the
        // closing notice and mission completion below.
        if (secim == 0) yield return Tur(firat, ceyda, ev);
        else if (secim == 1) yield return Akvaryum(firat, ceyda, ev);
        else yield return OyunEvi(firat, ceyda, ev);

        O.Bildir("Fırat ve Ceyda biraz daha kalıyor. Tab ile onları da oynayabilirsin.", 5);
        Gorevler.Tamamla("misafir");
        firat.KararVer(); ceyda.KararVer();
    }

    // ---- hareket yardımcıları ----
    IEnumerator Yuru(Karakter k, Vector3 p, float bekle)
    {
        if (k != null && !k.oyuncu) k.GitVeBekle(p);
        yield return new WaitForSeconds(bekle);
    }
    /// <summary>
    /// Waits until k is within 1.6 units of p or enCok seconds pass, then one more second; e.g.
    /// with enCok 35 and a stuck leader it returns after about 36 s, and a null k only gets the
    /// final second.
    /// </summary>
    IEnumerator Var(Karakter k, Vector3 p, float enCok)
    {
        float t0 = Time.time;
        while (k != null && Time.time - t0 < enCok && Vector3.Distance(k.transform.position, p) > 1.6f) yield return null;
        yield return new WaitForSeconds(1f);
    }

    // ---- Tur: oturma odası → Taner Sempati → iguana ----
    IEnumerator Tur(Karakter firat, Karakter ceyda, Karakter ev)
    {
        // Only a non-player host guides; with none, the lines left to the guide are skipped and
        // pacing falls back to firat.
        var rehber = (ev != null && !ev.oyuncu) ? ev : null;
        if (rehber) rehber.GitVeBekle(new Vector3(6.2f, 0, 3.6f));
        firat.GitVeBekle(new Vector3(6.6f, 0, 4.4f));
        ceyda.GitVeBekle(new Vector3(6.9f, 0, 3.2f));
        yield return new WaitForSeconds(6f);
        rehber?.Konus("İşte meşhur L koltuk. Uyuduğum yer.", 3);
        yield return new WaitForSeconds(3.5f);
        ceyda.Konus("Ben çekiyorum, devam et!", 2.5f); yield return new WaitForSeconds(3);
        firat.Konus("Şömine taş mı abi? Belgesel gibi ev.", 3);
        yield return new WaitForSeconds(3.5f);

        // Taner Sempati katına geç
        if (rehber) rehber.GitVeBekle(new Vector3(4.5f, UST_KAT, 3.4f));
        firat.GitVeBekle(new Vector3(5.2f, UST_KAT, 4.2f));
        ceyda.GitVeBekle(new Vector3(5.4f, UST_KAT, 2.6f));
        // Pacing follows whoever leads: the guide's target when there is one, otherwise firat's
        // own target.
        yield return Var(rehber ?? firat, rehber ? new Vector3(4.5f, UST_KAT, 3.4f) : new Vector3(5.2f, UST_KAT, 4.2f), 35);
        rehber?.Konus("Duvardaki PC'ye bakın. Tertemiz, sıvı yenilendi.", 3.5f);
        yield return new WaitForSeconds(4);
        firat.Konus("Rahatsız oluyorum... bu kadar güzel olmasından.", 3.5f);
        yield return new WaitForSeconds(4);

        // iguana odasına
        if (rehber) rehber.GitVeBekle(new Vector3(7.6f, UST_KAT, 9.6f));
        firat.GitVeBekle(new Vector3(8.4f, UST_KAT, 8.6f));
        ceyda.GitVeBekle(new Vector3(6.6f, UST_KAT, 9f));
        yield return Var(rehber ?? firat, rehber ? new Vector3(7.6f, UST_KAT, 9.6f) : new Vector3(8.4f, UST_KAT, 8.6f), 25);
        rehber?.Konus("Bu da iguanamız. Yanında da tarantula...", 3.2f);
        yield return new WaitForSeconds(3.5f);
        firat.Tepki("scared", 1.2f);
        firat.Konus("Kalp atışım artmış abi!", 3);
        Chat.Tepki("Fırat korktu KEKW", "tarantula W", "kalp atışı 180");
        yield return new WaitForSeconds(3.5f);
        ceyda.Konus("Başına buyruk! Ben seviyorum onu.", 3);
        // The int overload of Random.Range excludes its upper bound, so the clip is one of samata1
        // to samata4.
        Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), ceyda.Kafa.position, .5f, 1, 12);
        yield return new WaitForSeconds(4);
    }

    // ---- Akvaryum: görüntülü kurduğumuz akvaryum ----
    IEnumerator Akvaryum(Karakter firat, Karakter ceyda, Karakter ev)
    {
        firat.GitVeBekle(new Vector3(1.6f, UST_KAT, 9.8f));
        ceyda.GitVeBekle(new Vector3(1.7f, UST_KAT, 8.6f));
        if (ev != null && !ev.oyuncu) ev.GitVeBekle(new Vector3(2.4f, UST_KAT, 9.2f));
        // Only firat's arrival is awaited, for at most 40 s, whatever the others are doing.
        yield return Var(firat, new Vector3(1.6f, UST_KAT, 9.8f), 40);
        // Unlike the walk above, this line is spoken whenever ev exists, including a
        // player-controlled host.
        ev?.Konus("Hatırladınız mı? Görüntülü kurmuştuk bunu!", 3.5f);
        yield return new WaitForSeconds(4);
        firat.Konus("Mıknatıs düştüğünde ne panik olmuştuk!", 3.5f);
        yield return new WaitForSeconds(4);
        ceyda.Konus("Aksolotl gülüyor bak! Çekiyorum çekiyorum!", 3);
        Chat.Tepki("akvaryum ekibi", "aksolotl W", "o video efsaneydi");
        yield return new WaitForSeconds(4);
    }

    // ---- Oyun evi: misafir bekler, ev sahibi pencereden korkutur ----
    IEnumerator OyunEvi(Karakter firat, Karakter ceyda, Karakter ev)
    {
        // With no interior anchor the sub-flow ends at once and Gelis goes straight to its closing
        // notice.
        if (oyunEviIc == null) yield break;
        firat.GitVeBekle(oyunEviIc.position);
        ceyda.GitVeBekle(oyunEviIc.position + Vector3.right * .5f);
        ev?.Konus("Size özel misafir odası hazırladık!", 3);
        // A fixed 15 s wait instead of Var, so the guests may still be walking when the next line
        // plays.
        yield return new WaitForSeconds(15);
        firat.Konus("Abi bu oyuncak ev...", 2.5f);
        // Only a non-player host walks to the window; the shout and scare below still play for a
        // player host or when no window is set.
        if (ev != null && !ev.oyuncu && oyunEviPencere != null)
        {
            ev.GitVeBekle(oyunEviPencere.position);
            yield return new WaitForSeconds(6);
        }
        ev?.Konus("SELAMÜNALEYKÜM!", 2.5f);
        Yardim.Cal("ooo", oyunEviIc.position + Vector3.up, .6f, 1, 12);
        firat.Tepki("scared", 1.2f); ceyda.Tepki("scared", 1.2f);
        yield return new WaitForSeconds(1.5f);
        Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), oyunEviIc.position + Vector3.up, .6f, 1, 12);
        ceyda.Konus("Kalbim! Başına buyruk!", 2.5f);
        Chat.Tepki("KEKW", "selamünaleyküm OMEGALUL", "Fırat zıpladı", "efsane şaka");
        yield return new WaitForSeconds(4);
    }

    /// <summary>
    /// Used as the y coordinate of every upstairs target in the tour and aquarium scenes.
    /// </summary>
    const float UST_KAT = 3.2f;

    // ==================== HAVUZ PARTİSİ ====================
    public void HavuzPartisi(int secim = 0)
    {
        // No guard, so each call starts another independent party flow.
        StartCoroutine(HavuzAkisi(secim));
    }

    IEnumerator HavuzAkisi(int secim)
    {
        O.Bildir("Havuz partisi! Havlu 50 TL, şezlong 5000 TL.", 5);
        Chat.Tepki("POOL PARTY", "havlu 50 TL KEKW", "şezlong 5000", "Kaliforniya çocukları");
        // Picks up to five free NPCs in random order by sorting on a random key; the list may be
        // shorter or empty.
        var liste = O.karakterler.Where(Musait).OrderBy(_ => UnityEngine.Random.value).Take(5).ToList();
        for (int i = 0; i < liste.Count; i++)
            liste[i].GitVeBekle(havuzMerkez.position + new Vector3(-3.5f + i * 1.6f, 0, 2.6f));
        yield return new WaitForSeconds(12);

        if (secim == 0)
        {
            // Spoken only if the character with that kimlik was among those picked.
            liste.FirstOrDefault(k => k.kimlik == "rraenee")?.Konus("Tam Kaliforniya çocukları gibi olalım!", 3);
            yield return new WaitForSeconds(2f);
            // ilk dördünden serbest olanlar sırayla atlar
            foreach (var c in liste.Take(4))
                if (c.durum == Durum.Serbest)
                {
                    // Each jump runs as its own coroutine, so jumps overlap; the state is checked
                    // again because twelve seconds have passed since selection.
                    StartCoroutine(Atla(c));
                    yield return new WaitForSeconds(UnityEngine.Random.Range(.6f, 1.6f));
                }
            Chat.Tepki("HERKES HAVUZA", "KEKW", "telefonlar!!", "Taner abi atlama");
        }
        else if (secim == 1)
        {
            foreach (var p in liste) { p.Tepki("laugh", 2); p.Konus(UnityEngine.Random.value < .5f ? "Su savaşı!" : "Kaçma kaçma!", 2); }
            Yardim.Cal("samata" + UnityEngine.Random.Range(1, 5), havuzMerkez.position + Vector3.up, .6f, 1, 20);
            Chat.Tepki("su tabancası W", "ıslandı KEKW", "savaş başladı");
        }
        else
        {
            // şezlonglara uzandır — mevcut yatak koltuklarını kullan
            foreach (var k in O.koltuklar.Where(x => x.yatak && x.yatAnim == "lie_back" && x.dolu == null))
            {
                var c = liste.FirstOrDefault(x => x.durum == Durum.Serbest);
                if (c != null) c.KoltugaYonel(k);
            }
            Chat.Tepki("şezlong keyfi", "huzur", "5000 TL'lik şezlong");
        }
    }

    /// <summary>Kişi havuza atlar — zıplama yayı, spalash, suda sırt üstü süzülme, sonra kenara çıkma.</summary>
    public IEnumerator Atla(Karakter k)
    {
        // Surus marks the character as busy, and the agent is switched off while the position is
        // written by hand until the Warp at the end.
        k.durum = Durum.Surus;
        k.ajan.enabled = false;
        Vector3 bas = k.transform.position;
        // The landing point sits 0.55 below the pool centre, within ±2.5 in x and ±1 in z.
        Vector3 hedef = havuzMerkez.position + new Vector3(UnityEngine.Random.Range(-2.5f, 2.5f), -0.55f, UnityEngine.Random.Range(-1f, 1f));
        // havuza doğru zıpla (parabol + şaşırma)
        k.Oynat("scared", .1f);
        float t = 0;
        while (t < 1f)
        {
            // The jump lasts 0.8 s; Lerp clamps t, so the last frame lands on hedef even when t
            // passes 1, and the sine adds an arc peaking 1.4 up at t = 0.5.
            t += Time.deltaTime / .8f;
            Vector3 p = Vector3.Lerp(bas, hedef, t);
            p.y += Mathf.Sin(t * Mathf.PI) * 1.4f;
            k.transform.position = p;
            yield return null;
        }
        // spalash!
        Yardim.Cal("sicrama", hedef, .8f, UnityEngine.Random.Range(.9f, 1.1f), 20);
        Sicrama(hedef + Vector3.up * .5f);
        // suda süzül — sırt üstü (lie_back) durarak yüzme
        k.Oynat("lie_back", .3f);
        float t2 = 0;
        // Floats for six seconds, bobbing ±0.03 with a period of π seconds.
        while (t2 < 6f) { t2 += Time.deltaTime; k.transform.position = hedef + Vector3.up * Mathf.Sin(t2 * 2f) * .03f; yield return null; }
        // havuz kenarına çık
        Vector3 kenara = havuzMerkez.position + new Vector3(Mathf.Clamp(hedef.x - havuzMerkez.position.x, -3.5f, 3.5f), 0, 2.6f);
        k.transform.position = kenara;
        // Warp moves the re-enabled agent to the new position before the character is set back to
        // Serbest.
        k.ajan.enabled = true; k.ajan.Warp(kenara);
        k.durum = Durum.Serbest;
        k.Oynat("idle", 0.2f);
        k.Konus(UnityEngine.Random.value < .5f ? "Su buz gibi!" : "Kim attı beni?!", 2.5f);
    }

    void Sicrama(Vector3 p)
    {
        // Ten small collider-free spheres get a random upward velocity and are destroyed after 1.2
        // s.
        for (int i = 0; i < 10; i++)
        {
            var d = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            Destroy(d.GetComponent<Collider>());
            d.transform.position = p;
            d.transform.localScale = Vector3.one * UnityEngine.Random.Range(.06f, .14f);
            var r = d.GetComponent<Renderer>(); r.material = Yardim.Unlit(true); r.material.SetColor("_BaseColor", new Color(.8f, .92f, 1f, .7f));
            var rb = d.AddComponent<Rigidbody>(); rb.linearVelocity = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(3f, 5f), UnityEngine.Random.Range(-2f, 2f));
            Destroy(d, 1.2f);
        }
    }

    // ==================== AĞAÇ KURBAĞASI ====================
    public void KurbagaGeldi()
    {
        // Without a frog object the choice is never shown.
        if (kurbaga == null) return;
        kurbaga.SetActive(true);
        Secim.Sor("Terasta yeşil bir ağaç kurbağası!",
            "Verandaya zıplamış, gözleri kıpkırmızı. Ne yapalım?",
            new[] { "Elraenn eline alsın, doğaya bıraksın", "Chat'e gösterelim, ad koyalım", "Sürüngen odasına götürelim" },
            s => StartCoroutine(KurbagaAkisi(s)), 14f);
    }

    IEnumerator KurbagaAkisi(int s)
    {
        // Falls back to the first free NPC when the host is missing or inactive; ev can still be
        // null, and every line it speaks uses ?. for that.
        Karakter ev = Kim("elraenn", false) ?? O.karakterler.FirstOrDefault(Musait);
        // Only a free NPC walks to the frog; a player or busy host still speaks in the branches
        // below.
        if (ev != null && !ev.oyuncu && ev.durum == Durum.Serbest)
            ev.GitVeBekle(kurbagaYeri.position + Vector3.back * .6f);
        yield return new WaitForSeconds(8);
        // Choice 0 and 1 have their own branches, any other index takes the last one, and every
        // branch ends by hiding the frog.
        if (s == 0)
        {
            ev?.Konus("Karınca Çiftliğim beni çağırıyor... Git çocuk!", 3.5f);
            yield return new WaitForSeconds(2);
            kurbaga.SetActive(false);
            Chat.Tepki("git çocuk <3", "kurbağa W", "özgür kurbağa");
        }
        else if (s == 1)
        {
            Chat.Ekle("adı KERMİT olsun");
            Chat.Ekle("hayır adı KAŞAR");
            Chat.Tepki("ZIPZIP", "kurbağa kral", "çok tatlı");
            ev?.Konus("Chat adını Kaşar koydu", 3);
            yield return new WaitForSeconds(6);
            kurbaga.SetActive(false);
        }
        else
        {
            ev?.Konus("Teraryumda yeri hazır ama özgür olsun bence", 3.5f);
            Chat.Tepki("doğru karar", "<3");
            yield return new WaitForSeconds(3);
            kurbaga.SetActive(false);
        }
    }
}

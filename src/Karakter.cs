/*
 * A character moves on a NavMesh and is steered either by keyboard and mouse (when `oyuncu` is
 * set) or by its own timed random choices. Update runs one handler per `durum` state; each handler
 * moves the agent, picks clips through Oynat and switches state on arrival, timeout or input.
 * Seats and activities are claimed by writing this character into their `dolu` or `kullanan`
 * field, and released on leaving, so those fields and `koltuk` or `aktivite` must change together.
 * While seated or lying, the agent is disabled and the transform is blended onto the seat; Kalk
 * re-enables it and warps it back onto the mesh. LateUpdate layers mouth, blink and head-turn
 * motion over the animator pose and ends walk-up conversations.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using System.Collections.Generic;

/// <summary>
/// Guarantees that the GetComponent call in Awake finds an agent.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class Karakter : MonoBehaviour
{
    public string ad = "Eldadex";
    /// <summary>
    /// Drives the footstep pitch through adimPerde and is compared against a fixed value when
    /// falling asleep.
    /// </summary>
    public string kimlik = "eldadex";
    /// <summary>
    /// `oyuncu` switches every state handler between input and AI behaviour; `uykucu` raises the
    /// chance in KararVer of heading to a bed.
    /// </summary>
    public bool oyuncu, uykucu, misafir;
    /// <summary>
    /// Selects which handler Update runs each frame.
    /// </summary>
    public Durum durum = Durum.Serbest;
    /// <summary>
    /// The seat or bed this character has claimed; it is set before walking there, so it is
    /// non-null in KoltugaGidiyor, Oturuyor and Yatiyor.
    /// </summary>
    public Koltuk koltuk;
    public bool oynuyor;
    public bool uyuyor;
    public Color chatRengi = Color.green;
    /// <summary>
    /// Lines picked at random for Konus, both when starting a chat and when answering one.
    /// </summary>
    public string[] sozler = { "Kanka", "Hop!" };

    [HideInInspector] public NavMeshAgent ajan;
    [HideInInspector] public Animator anim;
    /// <summary>
    /// Last clip requested through Oynat, which skips a request for the same name so a crossfade is
    /// not restarted every frame. Setting it to "" forces the next Oynat to play even the same
    /// clip.
    /// </summary>
    string klip = "";
    public float perde = 1f;
    /// <summary>
    /// The hash remainder is in -6..6 and Abs maps it to 0..6, so pitch ranges from 0.86 to 1.13;
    /// for example, remainder 4 gives 0.86 + 0.18 = 1.04.
    /// </summary>
    float adimPerde => 0.86f + (Mathf.Abs(kimlik.GetHashCode() % 7)) * 0.045f;

    /// <summary>
    /// `durumZaman` is when the current state began and is the base for its timeouts and blends;
    /// `kararZaman` is when the AI next decides; `otururZaman` is the earliest time a seated AI
    /// stands.
    /// </summary>
    float durumZaman, kararZaman, otururZaman;
    /// <summary>
    /// Pose at the moment of sitting or lying, used as the start of the blend in Otur and Yat.
    /// </summary>
    Vector3 koltukBas;
    Quaternion koltukBasRot;
    GameObject kol;
    Transform sagEl, solEl, kafa;
    AudioSource horlama;
    Balon balon;
    /// <summary>
    /// Speeds in units per second, used both as agent speeds and to scale animation playback.
    /// </summary>
    public const float YURU = 1.45f;
    public const float KOS = 3.9f;
    /// <summary>
    /// `mevcutHiz` is the player's smoothed speed. `sonYon` is the last non-zero input direction,
    /// kept so the character goes on facing it after the keys are released.
    /// </summary>
    float mevcutHiz;
    Vector3 sonYon = Vector3.forward;

    void Awake()
    {
        ajan = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
        // Rotation is done by Don and LookRotation instead, so the agent only moves position.
        ajan.updateRotation = false;
        ajan.speed = YURU;        ajan.acceleration = 10;
        ajan.angularSpeed = 540;
        ajan.stoppingDistance = 0.05f;
        ajan.radius = 0.28f;
        ajan.height = 1.8f;
        ajan.autoBraking = true;
        ajan.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        // Bones are found by name and may be null; later code checks them before use.
        sagEl = Yardim.Bul(transform, "hand.R");
        solEl = Yardim.Bul(transform, "hand.L");
        kafa = Yardim.Bul(transform, "head");
        // Staggers the first AI decision by 1 to 4 seconds so characters do not all choose at
        // once.
        kararZaman = Time.time + Random.Range(1f, 4f);
    }

    void Start()
    {
        balon = Balon.Olustur(this);
        // Hepsi rastgele bir duruşta başlasın; ekran dışındayken de animasyon sürsün
        if (anim != null) anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        // Sets `klip` to idle so later idle requests do not restart the clip; the following Play
        // then starts it at a random normalized time so characters are out of step.
        Oynat("idle", 0);
        if (anim != null) anim.Play("idle", 0, Random.value);
    }

    /// <summary>
    /// Falls back to the root transform when no head bone was found.
    /// </summary>
    public Transform Kafa => kafa != null ? kafa : transform;

    /// <summary>
    /// Crossfades to the named state over `gecis` seconds unless it was the last clip requested.
    /// </summary>
    public void Oynat(string ad, float gecis = 0.25f)
    {
        if (anim == null || klip == ad) return;
        klip = ad;
        anim.CrossFadeInFixedTime(ad, gecis);
    }

    void Update()
    {
        switch (durum)
        {
            case Durum.Serbest: Serbest(); break;
            case Durum.KoltugaGidiyor: KoltugaGit(); break;
            case Durum.Oturuyor: Otur(); break;
            case Durum.Yatiyor: Yat(); break;
            case Durum.Emote: Emote(); break;
            case Durum.AktiviteyeGidiyor: AktiviteyeGit(); break;
            case Durum.Aktivite: AktiviteYap(); break;
        }
        // When a reaction from Tepki expires, clearing `klip` lets the state's next Oynat replace
        // the reaction clip.
        if (tepkiBitis > 0 && Time.time > tepkiBitis) { tepkiBitis = 0; klip = ""; }
    }

    void Serbest()
    {
        float hiz;
        if (oyuncu)
        {
            Vector2 g = Yardim.Yon();
            bool kos = Yardim.Tut(Key.LeftShift);
            // Hareket, bakılan yöne göre (3. şahıs): ileri = kameranın baktığı yön
            Kamera cam = Kamera.Ana;
            // Projects the camera's forward onto the ground plane; the cross product of up and
            // forward gives the camera's right.
            Vector3 f = cam != null ? Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up).normalized : Vector3.forward;
            Vector3 sag = Vector3.Cross(Vector3.up, f);
            // For example, W alone gives g = (0, 1), so dunya = f and the character walks where
            // the camera looks.
            Vector3 dunya = f * g.y + sag * g.x;
            float hedefHiz = dunya.sqrMagnitude > 0.01f ? (kos ? KOS : YURU) : 0f;
            // Accelerates at 9 and brakes at 12 units per second per second; reaching walking
            // speed from rest takes about 0.16 s.
            mevcutHiz = Mathf.MoveTowards(mevcutHiz, hedefHiz, Time.deltaTime * (hedefHiz > mevcutHiz ? 9 : 12));
            if (dunya.sqrMagnitude > 0.01f) sonYon = dunya.normalized;
            if (ajan.enabled && ajan.isOnNavMesh)
            {
                // Clears any path so the agent does not steer against direct input; Move still
                // keeps the character on the NavMesh.
                if (ajan.hasPath) ajan.ResetPath();
                ajan.Move(sonYon * mevcutHiz * Time.deltaTime);
            }
            if (mevcutHiz > 0.05f) Don(sonYon, 12f);
            hiz = mevcutHiz;
            if (Yardim.Bas(Key.E)) EtkilesimDene();
            // While aiming, NisanAl handles facing and the aim clip, and the rest of the frame is
            // skipped, including emotes and movement animation.
            if (silahli && NisanAl()) return;
            if (Yardim.Bas(Key.G)) EmoteBasla("laugh", 2.5f);
            if (Yardim.Bas(Key.H)) EmoteBasla("dance", 6f);
            if (Yardim.Bas(Key.T)) EmoteBasla("talk", 3f);
            // An emote started this frame keeps its clip instead of HareketAnimasyonu's.
            if (durum == Durum.Emote) return;
        }
        else
        {
            // AI speed comes from the agent's actual velocity, so animation follows real motion,
            // including slowdowns from avoidance.
            hiz = ajan.enabled ? ajan.velocity.magnitude : 0;
            if (ajan.enabled && ajan.hasPath && ajan.remainingDistance > 0.1f)
            {
                Vector3 v = ajan.desiredVelocity; v.y = 0;
                if (v.sqrMagnitude > 0.01f) Don(v.normalized, 8f);
            }
            if (Time.time > kararZaman) KararVer();
        }
        HareketAnimasyonu(hiz);
    }

    /// <summary>
    /// Below 0.12 the character idles (or carries or drinks), up to 2.6 it walks, and above that it
    /// runs; while carrying it never runs. While a reaction is active, only speed is reset and the
    /// reaction clip is left alone. When carrying and standing, speed 0 freezes the carry pose. For
    /// example, walking at 1.45 plays at speed 1, and an AI hurrying at 3.12 uses run at 3.12 / 3.9
    /// = 0.8.
    /// </summary>
    void HareketAnimasyonu(float hiz)
    {
        if (tepkiBitis > Time.time) { anim.speed = 1; }
        else if (hiz < 0.12f) { Oynat(tasiyor ? "carry" : kahveli ? "drink" : "idle", 0.25f); anim.speed = tasiyor ? 0 : 1; }
        else if (hiz < 2.6f || tasiyor) { Oynat(tasiyor ? "carry" : "walk", 0.2f); anim.speed = Mathf.Clamp(hiz / YURU, 0.6f, 1.5f); }
        else { Oynat("run", 0.2f); anim.speed = Mathf.Clamp(hiz / KOS, 0.8f, 1.3f); }
        if (hiz > 0.3f)
        {
            // Walking at 1.45 drains the timer by 1 per second, so there is a step every 0.5 s.
            // Running at 3.9 drains it by 2.1 × 1.4 = 2.94 per second, so there is a step about
            // every 0.17 s.
            adimZaman -= Time.deltaTime * (hiz > 2.6f ? 2.1f : 1f) * Mathf.Clamp(hiz / YURU, 0.7f, 1.4f);
            if (adimZaman <= 0)
            {
                // The integer Range excludes its upper bound, so the clips used are adim1 to
                // adim4.
                adimZaman = 0.5f; Yardim.Cal("adim" + Random.Range(1, 5), transform.position, oyuncu ? 0.38f : 0.24f, adimPerde * Random.Range(0.94f, 1.06f), 9f);
            }
        }
    }

    void Don(Vector3 yon, float hiz)
    {
        // Near-zero directions are ignored because LookRotation needs a usable vector.
        if (yon.sqrMagnitude < 0.001f) return;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(yon), Time.deltaTime * hiz);
    }

    // ------------------------------------------------------------- YZ karar
    public void KararVer()
    {
        // A single roll `s` is tested against rising thresholds. A branch that finds no target
        // falls through to the next one, whose wider threshold also covers `s`. For example, s =
        // 0.65 skips activities and tries a seat. The bed threshold is 0.18 + 0.35 × sleepiness,
        // which is up to 0.53; a failed bed search then continues to the activity check.
        kararZaman = Time.time + Random.Range(6f, 14f);
        Oyun o = Oyun.I;
        if (o == null || !ajan.enabled || !ajan.isOnNavMesh) return;
        float s = Random.value;

        // Uykucu karakter: gece oldukça yatağa yönelir
        if (uykucu && s < 0.18f + 0.35f * (Saat.I != null ? Saat.I.Uykululuk : 0f))
        {
            Koltuk yatak = o.BosKoltuk(true, this);
            if (yatak != null) { KoltugaYonel(yatak); return; }
        }
        // Önce bir aktivite dene
        if (s < 0.6f)
        {
            Aktivite a = o.AktiviteSec(this);
            if (a != null) { AktiviteyeYonel(a); return; }
        }
        if (s < 0.72f)
        {
            Koltuk k = o.BosKoltuk(false, this);
            if (k != null) { KoltugaYonel(k); return; }
        }
        if (s < 0.82f)
        {
            Karakter baska = o.RastgeleKarakter(this);
            if (baska != null)
            {
                // Aims for a point 1.1 units from the other character on this character's side.
                // LateUpdate starts the conversation once the agent stops near the destination.
                Vector3 yon = (transform.position - baska.transform.position).normalized;
                if (NavMesh.SamplePosition(baska.transform.position + yon * 1.1f, out var nh, 1.5f, NavMesh.AllAreas))
                    ajan.SetDestination(nh.position);
                hedefKisi = baska;
                return;
            }
        }
        // When no branch took the roll, the character wanders to a point of interest snapped
        // within 2 units of the mesh.
        if (NavMesh.SamplePosition(o.IlgiNoktasi(), out var hit, 2f, NavMesh.AllAreas))
            ajan.SetDestination(hit.position);
        // There is a 15% chance to hurry at 3.12, which is above 2.6, so HareketAnimasyonu plays
        // run.
        ajan.speed = Random.value < 0.15f ? KOS * 0.8f : YURU;
    }

    // ------------------------------------------------------- sohbet (gövde)
    private Karakter hedefKisi;
    /// <summary>
    /// Eyelid bones, found lazily in BasVeGoz.
    /// </summary>
    private Transform lidL, lidR;
    /// <summary>
    /// `kirpZaman` is the next blink start and `kirpBitis` is when the current blink ends.
    /// </summary>
    private float kirpZaman, kirpBitis;
    /// <summary>
    /// Head-look blend weight from 0 to 1, its world target (Vector3.zero means none), and the next
    /// time the target is searched.
    /// </summary>
    private float bakAgirlik; private Vector3 bakHedef; private float bakSecZaman;
    /// <summary>Şu an konuşanlar (küresel).</summary>
    public static readonly List<Karakter> Konusanlar = new List<Karakter>();
    /// <summary>
    /// Time of the last Konus; -99 keeps anyone from counting as recently talking at startup, since
    /// the window is 3 s.
    /// </summary>
    public float sonKonusma = -99f;

    /// <summary>Ağız ve göz kapakları: konuşurken ağız oynar (prosedürel), ara sıra kırpar.</summary>
    private Transform agiz;
    /// <summary>
    /// `konusmaBitis` is when the mouth stops moving and `agizFaz` is its oscillation phase.
    /// </summary>
    private float konusmaBitis, agizFaz, tusZaman;

    /// <summary>
    /// Runs from LateUpdate, after the animator has posed the bones, so the scale and rotation set
    /// here apply on top of that frame's pose.
    /// </summary>
    void BasVeGoz()
    {
        if (kafa == null) return;
        if (agiz == null) agiz = Yardim.Bul(transform, "mouth");
        if (agiz != null)
        {
            float a = 0f;
            if (Time.time < konusmaBitis)
            {
                agizFaz += Time.deltaTime * 15f;
                // |sin| at 15 rad/s opens and closes the mouth about every 0.21 s, with Perlin
                // noise scaling each opening between 0.6 and 1. At a = 1 the scale is (1.25, 2.6,
                // 2.6); at a = 0 it returns to 1.
                a = Mathf.Abs(Mathf.Sin(agizFaz)) * (0.6f + 0.4f * Mathf.PerlinNoise(agizFaz * 0.3f, 7));
            }
            agiz.localScale = new Vector3(1f + 0.25f * a, 1f + 1.6f * a, 1f + 1.6f * a);
        }
        // The first time through, the lids are looked up and the first blink is scheduled 1 to 4 s
        // ahead.
        if (lidL == null) { lidL = Yardim.Bul(transform, "lid.L"); lidR = Yardim.Bul(transform, "lid.R"); kirpZaman = Time.time + Random.Range(1f, 4f); }
        if (!uyuyor && durum != Durum.Yatiyor && lidL != null)
        {
            // A blink lasts 0.11 s and the next one follows 2.2 to 6 s later; outside that window
            // this code does not touch the lids.
            if (Time.time > kirpZaman) { kirpBitis = Time.time + 0.11f; kirpZaman = Time.time + Random.Range(2.2f, 6f); }
            if (Time.time < kirpBitis) { lidL.localScale = Vector3.one * 20f; lidR.localScale = Vector3.one * 20f; }
        }
        // Uygun durumdaysa kafa yakındaki konuşmaya döner.
        bool bakabilir = (durum == Durum.Serbest || durum == Durum.Emote || durum == Durum.Aktivite
                         || (durum == Durum.Oturuyor && !oynuyor)) && !uyuyor;
        // Twice a second, finds the nearest character within 4.5 units that spoke in the last 3 s,
        // or the player within 2.5.
        if (Time.time > bakSecZaman)
        {
            bakSecZaman = Time.time + 0.5f;
            Karakter hedef = null;
            float en = 4.5f;
            if (Oyun.I != null)
            foreach (var d in Oyun.I.karakterler)
            {
                if (d == null || d == this || !d.gameObject.activeInHierarchy) continue;
                float m = Vector3.Distance(d.transform.position, transform.position);
                // Oyuncu yanındayken (2.5) hemen dönüp konuşmaya katılır.
                bool konusuyor = Time.time - d.sonKonusma < 3f || (d.oyuncu && m < 2.5f);
                if (konusuyor && m < en) { en = m; hedef = d; }
            }
            // With no target, Vector3.zero marks "none" and looking is turned off, so the weight
            // fades out.
            if (hedef != null) bakHedef = hedef.Kafa.position + Vector3.up * 0.1f;
            else bakabilir = false;
            if (hedef == null) bakHedef = Vector3.zero;
        }
        bool izle = bakabilir && bakHedef != Vector3.zero;
        // The weight changes by 2.5 per second, so a full turn blends in or out over 0.4 s.
        bakAgirlik = Mathf.MoveTowards(bakAgirlik, izle ? 1f : 0f, Time.deltaTime * 2.5f);
        if (bakAgirlik <= 0.001f || bakHedef == Vector3.zero) return;
        Vector3 yerel = transform.InverseTransformDirection(bakHedef - kafa.position);
        // Yaw is limited to ±60° and pitch to ±25°; a target 90° to the right turns the head 60°.
        float yatay = Mathf.Clamp(Mathf.Atan2(yerel.x, yerel.z) * Mathf.Rad2Deg, -60f, 60f);
        float dikey = Mathf.Clamp(Mathf.Atan2(yerel.y, new Vector2(yerel.x, yerel.z).magnitude) * Mathf.Rad2Deg, -25f, 25f);
        // Targets more than 110° off the body's forward are behind the character and are not
        // looked at.
        if (Mathf.Abs(Mathf.Atan2(yerel.x, yerel.z) * Mathf.Rad2Deg) > 110f) return; // arkasında
        float g = Mathf.SmoothStep(0, 1, bakAgirlik);
        // Pitch is negated because a positive turn about the right axis tips the head down. Both
        // turns are applied in the body's axes, before the animated head rotation.
        kafa.rotation = Quaternion.AngleAxis(yatay * g, transform.up) * Quaternion.AngleAxis(-dikey * g, transform.right) * kafa.rotation;
    }

    void LateUpdate()
    {
        BasVeGoz();
        // An AI that walked up to `hedefKisi` in KararVer starts the conversation once the path is
        // computed and nearly finished.
        if (!oyuncu && durum == Durum.Serbest && hedefKisi != null && ajan.enabled && !ajan.pathPending && ajan.remainingDistance < 0.2f)
        {
            Vector3 d = hedefKisi.transform.position - transform.position; d.y = 0;
            if (d.sqrMagnitude > 0.01f) transform.rotation = Quaternion.LookRotation(d);
            // EmoteBasla only acts in Serbest, which this branch has already checked.
            EmoteBasla(Random.value < 0.5f ? "talk" : "laugh", Random.Range(2.5f, 5f));
            Konus(Yardim.Sec(sozler), 2.6f);
            // Cleared so the conversation fires once per approach.
            hedefKisi = null;
        }
    }

    public void Konus(string s, float sure = 2.6f)
    {
        sonKonusma = Time.time;
        // The mouth moves for 60% of the bubble time, at most 1.8 s; 2.6 s gives 1.56 s and 4 s
        // gives 1.8 s.
        konusmaBitis = Time.time + Mathf.Min(sure * 0.6f, 1.8f);
        if (balon != null) balon.Goster(s, sure);
        // Plays one of mirilti1 to mirilti3 at this character's own pitch.
        Yardim.Cal("mirilti" + Random.Range(1, 4), Kafa.position, 0.5f, perde * Random.Range(0.96f, 1.04f), 9f);
    }

    /// <summary>
    /// Tries targets in order: a free seat within 1.8 units, then an activity within 1.6, then the
    /// nearest character within 1.8. If none is found, the request is handed to
    /// Oyun.I.EtkilesimDene.
    /// </summary>
    void EtkilesimDene()
    {
        Oyun o = Oyun.I;
        Koltuk k = o.EnYakinKoltuk(transform.position, 1.8f, this);
        if (k != null) { KoltugaYonel(k); return; }
        Aktivite a = o.EnYakinAktivite(transform.position, 1.6f);
        if (a != null) { AktiviteyeYonel(a); return; }
        Karakter yakin = null; float e0 = 1.8f;
        foreach (Karakter d in o.karakterler)
        {
            if (d == null || d == this || !d.gameObject.activeInHierarchy) continue;
            float m = Vector3.Distance(d.transform.position, transform.position);
            if (m < e0) { e0 = m; yakin = d; }
        }
        if (yakin != null) { Sohbet(yakin); return; }
        o.EtkilesimDene(this);
    }

    // ---------------------------------------------------------------- koltuk
    private bool kalkiyor;
    private float kalkZaman;
    /// <summary>
    /// Time before which an AI character does not stand up or leave bed on its own.
    /// </summary>
    public float kalkmaYasagi;

    /// <summary>
    /// Claims the seat at once through `dolu`, so it counts as taken while the character walks
    /// there; a seat that is already taken is refused. The player walks 1.2 times faster.
    /// </summary>
    public void KoltugaYonel(Koltuk k)
    {
        if (k == null || k.dolu != null) return;
        koltuk = k; k.dolu = this;
        durum = Durum.KoltugaGidiyor;
        ajan.speed = oyuncu ? YURU * 1.2f : YURU;
        // Hedefi navmesh üzerine sabitle: yaklaşma noktası navmesh dışında kalabilir.
        if (ajan.enabled && ajan.isOnNavMesh)
        {
            // Snaps the approach point to the mesh within 1.2 units; failing that, it passes the
            // raw point to the agent.
            if (NavMesh.SamplePosition(k.Yaklasma, out var hit, 1.2f, NavMesh.AllAreas))
                ajan.SetDestination(hit.position);
            else
                ajan.SetDestination(k.Yaklasma);
        }
        // Starts the 15 s timeout and the 0.3 s grace before player input can cancel.
        durumZaman = Time.time;
    }

    void KoltugaGit()
    {
        float hiz = ajan.velocity.magnitude;
        Vector3 fark = koltuk.Yaklasma - transform.position; fark.y = 0;
        if (ajan.hasPath) { Vector3 v = ajan.desiredVelocity; v.y = 0; if (v.sqrMagnitude > 0.01f) Don(v.normalized, 10f); }
        HareketAnimasyonu(hiz);
        // Arrival counts when the path is nearly finished or the flat distance to the approach
        // point is under 0.3.
        bool vardi = (!ajan.pathPending && ajan.remainingDistance < 0.35f) || fark.magnitude < 0.3f;
        if (oyuncu)
        {
            // The player cancels by moving, but only after 0.3 s, so the key press that started
            // the walk does not cancel it.
            if (Yardim.Yon().sqrMagnitude > 0.1f && Time.time - durumZaman > 0.3f) { KoltuktanVazgec(); return; }
        }
        // After 15 s the character sits wherever it is; the blend in Otur then slides it onto the
        // seat.
        if (vardi || Time.time - durumZaman > 15f)
        {
            // Vardı ya da yol çok uzun sürdü: otur
            OturmayaBasla();
        }
    }

    void KoltuktanVazgec()
    {
        // Frees the seat only if this character still holds it.
        if (koltuk != null && koltuk.dolu == this) koltuk.dolu = null;
        koltuk = null; durum = Durum.Serbest;
        if (ajan.enabled && ajan.isOnNavMesh) ajan.ResetPath();
    }

    void OturmayaBasla()
    {
        ajan.ResetPath();
        // The agent is disabled so that Otur and Yat can move the transform freely; the pose
        // stored next is where their blend starts.
        ajan.enabled = false;
        koltukBas = transform.position;
        koltukBasRot = transform.rotation;
        anim.speed = 1;
        if (koltuk.yatak)
        {
            durum = Durum.Yatiyor;
            // Only the "sleep" lying clip counts as asleep; other bed clips lie awake.
            uyuyor = koltuk.yatAnim == "sleep";
            Oynat(koltuk.yatAnim, 0.6f);
            Yardim.Cal("koltuk", transform.position, 0.7f, 1f, 12f);
            // The snore loop is created silent and faded in by Yat.
            if (horlama == null) horlama = Yardim.Dongu(gameObject, "horlama", 0f, 9f, true);
            if (uyuyor)
            {
                Oyun.I?.Olay("uyudu", this);
                Yonetmen.I?.UyuyanaBattaniye(this);
                if (oyuncu && kimlik == "elraenn") Gorevler.Tamamla("uyku");
            }
        }
        else
        {
            durum = Durum.Oturuyor;
            Oynat("sit_down", 0.2f);
            Oyun.I?.KoltugaOturdu(this, koltuk);
            Yardim.Cal("koltuk", transform.position, 0.6f, Random.Range(0.9f, 1.1f), 12f);
        }
        durumZaman = Time.time;
        // An AI stays seated 18 to 50 s before it may stand.
        otururZaman = Time.time + Random.Range(18f, 50f);
    }

    /// <summary>
    /// Countdown to the next footstep, used in HareketAnimasyonu.
    /// </summary>
    private float adimZaman;

    void Otur()
    {
        float gecen = Time.time - durumZaman;
        // Position eases in over 0.6 s with smoothstep, and rotation blends linearly over 0.45 s.
        float blend = Mathf.SmoothStep(0, 1, Mathf.Clamp01(gecen / 0.6f));
        transform.position = Vector3.Lerp(koltukBas, koltuk.transform.position, blend);
        transform.rotation = Quaternion.Slerp(koltukBasRot, koltuk.transform.rotation, Mathf.Clamp01(gecen / 0.45f));

        // The first 1.15 s are left to the sit-down clip.
        if (gecen < 1.15f) return;

        if (kalkiyor)
        {
            Kalk();
            return;
        }
        else
        {
            bool ekranVar = koltuk.ekran != null;
            if (!oyuncu)
            { if (ekranVar && !oynuyor && gecen > 1.4f && Random.value < 0.01f) OyunaBasla();
              // Stands only after at least 2 s, after its sitting time and after `kalkmaYasagi`.
              if (gecen > 2f && Time.time > otururZaman && Time.time > kalkmaYasagi) { KalkmayaBasla(); return; } }
            else
            {
                // Player controls: E stands up, F toggles play when there is a screen, and Z
                // toggles dozing when not playing.
                if (Yardim.Bas(Key.E)) { KalkmayaBasla(); return; }

                if (ekranVar && Yardim.Bas(Key.F)) { if (oynuyor) OyunuBirak(); else OyunaBasla(); }
                if (Yardim.Bas(Key.Z) && !oynuyor) { uyuyor = !uyuyor; if (uyuyor) Oyun.I?.Olay("uyukladi", this); }
            }
        }

        if (oynuyor)
        {
            // Ekran olayına yakın zamanda isabetli katıldıysa gol sevincine geç
            if (koltuk.ekran != null && koltuk.ekran.SonOlay > Time.time - 1.6f && koltuk.ekran.SonKazanan == koltuk.oyuncuSirasi)
                Oynat("sit_cheer", 0.2f);
            else
                Oynat("sit_play", 0.3f);
            // The loop is created once per play session and fades up to 0.35 over about 0.35 s;
            // OyunuBirak destroys it.
            if (oyunSesi == null)
                oyunSesi = Yardim.Dongu(gameObject, koltuk.kolGerek ? "kol_tus_dongu" : "klavye_dongu", 0, 6, true);
            oyunSesi.volume = Mathf.MoveTowards(oyunSesi.volume, 0.35f, Time.deltaTime);
        }
        else if (tepkiBitis < Time.time)
        {
            // While no reaction is running, the seated clip depends on state: dozing, telling a
            // story, or the seat's own clip.
            Oynat(uyuyor ? "sit_sleep" : anlatiyor ? "sit_talk" : koltuk.oturAnim, 0.5f);
        }
        if (horlama == null) horlama = Yardim.Dongu(gameObject, "horlama", 0, 9, true);
        // Snoring fades toward 0.5 while asleep and toward 0 otherwise, at 1 per second.
        horlama.volume = Mathf.MoveTowards(horlama.volume, uyuyor ? 0.5f : 0f, Time.deltaTime);
    }

    private AudioSource oyunSesi;

    /// <summary>Koltuğun ekranındaki oyuna katılır.</summary>
    public void OyunaBasla()
    {
        // Needs a seat with a screen.
        if (koltuk == null || koltuk.ekran == null) return;
        oynuyor = true;
        uyuyor = false;
        // When the seat needs a controller, the Kol prefab is loaded from Resources and parented
        // to the right hand.
        if (koltuk.kolGerek && kol == null && sagEl != null)
        {
            GameObject p = Resources.Load<GameObject>("Kol");
            if (p != null)
            {
                kol = Object.Instantiate(p, sagEl);
                kol.transform.localPosition = new Vector3(0, 0.07f, 0.03f);
                kol.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        Yardim.Cal("kol_al", transform.position + Vector3.up, 0.6f, 1f, 12f);
        // Registers with the screen under this seat's player slot.
        koltuk.ekran.Katil(this, koltuk.oyuncuSirasi);
        if (oyuncu) Kamera.Ana?.EkranaOdaklan(koltuk.ekran);
        Oyun.I?.Olay("oyuna_basladi", this);
    }

    public void OyunuBirak()
    {
        oynuyor = false;
        // Destroying the AudioSource component stops the game loop sound.
        if (oyunSesi != null) { Object.Destroy(oyunSesi); oyunSesi = null; }
        if (kol != null) Object.Destroy(kol);
        if (koltuk != null && koltuk.ekran != null) koltuk.ekran.Ayril(this);
        if (oyuncu) Kamera.Ana?.EkrandanCik();
    }

    public void KalkmayaBasla()
    {
        if (oynuyor) OyunuBirak();
        // Leaving a bed counts as waking up.
        if (durum == Durum.Yatiyor) { uyuyor = false; Oyun.I?.Olay("uyandi", this); }
        kalkiyor = true; uyuyor = false;
        durum = Durum.Oturuyor;
        // Stand-up runs in the Oturuyor state with `kalkiyor` set, so Otur passes straight to
        // Kalk. Moving `durumZaman` 1.2 s back keeps the seat blend complete and clears the 1.15 s
        // gate at once.
        durumZaman = Time.time - 1.2f;
        kalkZaman = Time.time;
        Oynat("stand_up", 0.25f);
        // From a bed, the character first fades to sit_idle, and 0.6 s later KalkAnimasyonu plays
        // stand_up. `kalkZaman` moves 0.6 s later to match, so Kalk waits 1.6 s in total.
        if (koltuk != null && koltuk.yatak) { Oynat("sit_idle", 0.6f); kalkZaman = Time.time + 0.6f; Invoke(nameof(KalkAnimasyonu), 0.6f); }
    }

    /// <summary>
    /// Clears the cached clip so stand_up plays even if it was the last one requested.
    /// </summary>
    void KalkAnimasyonu() { klip = ""; Oynat("stand_up", 0.3f); }

    void Kalk()
    {
        // Gives the stand-up clip one second before control returns.
        if (Time.time - kalkZaman < 1.0f) return;
        kalkiyor = false;
        if (koltuk != null && koltuk.dolu == this) koltuk.dolu = null;
        if (koltuk != null) Oyun.I?.KoltuktanKalkti(this, koltuk);
        Vector3 m = transform.position;
        koltuk = null;
        durum = Durum.Serbest;
        ajan.enabled = true;
        // Places the re-enabled agent on the nearest mesh point within 1.5 units of a spot 0.25
        // ahead.
        if (NavMesh.SamplePosition(m + transform.forward * 0.25f, out var hit, 1.5f, NavMesh.AllAreas))
            ajan.Warp(hit.position);
        Oynat("idle", 0.3f);
        // The next AI decision comes 2 to 6 s after standing.
        kararZaman = Time.time + Random.Range(2f, 6f);
        if (horlama != null) horlama.volume = 0;
    }

    // ---------------------------------------------------------------- yat
    void Yat()
    {
        // Yatağa yerleş; uyurken horlama yavaşça artar
        float gecen = Time.time - durumZaman;
        // Position and rotation both ease onto the bed over 0.9 s.
        float blend = Mathf.SmoothStep(0, 1, Mathf.Clamp01(gecen / 0.9f));
        transform.position = Vector3.Lerp(koltukBas, koltuk.transform.position, blend);
        transform.rotation = Quaternion.Slerp(koltukBasRot, koltuk.transform.rotation, blend);
        if (horlama != null)
            horlama.volume = Mathf.MoveTowards(horlama.volume, 0.55f, Time.deltaTime * 0.3f);
        if (oyuncu && gecen > 1.5f)
        {
            // After 1.5 s, the player gets up with E or by moving.
            if (Yardim.Bas(Key.E) || Yardim.Yon().sqrMagnitude > 0.1f) { KalkmayaBasla(); return; }
        }
        // An AI leaves the bed 40 s after its sitting time, unless `kalkmaYasagi` is still ahead.
        if (!oyuncu && Time.time > otururZaman + 40f && Time.time > kalkmaYasagi) KalkmayaBasla();
        // The roll is made each frame, so a sleeping character shows a snore bubble every few
        // seconds.
        if (balon != null && uyuyor && Random.value < 0.004f) balon.Goster("z z Z", 2f, true);
        if (!uyuyor && horlama != null) horlama.volume = 0;
    }

    // --------------------------------------------------------- aktiviteler
    public Aktivite aktivite;
    /// <summary>
    /// Time at which an AI ends its current activity.
    /// </summary>
    private float aktiviteBitis;
    /// <summary>
    /// `tasiyor` forces the carry clip and blocks running, `kahveli` makes idle play drink, and
    /// `anlatiyor` makes seated idle play sit_talk.
    /// </summary>
    public bool tasiyor;
    public bool kahveli;
    public bool anlatiyor;
    private GameObject eldeki;
    /// <summary>
    /// End time of the current Tepki reaction; until then, movement and seated idle clips leave the
    /// reaction playing.
    /// </summary>
    private float tepkiBitis;

    public void AktiviteyeYonel(Aktivite a)
    {
        // Needs a free activity and an agent on the mesh, and only starts from Serbest. The
        // activity is claimed through `kullanan` straight away.
        if (a == null || !a.Bos || !ajan.enabled || !ajan.isOnNavMesh) return;
        if (durum != Durum.Serbest) return;
        aktivite = a; a.kullanan = this;
        durum = Durum.AktiviteyeGidiyor;
        durumZaman = Time.time;
        if (NavMesh.SamplePosition(a.transform.position, out var hit, 1.2f, NavMesh.AllAreas))
            ajan.SetDestination(hit.position);
        else ajan.SetDestination(a.transform.position);
        ajan.speed = YURU;
    }

    void AktiviteyeGit()
    {
        float hiz = ajan.velocity.magnitude;
        if (ajan.hasPath) { Vector3 v = ajan.desiredVelocity; v.y = 0; if (v.sqrMagnitude > 0.01f) Don(v.normalized, 10f); }
        HareketAnimasyonu(hiz);
        Vector3 fark = aktivite.transform.position - transform.position; fark.y = 0;
        if (oyuncu)
        {
            if (Yardim.Yon().sqrMagnitude > 0.1f && Time.time - durumZaman > 0.3f) { AktiviteBitir(); return; }
        }
        // Arrives by path distance or a flat distance under 0.25; after 20 s the activity starts
        // anyway.
        if ((!ajan.pathPending && ajan.remainingDistance < 0.3f) || fark.magnitude < 0.25f || (Time.time - durumZaman > 20f))
        {
            durum = Durum.Aktivite;
            durumZaman = Time.time;
            ajan.ResetPath();
            // Duration is drawn from the activity's own range, which only AIs use to finish.
            aktiviteBitis = Time.time + Random.Range(aktivite.sureMin, aktivite.sureMax);
            anim.speed = 1;
            Oynat(aktivite.anim, 0.3f);
            // EleAl runs ElBirak first, so starting an activity clears carry, coffee and weapon
            // flags.
            if (!string.IsNullOrEmpty(aktivite.elde)) EleAl(aktivite.elde);
            aktivite.Basla(this);
        }
    }

    void AktiviteYap()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, aktivite.transform.rotation, Time.deltaTime * 6f);
        Vector3 p = aktivite.transform.position; p.y = transform.position.y;
        // Closes a fraction 4 × dt of the remaining offset each frame (about 6.7% at 60 fps)
        // through the agent, so the character stays on the mesh.
        Vector3 yumusat = (p - transform.position) * Mathf.Clamp01(Time.deltaTime * 4f);
        if (ajan.enabled && ajan.isOnNavMesh) ajan.Move(yumusat);
        if (tepkiBitis < Time.time) Oynat(aktivite.anim, 0.3f);
        // The player leaves by moving or pressing E after a 0.4 s grace; an AI leaves at
        // `aktiviteBitis`.
        if (oyuncu ? (Yardim.Yon().sqrMagnitude > 0.1f || Yardim.Bas(Key.E)) && Time.time - durumZaman > 0.4f : Time.time > aktiviteBitis)
            AktiviteBitir();
    }

    public void AktiviteBitir()
    {
        // Releases the activity only if this character is still its user.
        if (aktivite != null && aktivite.kullanan == this) aktivite.Bitir();
        aktivite = null;
        // A carried box or coffee stays in hand after the activity ends.
        if (!tasiyor && !kahveli) ElBirak();
        durum = Durum.Serbest;
        if (ajan.enabled && ajan.isOnNavMesh) ajan.ResetPath();
        Oynat("idle", 0.3f);
        kararZaman = Time.time + Random.Range(2f, 6f);
    }

    public void EleAl(string prefab, Vector3? yer = null, Vector3? aci = null)
    {
        // ElBirak clears tasiyor, kahveli and silahli. Callers must therefore set their own flag
        // after EleAl, as KahveAl, KoliAl and SilahAl do.
        ElBirak();
        GameObject p = Resources.Load<GameObject>(prefab);
        if (p == null || sagEl == null) return;
        eldeki = Object.Instantiate(p, sagEl);
        // Offsets are local to the right hand; the default is 0.08 up with no rotation.
        eldeki.transform.localPosition = yer ?? new Vector3(0, 0.08f, 0);
        eldeki.transform.localRotation = Quaternion.Euler(aci ?? Vector3.zero);
    }

    public void ElBirak()
    {
        if (eldeki != null) Object.Destroy(eldeki);
        // Clears every hand flag together, since they all describe the one held object.
        eldeki = null; tasiyor = false; kahveli = false; silahli = false; nisanda = false;
    }

    public void KahveAl()
    {
        EleAl("Kahve", new Vector3(0, 0.07f, 0.04f), new Vector3(-90, 0, 0));
        kahveli = true;
    }

    public void KoliAl()
    {
        if (solEl == null) return;
        EleAl("Koli", new Vector3(-0.20f, 0.12f, 0.05f), new Vector3(0f, 0f, 0f));
        tasiyor = true;
    }

    public void Tepki(string a, float sure)
    {
        // A character asleep in bed ignores reactions.
        if (durum == Durum.Yatiyor && uyuyor) return;
        // Otururken tezahürat (sit_cheer) / endişe (sit_scared) klipleri var
        string klip = durum == Durum.Oturuyor
            ? (a == "scared" ? "sit_scared" : "sit_cheer") : a;
        if (durum == Durum.Serbest || durum == Durum.Oturuyor || durum == Durum.Aktivite)
        {
            // Resets the field so the reaction restarts even if the same clip was already playing.
            this.klip = "";
            Oynat(klip, 0.1f);
            tepkiBitis = Time.time + sure;
        }
    }

    // ------------------------------------------------------------ silah
    public bool silahli, nisanda;
    /// <summary>
    /// Time of the last shot, used to keep at least 0.18 s between shots.
    /// </summary>
    float sonAtis;

    public void SilahAl()
    {
        EleAl("Tufek", new Vector3(0, 0.06f, 0.02f), new Vector3(90, 0, 0));
        silahli = true;
    }

    public void SilahBirak() { ElBirak(); }

    bool NisanAl()
    {
        var mouse = UnityEngine.InputSystem.Mouse.current;
        // Aiming needs the right button held and the cursor locked.
        nisanda = mouse != null && mouse.rightButton.isPressed && Cursor.lockState == CursorLockMode.Locked;
        if (!nisanda) return false;
        Kamera cam = Kamera.Ana;
        Vector3 ileri = Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up).normalized;
        // Faces the camera's flat forward plus 25° of yaw.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(ileri) * Quaternion.Euler(0, 25, 0), Time.deltaTime * 14f);
        anim.speed = 1;
        Oynat("aim", 0.15f);
        if (mouse.leftButton.wasPressedThisFrame && Time.time - sonAtis > 0.18f)
        {
            sonAtis = Time.time;
            Vector3 hedef = cam.transform.position + cam.transform.forward * 60f;
            // A ray of up to 80 units ignores triggers; on a miss the shot aims at a point 60
            // units ahead.
            if (Physics.Raycast(cam.transform.position, cam.transform.forward, out var rh, 80f, int.MaxValue, QueryTriggerInteraction.Ignore))
                hedef = rh.point;
            // The muzzle is 0.45 ahead of the right hand, or at chest height if there is no hand
            // bone.
            Vector3 cikis = sagEl != null ? sagEl.position + transform.forward * 0.45f : transform.position + Vector3.up * 1.4f;
            Hedef.Ates(cikis, hedef - cikis, this);
        }
        return true;
    }

    // --------------------------------------------------------------- sohbet
    public void Sohbet(Karakter k)
    {
        Vector3 bana = k.transform.position - transform.position; bana.y = 0;
        // Turns to face the partner on the ground plane, then speaks first.
        if (bana.sqrMagnitude > 0.01f) transform.rotation = Quaternion.LookRotation(bana);
        Konus(Yardim.Sec(sozler));
        // A free AI partner turns back to face the speaker, delays its next decision by 6 s and
        // stops walking.
        if (k.durum == Durum.Serbest && !k.oyuncu)
        {
            k.transform.rotation = Quaternion.LookRotation(-bana);
            k.kararZaman = Time.time + 6f;
            if (k.ajan.enabled && k.ajan.isOnNavMesh) k.ajan.ResetPath();
        }
        k.Invoke(nameof(Cevapla), 1.4f);
    }

    void Cevapla()
    {
        Konus(Yardim.Sec(sozler));
        // 40% of answers also react and laugh with kahkaha1 or kahkaha2.
        if (Random.value < 0.4f)
        {
            Tepki(durum == Durum.Oturuyor ? "sit_cheer" : "laugh", 1.6f);
            Yardim.Cal("kahkaha" + Random.Range(1, 3), Kafa.position, 0.5f, 1, 12f);
        }
    }

    // ------------------------------------------------------- izleme / emote
    private float emoteBitis;

    public void GitVeBekle(Vector3 hedef)
    {
        // Only acts in Serbest; the 25 s decision delay keeps the AI waiting at the spot.
        if (durum != Durum.Serbest || !ajan.enabled || !ajan.isOnNavMesh) return;
        if (NavMesh.SamplePosition(hedef, out var h, 2f, NavMesh.AllAreas))
            ajan.SetDestination(h.position);
        kararZaman = Time.time + 25f;
    }

    public void EmoteBasla(string a, float sure)
    {
        // Emotes start only from Serbest and replace any path.
        if (durum != Durum.Serbest) return;
        if (ajan.enabled && ajan.isOnNavMesh) ajan.ResetPath();
        durum = Durum.Emote;
        emoteBitis = Time.time + sure;
        anim.speed = 1;
        Oynat(a, 0.25f);
        if (a == "laugh") Yardim.Cal("kahkaha" + Random.Range(1, 3), Kafa.position, 0.55f, Random.Range(0.95f, 1.05f), 11f);
        if (a == "dance")
        {
            Oyun.I?.Olay("dans", this);
            if (oyuncu) Gorevler.Tamamla("dans");
        }
    }

    void Emote()
    {
        // Ends when the time is up, or at once when the player moves.
        if (Time.time > emoteBitis || (oyuncu && Yardim.Yon().sqrMagnitude > 0.1f))
        {
            durum = Durum.Serbest;
            Oynat("idle", 0.3f);
        }
    }

    // ------------------------------------------------------------- kontrol
    public void KontrolAl()
    {
        // Taking control cancels any walk toward a seat or activity, since those states expect AI
        // arrival handling.
        oyuncu = true;
        hedefKisi = null;
        if (ajan.enabled && ajan.isOnNavMesh) ajan.ResetPath();
        if (durum == Durum.KoltugaGidiyor) KoltuktanVazgec();
        if (durum == Durum.AktiviteyeGidiyor || durum == Durum.Aktivite) AktiviteBitir();
        // Resets smoothing so the player starts from rest, facing the current way.
        mevcutHiz = 0;
        sonYon = transform.forward;
        if (oynuyor && koltuk != null && koltuk.ekran != null)
            Kamera.Ana?.EkranaOdaklan(koltuk.ekran);
    }

    public void KontrolBirak()
    {
        oyuncu = false;
        // A released character waits 3 to 8 s before deciding and stays seated 20 to 60 s.
        kararZaman = Time.time + Random.Range(3f, 8f);
        otururZaman = Time.time + Random.Range(20f, 60f);
    }

    // --------------------------------------------------------- sahneye yerleştirme
    public void Isinla(Vector3 p, float yon)
    {
        // The agent is disabled while the transform is set, then re-enabled and warped onto the
        // mesh within 2 units.
        ajan.enabled = false;
        transform.position = p;
        transform.rotation = Quaternion.Euler(0, yon, 0);
        ajan.enabled = true;
        if (NavMesh.SamplePosition(p, out var hit, 2f, NavMesh.AllAreas))
            ajan.Warp(hit.position);
    }

    public void HemenOtur(Koltuk k, bool oyna, bool uyu)
    {
        // Claims the seat and places the character on it with no walk or blend.
        koltuk = k; k.dolu = this;
        ajan.enabled = false;
        transform.position = k.transform.position;
        transform.rotation = k.transform.rotation;
        koltukBas = transform.position;
        koltukBasRot = transform.rotation;
        // Moving `durumZaman` 5 s back makes the seat blend complete and clears the Otur and Yat
        // start gates at once.
        durumZaman = Time.time - 5f;
        otururZaman = Time.time + Random.Range(30f, 90f);
        if (k.yatak)
        {
            durum = Durum.Yatiyor;
            uyuyor = k.yatAnim == "sleep";
            // Clears the cache so the clip plays with no fade even if it matches the last request.
            klip = "";
            Oynat(k.yatAnim, 0);
            if (uyuyor) Yonetmen.I?.UyuyanaBattaniye(this);
        }
        else
        {
            durum = Durum.Oturuyor;
            klip = "";
            Oynat(k.oturAnim, 0);
            uyuyor = uyu;
            // Joins the screen's game only for an ordinary seat that has a screen.
            if (oyna && k.ekran != null) OyunaBasla();
        }
    }
}

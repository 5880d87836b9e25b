/*
 * Runs a two-puck, one-ball football match drawn by the inherited screen camera. Kur lays out the
 * pitch, pucks, ball and texts, then calls Baslat. Every frame, Update reads a direction for each
 * side from Girdi. Girdi returns keyboard input for a human seat on the Ekran and steering toward
 * the ball for any other seat. Update then moves the pucks, resolves contacts, walls, corner jams
 * and goals, and copies the 2D field positions onto the transforms. Gol updates the score and
 * calls Santra to reset positions, and the bekle timer freezes play after each restart.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// TV'deki halı saha mini oyunu — iki pul, bir top. Boş koltuklarda bot
/// oynar; 5 gol atan maçı kazanır.
/// </summary>
public class FutbolOyunu : MiniOyun
{
    /// <summary>
    /// The playing field runs from -8.6 to 8.6 in x and -4.6 to 4.6 in y. A goal counts only where
    /// |y| is below KALE.
    /// </summary>
    const float W = 8.6f;      // saha yarı genişliği
    const float H = 4.6f;      // saha yarı yüksekliği
    const float KALE = 1.5f;   // kale ağzı yarı genişliği

    Transform top;
    TextMesh skorYazi;
    TextMesh durumYazi;
    Vector2 topPoz;
    Vector2 topHiz;
    float sonVurusSesi;
    float koseSuresi;
    float bekle;
    GameObject demoPerde;

    readonly Transform[] pul = new Transform[2];
    readonly TextMesh[] isim = new TextMesh[2];
    readonly Vector2[] poz = new Vector2[2];
    readonly Vector2[] hiz = new Vector2[2];
    readonly int[] skor = new int[2];
    string durumMetin = "";
    readonly Color[] renk = { new Color(0.95f, 0.35f, 0.3f), new Color(0.3f, 0.6f, 1f) };

    public override void Kur(Ekran e, int gw = 768, int gh = 432)
    {
        baslik = "HALI SAHA";
        base.Kur(e, gw, gh);
        kam.backgroundColor = new Color(0.05f, 0.09f, 0.06f);

        // çim şeritleri
        float serit = W * 2f / 12f;
        // The strip width is 17.2/12 ≈ 1.43, so the strip centres run from about -7.88 to 7.88.
        // The extra 0.01 of width makes neighbouring strips overlap slightly.
        for (int i = 0; i < 12; i++)
            Dortgen("cim" + i, new Vector2(-W + (i + 0.5f) * serit, 0), new Vector2(serit + 0.01f, H * 2),
                i % 2 == 0 ? new Color(0.18f, 0.55f, 0.24f) : new Color(0.2f, 0.6f, 0.27f), 1f, null);

        var cizgi = new Color(1, 1, 1, 0.85f);
        Dortgen("orta", Vector2.zero, new Vector2(0.06f, H * 2), cizgi, 0.9f, null);
        Dortgen("ust", new Vector2(0, H), new Vector2(W * 2, 0.08f), cizgi, 0.9f, null);
        Dortgen("alt", new Vector2(0, -H), new Vector2(W * 2, 0.08f), cizgi, 0.9f, null);
        foreach (int f in new[] { -1, 1 })
        {
            Dortgen("yan" + f, new Vector2(f * W, 0), new Vector2(0.08f, H * 2), cizgi, 0.9f, null);
            Dortgen("kale" + f, new Vector2(f * (W + 0.25f), 0), new Vector2(0.5f, KALE * 2), new Color(1, 1, 1, 0.9f), 0.85f, null);
            Dortgen("ceza" + f, new Vector2(f * (W - 1.2f), 0), new Vector2(0.05f, 3.6f), cizgi, 0.9f, null);
        }
        Dortgen("ortaDaire", Vector2.zero, new Vector2(2.2f, 2.2f), new Color(1, 1, 1, 0.25f), 0.8f, Daire);

        for (int i = 0; i < 2; i++)
        {
            var p = Dortgen("pul" + i, Vector2.zero, Vector2.one, renk[i], 0.2f, Daire);
            Dortgen("pulKenar" + i, Vector2.zero, new Vector2(1.12f, 1.12f), new Color(0, 0, 0, 0.5f), 0.25f, Daire)
                .transform.SetParent(p.transform, true);
            pul[i] = p.transform;
            isim[i] = Yazi("isim" + i, Vector2.zero, "", 1.5f, Color.white, TextAnchor.MiddleCenter, -0.3f);
        }

        top = Dortgen("top", Vector2.zero, new Vector2(0.55f, 0.55f), Color.white, 0.1f, Daire).transform;
        Dortgen("ust_bant", new Vector2(0, 5.05f), new Vector2(20, 0.75f), new Color(0, 0, 0, 0.55f), 0.05f, null);
        skorYazi = Yazi("skor", new Vector2(0, 5.05f), "0 - 0", 2f, Color.white, TextAnchor.MiddleCenter, -0.5f);
        durumYazi = Yazi("durum", Vector2.zero, "", 3.4f, new Color(1, 0.92f, 0.3f), TextAnchor.MiddleCenter, -0.6f);

        // kimse oturmuyorken görünen demo bandı
        demoPerde = Dortgen("demo", new Vector2(0, -4.75f), new Vector2(20, 0.6f), new Color(0, 0, 0, 0.5f), 0.04f, null);
        Yazi("demoYazi", new Vector2(0, -4.75f), "DEMO  ·  koltuğa otur, F ile kolu al", 1.3f,
                new Color(1, 1, 1, 0.8f), TextAnchor.MiddleCenter, -0.5f)
            .transform.SetParent(demoPerde.transform, true);

        // This resets both scores and starts the first kickoff pause.
        Baslat();
    }

    void Baslat()
    {
        skor[0] = skor[1] = 0;
        Santra();
    }

    /// <summary>
    /// This restarts play from the centre. Each side gets a mirrored puck position, and the ball
    /// sits at the centre with a random y in ±0.4. bekle keeps Update from simulating for 1.2
    /// seconds.
    /// </summary>
    void Santra()
    {
        poz[0] = new Vector2(-3, 0);
        poz[1] = new Vector2(3, 0);
        hiz[0] = hiz[1] = Vector2.zero;
        topPoz = new Vector2(0, Random.Range(-0.4f, 0.4f));
        topHiz = Vector2.zero;
        bekle = 1.2f;
    }

    /// <summary>
    /// The result has a length of at most 1 for a human. For a bot it is at most guc.
    /// </summary>
    Vector2 Girdi(int i)
    {
        if (ekran != null && ekran.Insan(i)) return Yardim.Yon();

        // bot: topun arkasına geçip rakip kaleye iter; top kendi kalesine yakınsa araya girer
        var rakipKale = new Vector2(i == 0 ? W + 1 : -(W + 1), 0);
        var kendiKale = new Vector2(i == 0 ? -W : W, 0);
        Vector2 yon = (rakipKale - topPoz).normalized;
        Vector2 arka = topPoz - yon * 0.75f;
        Vector2 hedef = arka;
        // When the ball is within 3.2 of its own goal, the bot aims 35% of the way from the ball
        // toward that goal, which puts it between the two.
        if (Vector2.Distance(topPoz, kendiKale) < 3.2f) hedef = Vector2.Lerp(topPoz, kendiKale, 0.35f);
        Vector2 git = hedef - poz[i];
        // Once the bot is within 0.35 of the spot behind the ball, it pushes straight toward goal.
        if ((poz[i] - arka).magnitude < 0.35f) git = yon;
        // This branch only runs for a seat that is not human. An occupied but non-human seat gets
        // 0.92 strength, and an empty seat gets 0.8.
        float guc = ekran != null && ekran.oyuncular[i] != null ? 0.92f : 0.8f;
        git += new Vector2(Mathf.PerlinNoise(Time.time * 0.7f, i * 9) - 0.5f,
                           Mathf.PerlinNoise(i * 5, Time.time * 0.7f) - 0.5f) * 0.9f;
        // Doubling and clamping saturates any offset of 0.5 or more. For example, an offset of 0.3
        // at strength 0.8 gives 0.48.
        return Vector2.ClampMagnitude(git * 2f, 1f) * guc;
    }

    void Update()
    {
        if (ekran == null) return;
        // The step is capped at 50 ms, so a long frame cannot move a puck or the ball more than 50
        // ms worth.
        float dt = Mathf.Min(Time.deltaTime, 0.05f);
        // The demo strip shows only while both seats are empty.
        demoPerde.SetActive(!ekran.Dolu(0) && !ekran.Dolu(1));

        for (int i = 0; i < 2; i++)
        {
            var k = ekran.oyuncular[i];
            isim[i].text = k != null ? k.ad.Substring(0, 1) : "";
        }
        string sol = ekran.oyuncular[0] != null ? ekran.oyuncular[0].ad.ToUpperInvariant() : "CPU";
        string sag = ekran.oyuncular[1] != null ? ekran.oyuncular[1].ad.ToUpperInvariant() : "CPU";
        skorYazi.text = $"{sol}   {skor[0]} - {skor[1]}   {sag}";

        // During a pause, the last status text stays up and is cleared when the timer runs out.
        if (bekle > 0)
        {
            bekle -= dt;
            durumYazi.text = durumMetin;
            if (bekle <= 0) durumMetin = "";
        }
        else
        {
            durumYazi.text = "";
            for (int i = 0; i < 2; i++)
            {
                Vector2 g = Girdi(i);
                // Only a human can shoot, with Space pressed this frame.
                bool sut = ekran.Insan(i) && Keyboard.current != null && Keyboard.current.spaceKey.wasPressedThisFrame;
                // The velocity eases toward the input times 4.2. At dt = 0.05, it closes 35% of
                // the gap each frame.
                hiz[i] = Vector2.Lerp(hiz[i], g * 4.2f, dt * 7f);
                poz[i] += hiz[i] * dt;
                // These limits keep the puck, of radius 0.5, inside the side lines at 8.6 and 4.6.
                poz[i].x = Mathf.Clamp(poz[i].x, -8.1f, 8.1f);
                poz[i].y = Mathf.Clamp(poz[i].y, -4.1f, 4.1f);

                Vector2 fark = topPoz - poz[i];
                // The contact distance is 0.775, the puck radius of 0.5 plus the ball radius of
                // 0.275.
                const float temas = 0.775f; // pul + top yarıçapı
                if (fark.magnitude < temas)
                {
                    // If the centres coincide, the ball is pushed to the right. Near a wall, an
                    // outward component is flipped to 0.3 of itself pointing inward.
                    Vector2 n = fark.magnitude > 0.001f ? fark.normalized : Vector2.right;
                    // top kenara sıkışmışsa duvara doğru itme, geri sektir
                    if (Mathf.Abs(topPoz.x) > 8.25f && Mathf.Sign(n.x) == Mathf.Sign(topPoz.x)) n.x = -n.x * 0.3f;
                    if (Mathf.Abs(topPoz.y) > 4.25f && Mathf.Sign(n.y) == Mathf.Sign(topPoz.y)) n.y = -n.y * 0.3f;
                    // If the flips leave almost no direction, the ball is sent toward the centre
                    // of the field.
                    n = n.sqrMagnitude > 0.0001f ? n.normalized : -topPoz.normalized;
                    // The ball is placed exactly at touching distance so it does not stay
                    // overlapped next frame.
                    topPoz = poz[i] + n * temas;
                    // Kick strength is at least 2.5 and grows with the puck's closing speed. A
                    // closing speed of 4 gives 4 × 1.6 + 2 = 8.4.
                    float guc = Mathf.Max(2.5f, Vector2.Dot(hiz[i], n) * 1.6f + 2f);
                    if (sut) guc = 11f;
                    else if (!ekran.Insan(i) && Random.value < 0.02f) guc = 9f;
                    topHiz = n * guc + hiz[i] * 0.3f;
                    // The hit sound plays only for strong hits, and at most once every 0.25
                    // seconds.
                    if (guc > 6f && Time.time - sonVurusSesi > 0.25f)
                    {
                        sonVurusSesi = Time.time;
                        Yardim.Cal("top_vurus", ekran.transform.position, 0.3f, Random.Range(0.95f, 1.1f), 8f);
                    }
                }
            }

            // pullar iç içe girmesin
            Vector2 ara = poz[1] - poz[0];
            // Two pucks closer than 1 unit are each pushed back half the overlap. At a distance of
            // 0.6, each moves 0.2. Exactly coincident pucks are left as they are.
            if (ara.magnitude < 1f && ara.magnitude > 0.001f)
            {
                Vector2 it = ara.normalized * (1f - ara.magnitude) * 0.5f;
                poz[0] -= it;
                poz[1] += it;
            }

            // köşeye sıkışan top bir saniye sonra içeri atılır
            bool kosede = Mathf.Abs(topPoz.x) > W - 1.1f && Mathf.Abs(topPoz.y) > H - 1.1f;
            // The corner zone is |x| > 7.5 and |y| > 3.5. Leaving the zone resets the timer.
            koseSuresi = kosede ? koseSuresi + dt : 0;
            if (koseSuresi > 1f)
            {
                koseSuresi = 0;
                // The ball is placed at (±7.2, ±3.2) in the same corner and sent toward the centre
                // at speed 5. Pucks within 1.8 are moved 1.3 to opposite sides of its path, so
                // they cannot trap it again.
                topPoz = new Vector2(Mathf.Sign(topPoz.x) * (W - 1.4f), Mathf.Sign(topPoz.y) * (H - 1.4f));
                topHiz = -topPoz.normalized * 5f;
                var yan = new Vector2(-topPoz.normalized.y, topPoz.normalized.x);
                for (int i = 0; i < 2; i++)
                {
                    if ((poz[i] - topPoz).magnitude < 1.8f)
                    {
                        poz[i] = topPoz + yan * (i == 0 ? 1.3f : -1.3f);
                        hiz[i] = Vector2.zero;
                    }
                }
            }

            topPoz += topHiz * dt;
            // The speed shrinks to 55% each second, whatever the frame rate.
            topHiz *= Mathf.Pow(0.55f, dt);

            // üst/alt bant
            if (Mathf.Abs(topPoz.y) > H - 0.275f)
            {
                // The ball is kept one radius inside the line and bounces back with 80% of its
                // speed.
                topPoz.y = Mathf.Sign(topPoz.y) * (H - 0.275f);
                topHiz.y = -Mathf.Sign(topPoz.y) * Mathf.Abs(topHiz.y) * 0.8f;
            }
            // yan bant ya da gol
            if (Mathf.Abs(topPoz.x) > W - 0.275f)
            {
                // A ball crossing at the right end scores for side 0 and at the left for side 1.
                // Its position is not clamped here because Gol restarts play.
                if (Mathf.Abs(topPoz.y) < KALE)
                    Gol(topPoz.x > 0 ? 0 : 1);
                else
                {
                    topPoz.x = Mathf.Sign(topPoz.x) * (W - 0.275f);
                    topHiz.x = -Mathf.Sign(topPoz.x) * Mathf.Abs(topHiz.x) * 0.8f;
                }
            }
        }

        for (int i = 0; i < 2; i++)
        {
            pul[i].localPosition = new Vector3(poz[i].x, poz[i].y, 0.2f);
            isim[i].transform.localPosition = new Vector3(poz[i].x, poz[i].y, -0.3f);
        }
        top.localPosition = new Vector3(topPoz.x, topPoz.y, 0.1f);
        // The rotation follows x at 60 degrees per unit, so the ball appears to roll as it moves
        // sideways.
        top.localRotation = Quaternion.Euler(0, 0, topPoz.x * 60f);
    }

    /// <summary>
    /// sonOlayZamani and sonKazanan are read through Ekran.SonOlay and Ekran.SonKazanan.
    /// </summary>
    void Gol(int atan)
    {
        skor[atan]++;
        sonOlayZamani = Time.time;
        sonKazanan = atan;
        bool bitti = skor[atan] >= 5;
        // k is null when a bot scores on an empty seat, which gives the "CPU" name.
        Karakter k = ekran.oyuncular[atan];
        string ad = k != null ? k.ad.ToUpperInvariant() : "CPU";
        durumMetin = bitti ? ad + " KAZANDI!" : "GOOOL!";

        Yardim.Cal("gol", ekran.transform.position + ekran.transform.forward * -2.5f, 0.6f, 1f, 16f);
        if (Random.value < 0.5f)
            Yardim.Cal("ahh", ekran.transform.position + ekran.transform.forward * -2.8f, 0.3f, 1f, 12f);

        // Goals in a bot-only demo match are not reported as events.
        if (ekran.Dolu(0) || ekran.Dolu(1))
            Oyun.I?.Olay(bitti ? "mac_bitti" : "gol", k, ekran.oyuncular[1 - atan]);
        if (bitti && ekran.Insan(atan)) Gorevler.Tamamla("mac");

        // After a win, the scores reset to 0-0 and the winner's text stays up for 3 seconds. An
        // ordinary goal pauses play for 1.8 seconds.
        if (bitti)
        {
            Santra();
            bekle = 3f;
            skor[0] = skor[1] = 0;
            return;
        }
        Santra();
        bekle = 1.8f;
    }
}

/*
 * Runs a maze-chase minigame on a 17×9 grid. YeniLabirent carves a maze by randomized depth-first
 * search, opens a few extra walls and draws them. Update then moves the player one cell at a time,
 * from input or a BFS route to the exit, while a dark entity follows BFS steps toward the player.
 * Wall state lives in the sag and ust arrays, which Gecilir reads for both movement and
 * pathfinding. Kur must run before Update because it creates every object and the first maze. A
 * catch resets kat to 1 and reaching the exit raises it; both pause with bekle and rebuild through
 * Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ARKA ODALAR — gerçek labirent + ürkütücü varlık.
///   • Tek parça üzerinde yazılmış bir labirent (DFS + döngü).
///   • Varlık her katta daha çevik — yakalanırsan birinci kata dönersin.
///   • Fenerin yalnızca küçük bir alanı aydınlatıyor.
/// </summary>
public class YarisOyunu : MiniOyun
{
    // Izgara 17×9, hücre 1.05 dünya
    const int GW = 17, GH = 9;
    const float C = 1.05f;
    /// <summary>
    /// ust[x,y] true means a wall between (x,y) and (x,y+1). Each wall is stored only on its
    /// lower-index cell.
    /// </summary>
    bool[,] sag, ust;       // duvar: (i,j)-(i+1,j)
    Transform oyuncu, varlik, cikis, fener;
    Vector2Int oHuc, vHuc, cHuc;
    Vector2 oPoz, vPoz;
    /// <summary>
    /// vAdim counts down until the entity may choose its next cell. While bekle is positive, Update
    /// only draws. sure is the time spent on the current floor.
    /// </summary>
    float vAdim, bekle, sure;
    int kat = 1;
    TextMesh ust_yazi, orta;
    readonly List<GameObject> duvarlar = new List<GameObject>();
    Vector2Int hedefHuc;
    /// <summary>
    /// True while oPoz slides toward hedefHuc; input is read only when it is false.
    /// </summary>
    bool hareket;
    static Texture2D fenerDoku;

    public override void Kur(Ekran e, int gw = 768, int gh = 432)
    {
        baslik = "ARKA ODALAR";
        base.Kur(e, gw, gh);
        kam.backgroundColor = new Color(0.12f, 0.10f, 0.05f);
        kam.orthographicSize = 5.2f;
        Dortgen("zemin", Vector2.zero, new Vector2(GW*C + 1f, GH*C + 1f),
            new Color(0.55f,0.48f,0.30f), 2f);
        oyuncu = Dortgen("oyuncu", Vector2.zero, new Vector2(0.55f,0.55f),
            new Color(0.35f,1f,0.4f), 0.3f, Daire).transform;
        varlik = Dortgen("varlik", Vector2.zero, new Vector2(0.85f,0.85f),
            new Color(0.05f,0.03f,0.03f,0.95f), 0.25f, Daire).transform;
        // varlığın gözleri
        var g1 = Dortgen("goz1", new Vector2(-0.12f,0.08f), Vector2.one*0.10f,
            Color.white, -0.01f, Daire);
        g1.transform.SetParent(varlik, true);
        var g2 = Dortgen("goz2", new Vector2(0.12f,0.08f), Vector2.one*0.10f,
            Color.white, -0.01f, Daire);
        g2.transform.SetParent(varlik, true);
        cikis = Dortgen("cikis", Vector2.zero, new Vector2(0.8f,0.8f),
            new Color(0.3f,1f,0.5f), 0.4f).transform;
        // fener ışığı
        fener = Dortgen("fener", Vector2.zero, new Vector2(40f,40f),
            Color.black, -0.2f, FenerDoku()).transform;
        Dortgen("ust_bant", new Vector2(0,5), new Vector2(20,0.8f),
            new Color(0,0,0,0.7f), -0.3f);
        ust_yazi = Yazi("ust", new Vector2(0,5), "", 1.6f,
            new Color(1f,0.93f,0.55f), TextAnchor.MiddleCenter, -0.4f);
        orta = Yazi("orta", Vector2.zero, "", 3.4f, new Color(1f,0.95f,0.6f),
            TextAnchor.MiddleCenter, -0.5f);
        YeniLabirent();
    }

    static Texture2D FenerDoku()
    {
        if (fenerDoku != null) return fenerDoku;
        int n = 256;
        fenerDoku = new Texture2D(n, n, TextureFormat.RGBA32, false);
        for (int y=0;y<n;y++) for (int x=0;x<n;x++)
        {
            // Scales pixel distance so the texture's half-width maps to 20, half the quad's
            // 40-unit size, which puts d in world units.
            float d = Vector2.Distance(new Vector2(x,y), new Vector2(n/2f,n/2f)) / (n/2f) * 20f;
            // Alpha is 0 within 1.6 units and rises smoothly to 0.97 at 3.4; for d = 2.5,
            // InverseLerp gives 0.5 and alpha is about 0.485.
            float a = Mathf.SmoothStep(0f, 0.97f, Mathf.InverseLerp(1.6f, 3.4f, d));
            fenerDoku.SetPixel(x, y, new Color(0,0,0,a));
        }
        fenerDoku.Apply();
        fenerDoku.wrapMode = TextureWrapMode.Clamp;
        return fenerDoku;
    }

    /// <summary>
    /// Centres the grid on column 8 and row 4: cell (0,0) maps to (-8.4, -4.45) and cell (16,8)
    /// maps to (8.4, 3.95).
    /// </summary>
    Vector2 Dunya(Vector2Int h) => new Vector2((h.x-8)*C, (h.y-4)*C - 0.25f);

    // DFS kazıcı ile bir labirent üret
    void YeniLabirent()
    {
        // Lamps are also kept in duvarlar, so they are removed together with the walls.
        foreach (var dv in duvarlar) Destroy(dv);
        duvarlar.Clear();
        sag = new bool[GW, GH]; ust = new bool[GW, GH];
        for (int x=0;x<GW;x++) for (int y=0;y<GH;y++){ sag[x,y]=true; ust[x,y]=true; }
        var ziyaret = new bool[GW, GH];
        var yigin = new Stack<Vector2Int>();
        var bas = new Vector2Int(0, Random.Range(0, GH));
        yigin.Push(bas); ziyaret[bas.x, bas.y] = true;
        var d = new[]{Vector2Int.right, Vector2Int.left, Vector2Int.up, Vector2Int.down};
        // Iterative backtracker: it peeks at the top cell, carves to a random unvisited neighbour,
        // and pops when none is left. Every cell gets visited, so every cell is reachable.
        while (yigin.Count > 0)
        {
            var h = yigin.Peek();
            var adaylar = new List<Vector2Int>();
            foreach (var dd in d)
            {
                var n = h + dd;
                if (n.x<0||n.y<0||n.x>=GW||n.y>=GH||ziyaret[n.x,n.y]) continue;
                adaylar.Add(n);
            }
            if (adaylar.Count==0) { yigin.Pop(); continue; }
            // The removed wall belongs to whichever of the two cells has the lower index, matching
            // the storage rule of sag and ust.
            var se = adaylar[Random.Range(0, adaylar.Count)];
            // duvarı sök
            if (se.x>h.x) sag[h.x,h.y]=false;
            else if (se.x<h.x) sag[se.x,se.y]=false;
            else if (se.y>h.y) ust[h.x,h.y]=false;
            else ust[se.x,se.y]=false;
            ziyaret[se.x,se.y]=true;
            yigin.Push(se);
        }
        // birkaç kısa döngü — tek yol değil sağlıklı bir labirent
        for (int i=0;i<14;i++)
        {
            // Range excludes its upper bound, so x is 0..15 and y is 0..7, and the outer right and
            // top walls stay closed. A pick may hit a wall that is already open.
            int x = Random.Range(0, GW-1), y = Random.Range(0, GH-1);
            if (Random.value<0.5f) sag[x,y]=false; else ust[x,y]=false;
        }
        var renk = new Color(0.86f,0.78f,0.36f);
        for (int x=0;x<GW;x++) for (int y=0;y<GH;y++)
        {
            Vector2 o = Dunya(new Vector2Int(x,y));
            // Each cell draws its own right and top wall. Left and bottom border walls are added
            // only for column 0 and row 0, since no cell owns them.
            if (sag[x,y])
                duvarlar.Add(Dortgen("d", o + new Vector2(C/2,0), new Vector2(0.14f, C+0.14f), renk, 1f));
            if (ust[x,y])
                duvarlar.Add(Dortgen("d", o + new Vector2(0,C/2), new Vector2(C+0.14f, 0.14f), renk, 1f));
            if (x==0)  duvarlar.Add(Dortgen("d", o + new Vector2(-C/2,0), new Vector2(0.14f,C+0.14f), renk, 1f));
            if (y==0)  duvarlar.Add(Dortgen("d", o + new Vector2(0,-C/2), new Vector2(C+0.14f,0.14f), renk, 1f));
        }
        // Zeminde küçük ışıklar
        for (int i=0;i<10;i++)
            duvarlar.Add(Dortgen("lamba", Dunya(new Vector2Int(Random.Range(0,GW), Random.Range(0,GH))),
                new Vector2(0.5f,0.12f), new Color(1,1,0.85f), 1.5f));
        // The player starts in the left column, the exit sits in the right column and the entity
        // starts in column 8, each in a random row.
        oHuc = new Vector2Int(0, Random.Range(0, GH));
        cHuc = new Vector2Int(GW-1, Random.Range(0, GH));
        vHuc = new Vector2Int(GW/2, Random.Range(0, GH));
        oPoz = Dunya(oHuc); vPoz = Dunya(vHuc);
        // Cancels any move in progress from the previous floor.
        hedefHuc = oHuc; hareket = false;
        cikis.localPosition = new Vector3(Dunya(cHuc).x, Dunya(cHuc).y, 0.4f);
        sure = 0; bekle = 1.5f;
        orta.text = $"KAT {kat}";
    }

    // Bir hücreden diğerine geçiş mümkün mü?
    bool Gecilir(Vector2Int a, Vector2Int d)
    {
        var b = a + d;
        if (b.x<0||b.y<0||b.x>=GW||b.y>=GH) return false;
        // A step right or up checks this cell's own wall; a step left or down checks the
        // neighbour's, because that cell stores the shared wall.
        if (d.x==1)  return !sag[a.x,a.y];
        if (d.x==-1) return !sag[b.x,b.y];
        if (d.y==1)  return !ust[a.x,a.y];
        return !ust[b.x,b.y];
    }

    // BFS — varlığı oyuncuya götürmek
    Vector2Int SonrakiAdim(Vector2Int bas, Vector2Int hedef)
    {
        // Maps each reached cell to its predecessor. bas maps to itself so the walk back can stop
        // there.
        var geldi = new Dictionary<Vector2Int, Vector2Int>();
        var k = new Queue<Vector2Int>(); k.Enqueue(bas); geldi[bas] = bas;
        var d = new[]{Vector2Int.right, Vector2Int.left, Vector2Int.up, Vector2Int.down};
        while (k.Count>0)
        {
            var h = k.Dequeue();
            if (h==hedef) break;
            foreach (var dd in d)
            {
                if (!Gecilir(h, dd)) continue;
                var n = h+dd;
                if (!geldi.ContainsKey(n)) { geldi[n]=h; k.Enqueue(n); }
            }
        }
        // If the target cannot be reached, the mover stays where it is.
        if (!geldi.ContainsKey(hedef)) return bas;
        // Walks back to the cell whose predecessor is bas. For bas→A→B→hedef it returns A; when
        // hedef equals bas it returns bas.
        var c = hedef;
        while (geldi[c]!=bas && geldi[c]!=c) c = geldi[c];
        return c;
    }

    void Update()
    {
        if (ekran == null) return;
        // Caps dt so a slow frame moves the player at most 0.21 units.
        float dt = Mathf.Min(Time.deltaTime, 0.05f);
        var oy = ekran.oyuncular[0];
        string ad = oy != null ? oy.ad.ToUpperInvariant() : "DEMO";
        ust_yazi.text = $"ARKA ODALAR  ·  KAT {kat}  ·  {ad}  ·  {sure:0.0} sn";

        // While paused, the timer, movement and the catch check are all skipped.
        if (bekle > 0f)
        {
            bekle -= dt;
            if (bekle <= 0f) orta.text = "";
            Ciz(); return;
        }
        sure += dt;

        // --- Oyuncu: önce tam bir hücreye git ---
        if (!hareket)
        {
            Vector2Int yon = Vector2Int.zero;
            if (ekran.Insan(0))
            {
                var v = Yardim.Yon();
                // The larger axis wins, a vertical input must exceed 0.1, and input shorter than
                // 0.1 is ignored; for example, (0.3, 0.5) means up.
                if (Mathf.Abs(v.x) > Mathf.Abs(v.y))      yon = new Vector2Int((int)Mathf.Sign(v.x), 0);
                else if (Mathf.Abs(v.y) > 0.1f)           yon = new Vector2Int(0, (int)Mathf.Sign(v.y));
                if (v.sqrMagnitude < 0.01f) yon = Vector2Int.zero;
            }
            else
            {
                // BFS ile çıkışa yol tut — ama AI bile bazen yanılır (%2)
                var adim = SonrakiAdim(oHuc, cHuc);
                // An unreachable exit makes SonrakiAdim return oHuc, which gives a zero direction.
                yon = adim - oHuc;
                if (Random.value < 0.02f) yon = Vector2Int.zero;
            }
            // A blocked direction leaves the player standing in place.
            if (yon != Vector2Int.zero && Gecilir(oHuc, yon))
            {
                hedefHuc = oHuc + yon;
                hareket = true;
            }
        }
        if (hareket)
        {
            var h = Dunya(hedefHuc);
            // At 4.2 units per second, one 1.05-unit cell takes 0.25 s.
            oPoz = Vector2.MoveTowards(oPoz, h, dt * 4.2f);
            if ((oPoz - h).sqrMagnitude < 0.0001f)
            {
                oHuc = hedefHuc; hareket = false;
                // A footstep sound plays on about a quarter of arrivals.
                if (Random.value < 0.25f)
                    Yardim.Cal("adim" + Random.Range(1, 5), ekran.transform.position, 0.12f, 1.6f, 4f);
            }
        }

        // --- Varlık: BFS ile oyuncuya yaklaşır ---
        vAdim -= dt;
        var hV = Dunya(vHuc);
        // Entity speed is 2 + 0.25·kat: 2.25 on floor 1 and 3.0 on floor 4.
        vPoz = Vector2.MoveTowards(vPoz, hV, dt * (2f + kat*0.25f));
        if (vAdim <= 0f)
        {
            // A new cell is chosen only after the entity has reached its current one. In 85% of
            // tries it steps toward the player's current cell; otherwise it waits and retries 0.05
            // s later.
            if ((vPoz - hV).sqrMagnitude < 0.001f)
            {
                vAdim = 0.05f;
                vHuc = Random.value < 0.85f ? SonrakiAdim(vHuc, oHuc) : vHuc;
            }
        }

        // --- Yakalanma ---
        if ((vPoz - oPoz).magnitude < 0.55f)
        {
            // The catch test uses the distance between drawn positions, so it can fire while
            // either one is between cells.
            orta.text = "YAKALANDIN!";
            bekle = 2.2f; sonOlayZamani = Time.time; sonKazanan = 1;
            Yardim.Cal("korku", ekran.transform.position, 0.35f, 1.4f, 6f);
            if (ekran.oyuncular[0] != null) Oyun.I?.Olay("yakalandi", ekran.oyuncular[0]);
            // kat is reset before the rebuild, so the new maze shows floor 1.
            kat = 1;
            Invoke(nameof(YeniLabirent), 2.2f);
            // This 2.4 s pause outlasts the 2.2 s Invoke, so nothing moves before the new maze
            // exists; YeniLabirent then sets its own 1.5 s pause.
            bekle = 2.4f;
        }
        else if (oHuc == cHuc)
        {
            // oHuc changes only on arrival, so escape counts once the player fully reaches the
            // exit cell.
            orta.text = "KAÇTIN!";
            sonOlayZamani = Time.time; sonKazanan = 0;
            Yardim.Cal("parilti", ekran.transform.position, 0.4f, 1f, 6f);
            if (ekran.oyuncular[0] != null) Oyun.I?.Olay("kactin", ekran.oyuncular[0]);
            if (ekran.Insan(0)) Gorevler.Tamamla("kactin");
            // A higher kat makes the entity faster on the next floor.
            kat++;
            Invoke(nameof(YeniLabirent), 1.8f);
            // The 2 s pause covers the 1.8 s delay before the rebuild.
            bekle = 2f;
        }
        Ciz();
    }

    void Ciz()
    {
        oyuncu.localPosition = new Vector3(oPoz.x, oPoz.y, 0.3f);
        varlik.localPosition = new Vector3(vPoz.x, vPoz.y, 0.25f);
        fener.localPosition  = new Vector3(oPoz.x, oPoz.y, -0.2f);
        // The exit's scale pulses between 0.72 and 0.88.
        cikis.localScale = Vector3.one * (0.8f + Mathf.Sin(Time.time*5f)*0.08f);
    }
}

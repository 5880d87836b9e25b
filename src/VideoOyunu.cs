/*
 * Fakes a video player on a mini game screen. Kur lays out a frame quad, a progress bar, a title,
 * a channel row and a time label. Once acik is set, Update shows the loaded frames one after
 * another, each for 4.5 seconds with a slow zoom. It also moves the bar and label from a starting
 * offset of 192 seconds.
 */
using UnityEngine;

public class VideoOyunu : MiniOyun
{
    public bool acik;
    private Texture2D[] kareler;
    private GameObject ekranKare;
    private Material kareMal;
    private Transform ilerleme;
    private TextMesh sureYazi;
    private float t;
    private const float SURE = 845f;  // 14:05

    public override void Kur(Ekran e, int gw = 768, int gh = 432)
    {
        baslik = "MAYMUN AKLI";
        // base.Kur runs while e.yuzey is null, and the original value is restored right after.
        var y = e.yuzey;
        e.yuzey = null;
        base.Kur(e, gw, gh);
        e.yuzey = y;
        kam.backgroundColor = new Color(0.06f, 0.06f, 0.07f);

        var liste = new System.Collections.Generic.List<Texture2D>();
        // Frames that fail to load are skipped, so kareler may hold fewer than 20 textures. If it
        // is empty, Update does nothing.
        for (int i = 0; i < 20; i++)
        {
            var tex = Resources.Load<Texture2D>(string.Format("MaymunVideo/kare{0:00}", i));
            if (tex) liste.Add(tex);
        }
        kareler = liste.ToArray();
        ekranKare = Dortgen("video", new Vector2(0f, 1.1f), new Vector2(13.6f, 7.65f),
            Color.white, 0.5f, null);
        // Renderer.material gives this quad its own material instance, so swapping textures
        // affects only it.
        kareMal = ekranKare.GetComponent<Renderer>().material;
        Dortgen("ilerleme_bos", new Vector2(0f, -2.78f), new Vector2(13.6f, 0.08f),
            new Color(1f, 1f, 1f, 0.25f), 0.3f, null);
        // The bar starts at the left edge, -6.8, with almost no width, and Update grows it.
        ilerleme = Dortgen("ilerleme", new Vector2(-6.8f, -2.78f), new Vector2(0.01f, 0.08f),
            new Color(0.95f, 0.15f, 0.15f), 0.25f, null).transform;

        Yazi("baslik", new Vector2(-6.8f, -3.38f),
            "Yapay zekâ sabaha kadar Eldadex'in evini oyun yaptı",
            1.55f, Color.white, TextAnchor.MiddleLeft, -0.5f);
        var av = Resources.Load<Texture2D>("MaymunVideo/avatar");
        Dortgen("avatar_zemin", new Vector2(-6.35f, -4.4f), new Vector2(0.95f, 0.95f),
            new Color(0.97f, 0.95f, 0.9f), 0.3f, MiniOyun.Daire);
        // The circular backing is always drawn, but the avatar only if its texture loaded.
        if (av) Dortgen("avatar", new Vector2(-6.35f, -4.4f), new Vector2(0.85f, 0.85f),
                  Color.white, 0.25f, av);
        Yazi("kanal", new Vector2(-5.7f, -4.22f), "Maymun Aklı",
            1.4f, Color.white, TextAnchor.MiddleLeft, -0.5f);
        Yazi("abone", new Vector2(-5.7f, -4.62f), "yapay zekâ, YouTube ve internet",
            1f, new Color(1f, 1f, 1f, 0.6f), TextAnchor.MiddleLeft, -0.5f);
        Dortgen("abone_ol", new Vector2(5.6f, -4.4f), new Vector2(2.6f, 0.75f),
            Color.white, 0.3f, null);
        Yazi("abone_yazi", new Vector2(5.6f, -4.4f), "Abone ol",
            1.3f, Color.black, TextAnchor.MiddleCenter, -0.5f);
        sureYazi = Yazi("sure", new Vector2(-6.6f, -2.45f), "0:00 / 14:05",
            1f, Color.white, TextAnchor.MiddleLeft, -0.6f);
    }

    private void Update()
    {
        if (!acik || kareler == null || kareler.Length == 0) return;
        t += Time.deltaTime;
        // At t = 10, 10 / 4.5 = 2.2 gives frame 2. The modulo wraps back to frame 0 after the last
        // frame.
        int i = (int)(t / 4.5f) % kareler.Length;
        kareMal.SetTexture("_BaseMap", kareler[i]);
        // p runs from 0 to 1 within each frame's 4.5 seconds. The quad grows up to 4% and snaps
        // back when the next frame appears.
        float p = (t % 4.5f) / 4.5f;
        ekranKare.transform.localScale = new Vector3(13.6f, 7.65f, 1f) * (1f + p * 0.04f);
        // At t = 0, sn = 192 and oran is about 0.227, giving a bar 3.09 wide.
        float sn = 192f + t;
        float oran = Mathf.Clamp01(sn / SURE);
        ilerleme.localScale = new Vector3(13.6f * oran, 0.08f, 1f);
        // The centre moves by half the width, so the bar's left edge stays at -6.8 while it grows
        // right.
        ilerleme.localPosition = new Vector3(-6.8f + 6.8f * oran, -2.78f, 0.25f);
        // The label is not clamped, so after sn passes 845 it keeps counting while the bar stays
        // full. At t = 10 it reads 3:22.
        sureYazi.text = string.Format("{0}:{1:00} / 14:05", (int)sn / 60, (int)sn % 60);
    }
}

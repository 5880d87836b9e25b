/*
 * Runs an accelerated in-game clock and uses the hour to dim and tint the scene's sun light,
 * ambient colors and skybox, and to post chat reactions at set hours. Start snapshots the
 * RenderSettings values once, so Update can rescale from those originals every frame instead of
 * compounding its own changes. Other code reads the clock through the static I, which Awake sets,
 * using Simdi, Yazi and Uykululuk.
 */
using UnityEngine;

public class Saat : MonoBehaviour
{
    public static Saat I;
    public float baslangic = 22f;
    public float hiz = 12f;

    private float t0;
    private Light ay;
    private Material gok;
    private Color ambSky;
    private Color ambEq;
    private Color ambGr;
    private Color ayRenk;
    private float ayGuc;
    private float gokPoz;

    /// <summary>
    /// Game hours in [0,24): hiz game seconds pass per real second. At 12, an hour lasts 300 real
    /// seconds, so starting from 22, after 600 s the sum 22 + 2 = 24 wraps to 0.
    /// </summary>
    public float Simdi => (baslangic + (Time.time - t0) * hiz / 3600f) % 24f;
    public string Yazi
    {
        get
        {
            float s = Simdi;
            // The fractional hour becomes minutes, e.g. 23.75 gives 23:45.
            int sa = (int)s, da = (int)((s - sa) * 60f);
            return $"{sa:00}:{da:00}";
        }
    }

    private void Awake() { I = this; }

    private void Start()
    {
        t0 = Time.time;
        ay = RenderSettings.sun;
        gok = RenderSettings.skybox;
        ambSky = RenderSettings.ambientSkyColor;
        ambEq = RenderSettings.ambientEquatorColor;
        ambGr = RenderSettings.ambientGroundColor;
        if (ay)
        {
            ayRenk = ay.color;
            ayGuc = ay.intensity;
        }
        if (gok && gok.HasProperty("_Exposure")) gokPoz = gok.GetFloat("_Exposure");
    }

    private int sonSaat = -1;

    private void Update()
    {
        float s = Simdi;
        // Hours before noon are shifted past 24 so the night runs as one rising range, e.g. 02:00
        // becomes 26.
        if (s < 12f) s += 24f;
        float gece = Mathf.Clamp01(Mathf.InverseLerp(22f, 26.5f, s))
                   * (1f - Mathf.Clamp01(Mathf.InverseLerp(28.5f, 30f, s)));
        float sabah = Mathf.Clamp01(Mathf.InverseLerp(28.7f, 30.5f, s));
        // At 02:00, gece is 4/4.5 ≈ 0.89 and ton ≈ 0.69. From 06:30 until noon, sabah is 1 and ton
        // is 1.9. From noon to 22:00, ton is 1.
        float ton = 1f - 0.35f * gece + 0.9f * sabah;
        if (ay)
        {
            ay.intensity = ayGuc * ton;
            ay.color = Color.Lerp(ayRenk, new Color(1f, 0.78f, 0.62f), sabah);
        }
        RenderSettings.ambientSkyColor = ambSky * ton + new Color(0.25f, 0.18f, 0.12f) * sabah;
        RenderSettings.ambientEquatorColor = ambEq * (0.8f + 0.2f * ton);
        if (gok && gok.HasProperty("_Exposure"))
        {
            gok.SetFloat("_Exposure", gokPoz * ton * (1f + sabah));
            gok.SetColor("_SkyTint", Color.Lerp(new Color(0.32f, 0.36f, 0.6f), new Color(0.75f, 0.55f, 0.5f), sabah));
        }
        int saat = (int)Simdi;
        // Reactions fire once per hour change; sonSaat starts at -1 so the first frame also
        // checks.
        if (saat != sonSaat)
        {
            sonSaat = saat;
            if (saat == 0) Chat.Tepki("gece yarısı oldu", "00:00 W", "yayın bitmez");
            if (saat == 2) Chat.Tepki("saat 2 KEKW", "uyuyan var mı", "ben sabahçıyım");
            if (saat == 3) Chat.Tepki("saat 3 oldu chat", "uyku yok", "Zerdeni gözleri kapanıyor");
            if (saat == 5) { Chat.Tepki("ŞAFAK SÖKÜYOR", "sabah oldu KEKW", "kuşlar ötüyor", "kahvaltı?"); Oyun.I?.Bildir("Şafak söküyor. Sabaha kadar oynadınız.", 5f); }
            if (saat == 6) Chat.Tepki("menemen saati", "11 yumurta", "günaydın babuş");
        }
    }

    // 24.5'ten başlayıp 28.5'e kadar gece derinleşir
    public float Uykululuk
    {
        get
        {
            float s = Simdi;
            if (s < 12f) s += 24f;
            return Mathf.Clamp01(Mathf.InverseLerp(24.5f, 28.5f, s));
        }
    }
}

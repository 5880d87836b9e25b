/*
 * Static helpers used across the game. They cover null-safe keyboard reads through the Input
 * System, a recursive search by name and a random list pick. They also cache AudioClips loaded
 * from "Ses/" and play one-shot 3D or 2D sounds and looping sources with per-clip volume balance.
 * Material copies come from cached Resources templates, and there is a lazily built white texture
 * and hex colour parsing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Yardim
{
    /// <summary>
    /// Null results are cached as well, so a missing clip is not looked up again.
    /// </summary>
    private static Dictionary<string, AudioClip> klipler = new Dictionary<string, AudioClip>();
    private static Material unlit, unlitSeffaf, lit;
    private static Texture2D beyaz;

    // --- Giriş ---
    public static Keyboard K { get { return Keyboard.current; } }
    public static Mouse M { get { return Mouse.current; } }
    /// <summary>
    /// Both return false when no keyboard is present.
    /// </summary>
    public static bool Bas(Key k) { return K != null && K[k].wasPressedThisFrame; }
    public static bool Tut(Key k) { return K != null && K[k].isPressed; }
    public static Vector2 Yon()
    {
        if (K == null) return Vector2.zero;
        Vector2 v = Vector2.zero;
        if (K.wKey.isPressed || K.upArrowKey.isPressed) v.y += 1;
        if (K.sKey.isPressed || K.downArrowKey.isPressed) v.y -= 1;
        if (K.dKey.isPressed || K.rightArrowKey.isPressed) v.x += 1;
        if (K.aKey.isPressed || K.leftArrowKey.isPressed) v.x -= 1;
        // Opposite keys cancel. A diagonal such as (1, 1) becomes about (0.707, 0.707), while a
        // single axis stays at length 1.
        return v.sqrMagnitude > 1 ? v.normalized : v;
    }

    // --- Ağaçta isimle ara ---
    public static Transform Bul(Transform kok, string ad)
    {
        // Depth-first search that checks the root first and returns the first match found.
        if (kok.name == ad) return kok;
        foreach (Transform c in kok) { var r = Bul(c, ad); if (r != null) return r; }
        return null;
    }

    /// <summary>
    /// On an empty list the index 0 does not exist, so the call throws.
    /// </summary>
    public static T Sec<T>(this IList<T> l) { return l[Random.Range(0, l.Count)]; }
    public static AudioClip Klip(string ad)
    {
        AudioClip c;
        if (!klipler.TryGetValue(ad, out c))
        {
            c = Resources.Load<AudioClip>("Ses/" + ad);
            klipler[ad] = c;
        }
        return c;
    }

    // --- Ses denge katsayıları ---
    private static float Denge(string ad)
    {
        // Checks run in order; "samata1" matches the prefix rule and gets 0.75.
        if (ad.StartsWith("mirilti")) return 0.7f;
        if (ad.StartsWith("samata") || ad.StartsWith("kahkaha")) return 0.75f;
        if (ad == "gol" || ad == "alkis" || ad == "ooo" || ad == "ahh") return 0.7f;
        if (ad == "zil" || ad == "kapi_cal") return 0.65f;
        if (ad == "korku") return 0.8f;
        return 1f;
    }

    public static void Cal(string ad, Vector3 yer, float ses = 1f, float perde = 1f, float uzaklik = 12f)
    {
        // The balance factor is applied before the clip is checked; a missing clip plays nothing.
        ses *= Denge(ad);
        var klip = Klip(ad);
        if (klip == null) return;
        var go = new GameObject("ses_" + ad);
        go.transform.position = yer;
        var sa = go.AddComponent<AudioSource>();
        sa.clip = klip;
        sa.volume = ses;
        sa.pitch = perde;
        sa.spatialBlend = 1f;
        sa.rolloffMode = AudioRolloffMode.Logarithmic;
        sa.minDistance = 1f;
        sa.maxDistance = uzaklik;
        sa.dopplerLevel = 0f;
        sa.Play();
        // The object is destroyed after the clip length divided by pitch, plus 0.1 seconds. A
        // 3-second clip at pitch 2 lasts 1.6 seconds; pitch is floored at 0.1 to avoid dividing by
        // zero.
        GameObject.Destroy(go, klip.length / Mathf.Max(0.1f, perde) + 0.1f);
    }
    public static void Cal2D(string ad, float ses = 1f, float perde = 1f)
    {
        ses *= Denge(ad);
        var klip = Klip(ad);
        if (klip == null) return;
        var go = new GameObject("ses2d_" + ad);
        var sa = go.AddComponent<AudioSource>();
        sa.clip = klip;
        sa.volume = ses;
        sa.pitch = perde;
        sa.spatialBlend = 0f;
        sa.Play();
        GameObject.Destroy(go, klip.length / Mathf.Max(0.1f, perde) + 0.1f);
    }

    /// <summary>
    /// Unlike Cal and Cal2D, the volume gets no Denge factor. A distance of zero or less makes the
    /// source 2D, while maxDistance never drops below 1.
    /// </summary>
    public static AudioSource Dongu(GameObject sahip, string ad, float ses, float uzaklik = 10f, bool basla = true)
    {
        var sa = sahip.AddComponent<AudioSource>();
        sa.clip = Klip(ad);
        sa.loop = true;
        sa.volume = ses;
        sa.spatialBlend = uzaklik > 0 ? 1f : 0f;
        sa.rolloffMode = AudioRolloffMode.Logarithmic;
        sa.minDistance = 1f;
        sa.maxDistance = Mathf.Max(1f, uzaklik);
        sa.dopplerLevel = 0f;
        // Starting at a random point means sources added at the same moment do not play in step.
        if (basla && sa.clip != null) { sa.time = Random.Range(0f, sa.clip.length); sa.Play(); }
        return sa;
    }

    // --- Materyaller ---
    public static Material Unlit(bool seffaf = false)
    {
        // Each template is loaded once, and every call returns a new copy that the caller can
        // change.
        if (seffaf)
        {
            if (unlitSeffaf == null) unlitSeffaf = Resources.Load<Material>("Sablon_UnlitSeffaf");
            return new Material(unlitSeffaf);
        }
        if (unlit == null) unlit = Resources.Load<Material>("Sablon_Unlit");
        return new Material(unlit);
    }
    public static Material Lit()
    {
        if (lit == null) lit = Resources.Load<Material>("Sablon_Lit");
        return new Material(lit);
    }
    public static Texture2D Beyaz
    {
        get
        {
            // Built on first access and reused afterwards.
            if (beyaz == null) { beyaz = new Texture2D(1, 1); beyaz.SetPixel(0, 0, Color.white); beyaz.Apply(); }
            return beyaz;
        }
    }
    public static Color Hex(string h)
    {
        Color c;
        // A missing leading "#" is added, so "ff0000" and "#ff0000" parse the same.
        ColorUtility.TryParseHtmlString(h.StartsWith("#") ? h : "#" + h, out c);
        return c;
    }
}

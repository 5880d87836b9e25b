/*
 * Drives the game from standard input. Sahne.Kur builds the scene, then each line is split into
 * words and given to Komut, which turns it into held keys, mouse buttons, mouse movement or a
 * plain wait and hands that to Calistir. Calistir sets the Keyboard and Mouse state and steps
 * Motor one frame at a time. After each accepted line, Yaz prints the last frame's GUI labels, and
 * for "ekran" also the world texts and what the main camera sees. The loop stops when Motor.Bitti
 * is set or input runs out, and then Motor.Cik is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Unity'nin yaptığını yapan kısa başlatıcı: sahneyi kurar, kareleri çalıştırır; klavye, fare
/// ve ekran metin olarak. Argümanlar oyuna aynen geçer (-otopilot, -vitrin, -kayit ...).
/// Her satır bir komut: "bekle S", "TUŞ [TUŞ ...] [S]", "fare DX DY [TEKER]", "ekran".
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds per frame: with captureFramerate 30 this is 1/30; with no capture rate set it is
    /// 1/60.
    /// </summary>
    static float Adim => Time.captureFramerate > 0 ? 1f / Time.captureFramerate : 1f / 60f;

    public static void Main()
    {
        Sahne.Kur();
        string satir;
        while (!Motor.Bitti && (satir = Console.ReadLine()) != null)
        {
            if (string.IsNullOrWhiteSpace(satir)) continue;
            // Blank lines are skipped, so Komut always gets at least one word. A line Komut
            // rejects is not followed by a screen print.
            if (Komut(satir.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries), Console.Out)) Yaz(Console.Out, satir.Trim() == "ekran");
        }
        Motor.Cik();
    }

    /// <summary>Bir komutu çalıştırır; anlaşılmazsa söyleyip false döner.</summary>
    public static bool Komut(string[] p, System.IO.TextWriter cikti)
    {
        // p must hold at least one word. "ekran" runs no frame; returning true only lets Main
        // print the full screen.
        if (p[0] == "ekran") return true;
        // A "bekle" with a bad number falls through to key parsing, where "bekle" is not a key
        // name, so it is reported as not understood.
        if (p[0] == "bekle" && p.Length == 2 && Sayi(p[1], out float s)) { Calistir(new List<Key>(), false, false, Vector2.zero, Vector2.zero, s); return true; }
        if (p[0] == "fare" && (p.Length == 3 || p.Length == 4) && Sayi(p[1], out float dx) && Sayi(p[2], out float dy))
        {
            float teker = 0;
            if (p.Length == 4 && !Sayi(p[3], out teker)) return Hata(cikti, p);
            Calistir(new List<Key>(), false, false, new Vector2(dx, dy), new Vector2(0, teker), 0);
            return true;
        }
        var tuslar = new List<Key>();
        bool sol = false, sag = false;
        float sure = 0;
        for (int i = 0; i < p.Length; i++)
        {
            // A numeric last word, never the first, is the hold time: "W LeftShift 1.5" holds both
            // keys for 1.5 s. A lone "2" falls through and fails as a key.
            if (i == p.Length - 1 && i > 0 && Sayi(p[i], out sure)) break;
            if (p[i].Equals("leftButton", StringComparison.OrdinalIgnoreCase)) sol = true;
            else if (p[i].Equals("rightButton", StringComparison.OrdinalIgnoreCase)) sag = true;
            else if (Enum.GetNames<Key>().Contains(p[i], StringComparer.OrdinalIgnoreCase) && Enum.TryParse(p[i], true, out Key k)) tuslar.Add(k);
            else return Hata(cikti, p);
        }
        Calistir(tuslar, sol, sag, Vector2.zero, Vector2.zero, sure);
        return true;
    }

    static bool Hata(System.IO.TextWriter cikti, string[] p)
    {
        cikti.WriteLine("anlaşılmadı: " + string.Join(" ", p));
        return false;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under a Turkish locale, where the decimal mark
    /// is a comma.
    /// </summary>
    static bool Sayi(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    /// <summary>
    /// Tuşları sure saniye basılı tutar (sure 0 ise tek kare). Komutun ilk karesinde basılanlar
    /// yeni basılmış sayılır; fare hareketi yalnız ilk karede.
    /// </summary>
    public static void Calistir(ICollection<Key> tuslar, bool sol, bool sag, Vector2 hareket, Vector2 teker, float sure)
    {
        // Releasing everything first, without running a frame, makes a key that the previous
        // command also held read as newly pressed on this command's first frame.
        Keyboard.current.Durum(new List<Key>());
        Mouse.current.Durum(false, false, Vector2.zero, Vector2.zero);
        float bitis = Time.time + sure;
        bool ilk = true;
        // sure 0 still runs one frame because of ilk. The half-step margin keeps rounding in
        // Time.time from adding an extra frame: if each frame advances time by Adim, sure 1 at
        // 1/60 gives 60 frames.
        while (!Motor.Bitti && (ilk || Time.time + Adim / 2 < bitis))
        {
            Keyboard.current.Durum(tuslar);
            Mouse.current.Durum(sol, sag, ilk ? hareket : Vector2.zero, ilk ? teker : Vector2.zero);
            Motor.Kare(Adim);
            ilk = false;
        }
    }

    /// <summary>
    /// Son karenin GUI yazıları, yukarıdan aşağı; tam ekranda ayrıca dünyadaki yazılar ve ana
    /// kameranın gördükleri (en yakın önce).
    /// </summary>
    public static void Yaz(System.IO.TextWriter c, bool tam)
    {
        c.WriteLine($"---- {Time.time:0.00} sn ----");
        // Labels are sorted by rect y, then x, which is top to bottom and left to right. Newlines
        // become spaces, so each label stays on one output line.
        foreach (var e in GUI.Etiketler.OrderBy(e => e.alan.y).ThenBy(e => e.alan.x))
            if (!string.IsNullOrWhiteSpace(e.yazi)) c.WriteLine(e.yazi.Replace('\n', ' '));
        if (!tam) return;
        c.WriteLine("-- dünyadaki yazılar --");
        foreach (var t in UnityEngine.Object.FindObjectsByType<UnityEngine.UI.Text>(FindObjectsSortMode.None))
            if (!string.IsNullOrEmpty(t.text)) c.WriteLine("chat: " + t.text);
        foreach (var t in UnityEngine.Object.FindObjectsByType<TextMesh>(FindObjectsSortMode.None))
            if (!string.IsNullOrEmpty(t.text)) c.WriteLine($"{t.GetComponentInParent<MiniOyun>()?.baslik}: {t.text}");
        c.WriteLine("-- kamera --");
        var kam = Kamera.Ana != null ? Kamera.Ana.cam : null;
        if (kam == null) return;
        var gorulen = new List<(float z, string s)>();
        foreach (var r in UnityEngine.Object.FindObjectsByType<Renderer>(FindObjectsSortMode.None))
        {
            // The main camera's mask is int.MaxValue, so a renderer on layer 31 gives 1 << 31,
            // which matches no set bit, and is skipped.
            if (!r.enabled || (kam.cullingMask & (1 << r.gameObject.layer)) == 0) continue;
            var e = kam.WorldToScreenPoint(r.bounds.center);
            // Points in front of the near plane, past the far plane or outside the screen
            // rectangle are not listed.
            if (e.z < kam.nearClipPlane || e.z > kam.farClipPlane || e.x < 0 || e.y < 0 || e.x > Screen.width || e.y > Screen.height) continue;
            var ad = r.transform.parent != null ? r.transform.parent.name + "/" + r.name : r.name;
            // Screen y counts up from the bottom. Screen.height - e.y turns it into a top-down row
            // like the GUI rects.
            gorulen.Add((e.z, $"{ad}  ({e.x:0}, {Screen.height - e.y:0})  {e.z:0.0} m"));
        }
        foreach (var g in gorulen.OrderBy(g => g.z)) c.WriteLine(g.s);
    }
}

/*
 * Shows one timed multiple-choice prompt at a time and reports the chosen index to a callback. Sor
 * fills the shared state on the static instance. Update turns a 1–3 key press, or the default once
 * the deadline passes, into an answer. Ciz draws the panel. A non-null secenekler is what marks
 * the prompt as open.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class Secim : MonoBehaviour
{
    public static Secim I;
    [NonSerialized] public string baslik, soru;
    [NonSerialized] public string[] secenekler;
    Action<int> sonuc;
    float bitis, baslangic;
    int varsayilan;
    GUIStyle sB, sS, sO;

    public bool Acik => secenekler != null;
    [NonSerialized] public int sonCevapKaresi = -10;
    /// <summary>
    /// True while a prompt is open and during the answer frame plus the next one, so other input
    /// code can ignore the same key press; the -10 start keeps it false at launch.
    /// </summary>
    public bool TusuKullandi => Acik || Time.frameCount - sonCevapKaresi <= 1;
    void Awake() { I = this; }

    /// <summary>
    /// Returns false and changes nothing when there is no instance or a prompt is already open. The
    /// timeout shrinks to 4 s while Vitrin.Acik is true, and a negative default picks a random
    /// option.
    /// </summary>
    public static bool Sor(string baslik, string soru, string[] secenekler, Action<int> sonuc, float sure = 14f, int varsayilan = -1)
    {
        if (I == null || I.Acik) return false;
        I.baslik = baslik; I.soru = soru; I.secenekler = secenekler; I.sonuc = sonuc;
        I.baslangic = Time.time; I.bitis = Time.time + (Vitrin.Acik ? 4f : sure);
        I.varsayilan = varsayilan >= 0 ? varsayilan : UnityEngine.Random.Range(0, secenekler.Length);
        Yardim.Cal2D("chat_bildirim", 0.35f, 0.8f);
        return true;
    }

    void Update()
    {
        if (!Acik) return;
        int k = -1;
        var kb = Keyboard.current;
        if (kb != null)
        {
            if (kb.digit1Key.wasPressedThisFrame || kb.numpad1Key.wasPressedThisFrame) k = 0;
            if (kb.digit2Key.wasPressedThisFrame || kb.numpad2Key.wasPressedThisFrame) k = 1;
            // If several keys are pressed in one frame, the later check wins; key 3 counts only
            // when there are more than two options.
            if (kb.digit3Key.wasPressedThisFrame || kb.numpad3Key.wasPressedThisFrame) if (secenekler.Length > 2) k = 2;
        }
        // Only a real key press reaches Gorevler; a timeout does not.
        if (k >= 0) Gorevler.SecimYapildi();
        if (k < 0 && Time.time > bitis) k = varsayilan;
        if (k >= 0)
        {
            sonCevapKaresi = Time.frameCount;
            var f = sonuc; var s = secenekler[k];
            // State is cleared before the callback runs, so the callback may open a new prompt,
            // and a throwing callback is only logged, so it cannot leave the prompt stuck open.
            secenekler = null; sonuc = null;
            Yardim.Cal2D("gecis", 0.4f, 1f);
            Oyun.I?.Bildir("» " + s, 3f);
            try { f?.Invoke(k); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public void Ciz(float o)
    {
        if (!Acik) return;
        if (sB == null)
        {
            sB = new GUIStyle { font = Oyun.Yazitipi, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleLeft };
            sS = new GUIStyle(sB) { fontStyle = FontStyle.Normal, wordWrap = true, alignment = TextAnchor.UpperLeft };
            sO = new GUIStyle(sB) { fontStyle = FontStyle.Normal };
        }
        // The panel fades in over 0.2 s; with three options its height is (150 + 168) × o = 318 ×
        // o.
        float t = Mathf.Clamp01((Time.time - baslangic) * 5f);
        float w = 760 * o, h = (150 + secenekler.Length * 56) * o;
        var kb = new Rect(Screen.width / 2 - w / 2, Screen.height * 0.18f, w, h);
        var e = GUI.color;
        GUI.color = new Color(0.05f, 0.05f, 0.07f, 0.88f * t);
        GUI.DrawTexture(kb, Yardim.Beyaz, ScaleMode.StretchToFill, true, 0, GUI.color, 0, 18 * o);
        GUI.color = new Color(0.33f, 0.99f, 0.09f, t);
        GUI.DrawTexture(new Rect(kb.x, kb.y, 8 * o, kb.height), Yardim.Beyaz, ScaleMode.StretchToFill, true, 0, GUI.color, 0, 4 * o);
        GUI.color = e;
        sB.fontSize = Mathf.RoundToInt(30 * o); sB.normal.textColor = new Color(1, 1, 1, t);
        GUI.Label(new Rect(kb.x + 32 * o, kb.y + 14 * o, w - 64 * o, 44 * o), baslik, sB);
        sS.fontSize = Mathf.RoundToInt(22 * o); sS.normal.textColor = new Color(1, 1, 1, 0.8f * t);
        GUI.Label(new Rect(kb.x + 32 * o, kb.y + 60 * o, w - 64 * o, 70 * o), soru, sS);
        sO.fontSize = Mathf.RoundToInt(23 * o);
        for (int i = 0; i < secenekler.Length; i++)
        {
            var s = new Rect(kb.x + 28 * o, kb.y + (130 + i * 56) * o, w - 56 * o, 46 * o);
            GUI.color = new Color(1, 1, 1, 0.1f * t);
            GUI.DrawTexture(s, Yardim.Beyaz, ScaleMode.StretchToFill, true, 0, GUI.color, 0, 12 * o);
            GUI.color = e;
            sO.normal.textColor = new Color(1, 1, 1, t);
            GUI.Label(new Rect(s.x + 18 * o, s.y, s.width, s.height), $"{i + 1}   {secenekler[i]}", sO);
        }
        // geri sayım
        float fr = Mathf.Clamp01((bitis - Time.time) / (bitis - baslangic));
        GUI.color = new Color(0.33f, 0.99f, 0.09f, 0.8f * t);
        GUI.DrawTexture(new Rect(kb.x + 28 * o, kb.yMax - 12 * o, (w - 56 * o) * fr, 4 * o), Yardim.Beyaz);
        GUI.color = e;
    }
}

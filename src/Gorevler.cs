/*
 * Keeps a fixed evening task list reached through the static instance I, set in Awake. Any caller
 * can complete a task by id through Tamamla. A first completion shows a fading popup, plays a
 * sound and sends chat reactions. When every task is done, Final runs once. SecimYapildi counts
 * choices toward the "secim" task, and Update polls Hedef.Skor for "nisanci" and toggles the panel
 * with J. Ciz draws the popup and list at a scale factor s.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// "Bu akşamın listesi" — tamamlanınca bildirim veren görevler.
/// J ile açılır.
/// </summary>
public class Gorevler : MonoBehaviour
{
    public static Gorevler I;

    class Gorev { public string id, yazi; public bool tamam; }

    /// <summary>
    /// The list order is also the display order. Tamamla matches ids by exact string, and an
    /// unknown id is ignored.
    /// </summary>
    readonly System.Collections.Generic.List<Gorev> liste = new()
    {
        new() { id = "yayin",    yazi = "Yayını aç" },
        new() { id = "mac",      yazi = "Bir maç kazan" },
        new() { id = "kactin",   yazi = "Kaçtın mı" },
        new() { id = "iguana",   yazi = "İguanayı sev" },
        new() { id = "cay",      yazi = "Çay demle" },
        new() { id = "atv",      yazi = "ATV ile tur at" },
        new() { id = "nisanci",  yazi = "100 puan topla (dart/tüfek)" },
        new() { id = "dans",     yazi = "Salonda dans et" },
        new() { id = "secim",    yazi = "5 seçimli olayda karar ver" },
        new() { id = "misafir",  yazi = "Fırat ve Ceyda'yı ağırla" },
        new() { id = "uyku",     yazi = "Elraenn olarak L koltukta uyu" },
        new() { id = "dart",     yazi = "Bahçede dart at" },
    };

    /// <summary>
    /// The count keeps rising past 5, but later Tamamla calls for "secim" do nothing.
    /// </summary>
    int secimSayisi;

    /// <summary>
    /// The most recent Awake replaces any earlier instance.
    /// </summary>
    void Awake() => I = this;

    public static void Tamamla(string id)
    {
        // Calls made before any instance exists have no effect.
        if (I == null) return;
        var g = I.liste.FirstOrDefault(x => x.id == id);
        // A task that is already done produces no second popup or sound.
        if (g == null || g.tamam) return;
        g.tamam = true;
        I.popup = "✓ " + g.yazi;
        I.popupBitis = Time.time + 3.5f;
        Yardim.Cal2D("yayin_ding", 0.35f, 1.2f);
        Chat.Tepki("W", "listeden bir tane daha", "babuş kral", "devam devam");

        // bitti ensures Final runs only once, even if the all-done check passes again.
        if (!I.bitti && I.liste.All(x => x.tamam)) I.Final();
    }

    public static void SecimYapildi()
    {
        if (I == null) return;
        I.secimSayisi++;
        if (I.secimSayisi >= 5) Tamamla("secim");
    }

    void Final()
    {
        bitti = true;
        Oyun.I?.Bildir("Bu akşamın listesi tamam! Limon Tayfa onur üyesi oldun.", 8f);
        Chat.Tepki("ONUR ÜYESİ", "LİMON TAYFA", "efsane yayın", "W W W", "babuş seni seviyoruz");
        Yardim.Cal2D("alkis", 0.5f);
        Yardim.Cal2D("samata1", 0.4f);

        // botlar da bir şeyler yapsın: serbest olan dans etsin, oturan alkışlasın
        foreach (var k in Oyun.I.karakterler)
        {
            // Null or destroyed, inactive and player characters are skipped. Free characters dance
            // for 8 seconds, and seated ones cheer for 4.
            if (!k || !k.gameObject.activeInHierarchy || k.oyuncu) continue;
            if (k.durum == Durum.Serbest) k.EmoteBasla("dance", 8f);
            else if (k.durum == Durum.Oturuyor) k.Tepki("sit_cheer", 4f);
        }
    }

    void Update()
    {
        if (Yardim.Bas(Key.J)) Acik = !Acik;
        // This check runs every frame, and repeats are harmless because Tamamla ignores finished
        // tasks.
        if (Hedef.Skor >= 100) Tamamla("nisanci");
    }

    // ───────── çizim ─────────
    bool bitti;
    public bool Acik = true;
    string popup = "";
    float popupBitis;
    GUIStyle sB, sS;

    public void Ciz(float s)
    {
        // The styles are created on the first draw and reused. sS copies sB with a normal weight.
        sB ??= new GUIStyle { font = Oyun.Yazitipi, fontStyle = FontStyle.Bold,
            alignment = TextAnchor.MiddleLeft };
        sS ??= new GUIStyle(sB) { fontStyle = FontStyle.Normal };

        // tamamlanan görev bildirimi
        if (Time.time < popupBitis)
        {
            // The popup stays opaque until its last half second and then fades. With 0.25 seconds
            // left, alpha is 0.5.
            float a = Mathf.Clamp01((popupBitis - Time.time) * 2f);
            sB.fontSize = Mathf.RoundToInt(26 * s);
            var g = new GUIContent(popup);
            Vector2 v = sB.CalcSize(g);
            // The popup is centred horizontally with 28·s padding on each side and its top at 72%
            // of screen height. The corner radius of 28·s is half its height, which rounds the
            // ends fully.
            var r = new Rect(Screen.width / 2 - v.x / 2 - 28 * s, Screen.height * 0.72f,
                v.x + 56 * s, 56 * s);
            var c = GUI.color;
            GUI.color = new Color(0.2f, 0.75f, 0.1f, 0.9f * a);
            GUI.DrawTexture(r, Yardim.Beyaz, ScaleMode.StretchToFill, true, 0, GUI.color, 0, 28 * s);
            GUI.color = c;
            sB.normal.textColor = new Color(1, 1, 1, a);
            sB.alignment = TextAnchor.MiddleCenter;
            GUI.Label(r, g, sB);
            // The alignment is restored because the list title below uses the same style.
            sB.alignment = TextAnchor.MiddleLeft;
        }

        if (!Acik) return;
        int tamam = liste.Count(x => x.tamam);
        float y = Screen.height - 470 * s;
        // With 12 tasks, the panel is (12 × 24 + 48)·s = 336·s tall. Its top sits 470·s above the
        // screen bottom.
        var r2 = new Rect(28 * s, y, 360 * s, (liste.Count * 24 + 48) * s);
        var sc = GUI.color;
        GUI.color = new Color(0.04f, 0.04f, 0.05f, 0.45f);
        GUI.DrawTexture(r2, Yardim.Beyaz, ScaleMode.StretchToFill, true, 0, GUI.color, 0, 12 * s);
        GUI.color = sc;
        sB.fontSize = Mathf.RoundToInt(19 * s);
        sB.normal.textColor = Color.white;
        GUI.Label(new Rect(r2.x + 14 * s, r2.y + 6 * s, r2.width, 28 * s),
            $"Bu akşamın listesi  {tamam}/{liste.Count}   (J)", sB);
        sS.fontSize = Mathf.RoundToInt(16 * s);
        for (int i = 0; i < liste.Count; i++)
        {
            var g = liste[i];
            // Completed tasks are drawn green with a check mark, and open ones in faded white with
            // a circle.
            sS.normal.textColor = g.tamam ? new Color(0.45f, 1, 0.35f, 0.9f) : new Color(1, 1, 1, 0.75f);
            GUI.Label(new Rect(r2.x + 14 * s, r2.y + (36 + i * 24) * s, r2.width, 24 * s),
                (g.tamam ? "✓  " : "○  ") + g.yazi, sS);
        }
    }
}

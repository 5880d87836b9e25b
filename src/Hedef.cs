using UnityEngine;

/// <summary>
/// Atış hedefi — vurulunca sallanır, isabete göre puan verir.
/// </summary>
public class Hedef : MonoBehaviour
{
    /// <summary>
    /// The rest rotation is captured once, and the wobble is added on top of it.
    /// </summary>
    void Start() => basRot = transform.localEulerAngles;

    float salinim;
    Vector3 basRot;

    void Update()
    {
        // The wobble decays from 1 to 0 in 0.5 s, swinging up to ±12° about x.
        salinim = Mathf.MoveTowards(salinim, 0, Time.deltaTime * 2f);
        transform.localEulerAngles = basRot + new Vector3(Mathf.Sin(Time.time * 25) * 12 * salinim, 0, 0);
    }

    /// <summary>
    /// Static, so it sums across all targets, and nothing here resets it.
    /// </summary>
    public static int Skor;          // bu gecelik dart/tüfek toplamı — Gorevler "nisanci"

    public void Vur(Vector3 nokta, Karakter atan)
    {
        salinim = 1;
        // çarpma sesi hedefin kendisinden — mesafeye göre uzaktan duyulur
        Yardim.Cal("hedef_vurus", nokta, 0.8f, Random.Range(0.9f, 1.1f), 25);
        // tam isabet 50, yakın 25, kenar 10
        float m = Vector3.Distance(nokta, transform.position + Vector3.up * 1.15f);
        int p = m < 0.08f ? 50 : m < 0.2f ? 25 : 10;
        // sadece oyuncunun atışları sayılır
        if (atan != null && atan.oyuncu) Skor += p;
        if (atan != null && atan.oyuncu) Oyun.I?.Bildir($"+{p}  (toplam {Skor})", 1.4f);

        // Every 50-point hit and 15% of the others raise the event, including shots with no player
        // shooter.
        if (p >= 50 || Random.value < 0.15f)
            Oyun.I?.Olay("atis", atan);
    }

    /// <summary>Silahtan çıkan mermiyi oluşturur.</summary>
    public static void Ates(Vector3 bas, Vector3 yon, Karakter atan)
    {
        // tüfek sesi namludan
        Yardim.Cal("tufek", bas, 0.55f, Random.Range(0.95f, 1.1f), 30);
        var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        // The collider is removed so the sphere itself takes no part in physics. BB receives the
        // normalized direction and the shooter.
        Object.Destroy(go.GetComponent<Collider>());
        go.transform.localScale = Vector3.one * 0.05f;
        go.transform.position = bas;
        var rn = go.GetComponent<Renderer>();
        rn.material = Yardim.Unlit();
        rn.material.SetColor("_BaseColor", new Color(1f, 0.85f, 0.2f));
        rn.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        var b = go.AddComponent<BB>();
        b.yon = yon.normalized;
        b.atan = atan;
    }
}

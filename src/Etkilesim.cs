using UnityEngine;

/// <summary>
/// Sahnedeki etkileşimli nesneler. Her birinin kendi davranışına
/// override ile ulaşılır.
/// </summary>
public class Etkilesim : MonoBehaviour
{
    public string ipucu = "kullan";
    public float menzil = 1.8f;

    /// <summary>
    /// By default anyone may use the object and using it does nothing. Subclasses override one or
    /// both.
    /// </summary>
    public virtual bool Uygun(Karakter k) => true;
    public virtual void Kullan(Karakter k) { }
}

/// <summary>
/// İguana — kafasını sallar, sevilince görev listesine işlenir.
/// </summary>
public class Iguana : Etkilesim
{
    Transform kafa;
    float t;

    void Start() => kafa = Yardim.Bul(transform, "iguana_kafa");

    void Update()
    {
        t += Time.deltaTime;
        // Kendi başına kafasını yavaşça sağa sola çevirir
        if (kafa != null)
            kafa.localRotation = Quaternion.Euler(0, Mathf.Sin(t * 0.6f) * 18, Mathf.Sin(t * 0.37f) * 6);
    }

    public override void Kullan(Karakter k)
    {
        k.Konus(Random.value < 0.5f ? "Yeşil kral!" : "Bak bak bize bakıyor", 2.5f);
        Oyun.I?.Olay("iguana", k);
        // Only the player's petting ticks the task. Bots still speak and raise the event.
        if (k.oyuncu) Gorevler.Tamamla("iguana");
        Yardim.Cal("parilti", transform.position + Vector3.up, 0.4f);
    }
}

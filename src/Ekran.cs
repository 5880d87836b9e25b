using UnityEngine;

/// <summary>
/// TV ekranı — her mini oyun kendi kamerasıyla çizdiği bir RenderTexture'ı
/// buraya taşır.
/// </summary>
public class Ekran : MonoBehaviour
{
    public string ad = "TV";
    public MiniOyun oyun;      // futbol
    public MiniOyun video;
    public Renderer yuzey;
    public float izlemeMesafesi = 1.1f;

    /// <summary>Oyuncu olan karakterler — ikiye kadar. [0] sol tim, [1] sağ tim.</summary>
    public Karakter[] oyuncular = new Karakter[2];
    /// <summary>
    /// Counts as human only when the seat holds the player character and the main camera is in
    /// screen mode. Otherwise even a seated character is driven as a bot.
    /// </summary>
    public bool Insan(int sira) => oyuncular[sira] != null && oyuncular[sira].oyuncu && Kamera.Ana != null && Kamera.Ana.EkranModu;
    public bool Dolu(int sira) => oyuncular[sira] != null;

    public void Katil(Karakter k, int sira)
    {
        // Out-of-range seat numbers are clamped instead of rejected, so any seat above 1
        // overwrites the right team.
        oyuncular[Mathf.Clamp(sira, 0, 1)] = k;
        if (oyun != null) oyun.OyuncuDegisti();
    }

    public void Ayril(Karakter k)
    {
        // Clears every seat k holds. If k holds no seat, nothing changes, but the game is still
        // notified.
        for (int i = 0; i < 2; i++) if (oyuncular[i] == k) oyuncular[i] = null;
        if (oyun != null) oyun.OyuncuDegisti();
    }

    public MiniOyun Gosterilen { get; private set; }

    public void Goster(MiniOyun m)
    {
        if (m == null || yuzey == null || m.rt == null) return;
        Gosterilen = m;
        var mat = yuzey.material;
        mat.SetTexture("_BaseMap", m.rt);
        mat.SetTexture("_EmissionMap", m.rt);
    }

    /// <summary>Sonuncu maç olayının zamanı.</summary>
    public float SonOlay => oyun != null ? oyun.sonOlayZamani : -99f;
    public int SonKazanan => oyun != null ? oyun.sonKazanan : -1;
}

/*
 * Base for mini games that draw into their own render texture through an orthographic camera
 * seeing only layer 31. Kur must run first: it creates the texture and camera and, when the given
 * Ekran has a `yuzey`, binds the texture to that renderer's material as base and emission map.
 * Dortgen and Yazi then build quads and text meshes on layer 31 under this object, so only the
 * mini camera renders them. Daire is a circle texture built once and shared by all subclasses.
 */
using UnityEngine;

/// <summary>
/// Evdeki küçük oyunların tabanı. Her oyun kendi ortografik kamerasıyla
/// kendi RenderTexture'ına çizer; bu RT ekranın yüzey malzemesine bağlanır.
/// </summary>
public abstract class MiniOyun : MonoBehaviour
{
    public Ekran ekran;
    public RenderTexture rt;
    public Camera kam;
    [HideInInspector] public float sonOlayZamani = -99f;
    [HideInInspector] public int sonKazanan = -1;
    public string baslik = "OYUN";

    protected static Material unlitSablon;

    public virtual void Kur(Ekran e, int genislik = 768, int yukseklik = 432)
    {
        ekran = e;
        rt = new RenderTexture(genislik, yukseklik, 16) { name = "rt_" + baslik, antiAliasing = 2 };

        var kg = new GameObject("mini_kamera");
        kg.transform.SetParent(transform, false);
        kg.transform.localPosition = new Vector3(0f, 0f, -10f);
        kam = kg.AddComponent<Camera>();
        kam.orthographic = true;
        // Half height 5.4 gives 10.8 units vertically, so at the default 768x432 aspect the
        // visible width is 19.2 units.
        kam.orthographicSize = 5.4f;
        kam.clearFlags = CameraClearFlags.SolidColor;
        kam.backgroundColor = Color.black;
        kam.targetTexture = rt;
        kam.nearClipPlane = 0.1f;
        kam.farClipPlane = 30f;
        // int.MinValue has only bit 31 set, so this camera culls every layer except 31.
        kam.cullingMask = int.MinValue;     // sadece Mini katmanı

        // Ekranın yüzeyine bu RT'yi ata
        if (e != null && e.yuzey != null)
        {
            var m = e.yuzey.material;       // bu örneğe özel kopya
            m.SetTexture("_BaseMap", rt);
            m.EnableKeyword("_EMISSION");
            m.SetTexture("_EmissionMap", rt);
            m.SetColor("_EmissionColor", Color.white * 0.32f);
            m.SetColor("_BaseColor", new Color(0.5f, 0.5f, 0.5f));
        }
    }

    /// <summary>Oyuncu değişince çağrılır.</summary>
    public virtual void OyuncuDegisti() { }

    /// <summary>Dörtgen ve metin yardımcıları; hepsi Mini katmanında.</summary>
    protected GameObject Dortgen(string ad, Vector2 poz, Vector2 boy, Color renk, float z = 0f, Texture2D doku = null)
    {
        var g = GameObject.CreatePrimitive(PrimitiveType.Quad);
        g.name = ad;
        g.layer = 31;
        // The collider that CreatePrimitive adds is removed, so these display quads take no part
        // in physics.
        Destroy(g.GetComponent<Collider>());
        g.transform.SetParent(transform, false);
        g.transform.localPosition = new Vector3(poz.x, poz.y, z);
        g.transform.localScale = new Vector3(boy.x, boy.y, 1f);
        var r = g.GetComponent<Renderer>();
        // A transparent variant is requested when a texture is given or the colour alpha is below
        // 0.999, for example 0.5.
        var m = Yardim.Unlit(doku != null || renk.a < 0.999f);
        m.SetColor("_BaseColor", renk);
        if (doku != null) m.SetTexture("_BaseMap", doku);
        r.material = m;
        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        r.receiveShadows = false;
        return g;
    }

    protected TextMesh Yazi(string ad, Vector2 poz, string s, float boy, Color renk, TextAnchor capa = TextAnchor.MiddleCenter, float z = -0.5f)
    {
        var g = new GameObject(ad) { layer = 31 };
        g.transform.SetParent(transform, false);
        g.transform.localPosition = new Vector3(poz.x, poz.y, z);
        var tm = g.AddComponent<TextMesh>();
        tm.text = s;
        tm.anchor = capa;
        tm.alignment = TextAlignment.Center;
        tm.characterSize = boy * 0.1f;
        tm.fontSize = 64;
        tm.color = renk;
        tm.fontStyle = FontStyle.Bold;
        var font = Oyun.Yazitipi;
        if (font != null)
        {
            tm.font = font;
            g.GetComponent<MeshRenderer>().material = font.material;
        }
        return tm;
    }

    static Texture2D daire;
    public static Texture2D Daire
    {
        get
        {
            // The texture is built on the first read and cached in the static field, so later
            // reads return the same texture.
            if (daire != null) return daire;
            const int n = 128;
            daire = new Texture2D(n, n, TextureFormat.RGBA32, true);
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                {
                    // Distance from the pixel centre to the image centre, scaled so that 1 falls
                    // on the rim of the inscribed 64-pixel-radius circle.
                    float d = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(n / 2f, n / 2f)) / (n / 2f);
                    // Alpha is (1-d)*51.2, so it reaches 1 from 1.25 pixels inside the rim and
                    // clamps to 0 outside it, giving a soft edge.
                    daire.SetPixel(x, y, new Color(1, 1, 1, Mathf.Clamp01((1f - d) * n / 2.5f)));
                }
            daire.Apply();
            daire.wrapMode = TextureWrapMode.Clamp;
            return daire;
        }
    }
}

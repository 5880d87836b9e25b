// Stand-in for Unity (UnityEngine): cameras, renderers, materials, textures, lights, fonts,
// text meshes, the animator, resources and the other scene values the scripts set. There is no
// renderer: these hold what is set on them, and textures keep real pixels.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Holds scene and rendering values without drawing anything: Camera.Render, Texture2D.Apply,
    /// GL.Clear and the Gizmos calls have empty bodies here, while Unity renders, uploads or draws.
    /// Textures keep RGBA bytes bottom row first, which EncodeToJPG flips for the file.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot, Directional, Point, Area }
    public enum TextureFormat { RGBA32 = 4 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class ScriptableObject : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;
        public bool orthographic;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public void Render() { }

        /// <summary>Pixels from the bottom left of the screen, and z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var y = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float yukseklik = orthographic ? orthographicSize : y.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            if (Math.Abs(yukseklik) < 1e-6f) yukseklik = 1e-6f;
            return new Vector3(w / 2 + y.x / (yukseklik * w / h) * w / 2, h / 2 + y.y / yukseklik * h / 2, y.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true, receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        internal Vector3 boyut = Vector3.one;
        Material kendi;
        public Material sharedMaterial { get; set; }
        /// <summary>The first read gives this renderer its own copy, as in Unity.</summary>
        public Material material
        {
            get { if (kendi == null && sharedMaterial != null) sharedMaterial = kendi = new Material(sharedMaterial); return sharedMaterial; }
            set { sharedMaterial = kendi = value; }
        }
        /// <summary>
        /// Unlike Unity, which takes bounds from the mesh, this box is the internal boyut size (a
        /// unit cube unless set), scaled and rotated by the transform; for example scale (2, 1, 1)
        /// turned 90 degrees about y gives size (1, 1, 2).
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var s = Vector3.Scale(t.lossyScale, boyut) * 0.5f;
                var e = Vector3.zero;
                foreach (var a in new[] { Vector3.right * s.x, Vector3.up * s.y, Vector3.forward * s.z })
                {
                    var d = t.rotation * a;
                    e += new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
                }
                return new Bounds(t.position, e * 2);
            }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        internal byte[] piksel;
        public Texture2D(int w, int h) : this(w, h, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipmap arguments are ignored: every texture holds four bytes per pixel
        /// and no mip levels, whereas Unity honours both.
        /// </summary>
        public Texture2D(int w, int h, TextureFormat f, bool mip) { width = w; height = h; piksel = new byte[w * h * 4]; }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            piksel[i] = Bayt(c.r); piksel[i + 1] = Bayt(c.g); piksel[i + 2] = Bayt(c.b); piksel[i + 3] = Bayt(c.a);
        }
        static byte Bayt(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255);
        public void Apply() { }

        /// <summary>Rows run bottom-up in Unity and top-down in the file, so they are turned over.</summary>
        public byte[] EncodeToJPG(int kalite = 75)
        {
            var ters = new byte[piksel.Length];
            int satir = width * 4;
            for (int y = 0; y < height; y++) Buffer.BlockCopy(piksel, y * satir, ters, (height - 1 - y) * satir, satir);
            using var m = new MemoryStream();
            new ImageWriter().WriteJpg(ters, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, m, kalite);
            return m.ToArray();
        }

        internal static Texture2D PngOku(byte[] veri)
        {
            var r = ImageResult.FromMemory(veri, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            var t = new Texture2D(r.Width, r.Height);
            int satir = r.Width * 4;
            for (int y = 0; y < r.Height; y++) Buffer.BlockCopy(r.Data, y * satir, t.piksel, (r.Height - 1 - y) * satir, satir);
            return t;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int antiAliasing = 1;
        public RenderTexture(int w, int h, int derinlik) { width = w; height = h; }
    }

    public static class ScreenCapture
    {
        /// <summary>A blank screen-sized texture: nothing is drawn.</summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> degerler = new Dictionary<string, object>();
        readonly HashSet<string> anahtarlar = new HashSet<string>();
        internal Material() { }
        public Material(Material kaynak)
        {
            if (kaynak is null) throw new ArgumentNullException(nameof(kaynak));
            name = kaynak.name;
            degerler = new Dictionary<string, object>(kaynak.degerler);
            anahtarlar = new HashSet<string>(kaynak.anahtarlar);
        }
        public Texture mainTexture { get => degerler.TryGetValue("_MainTex", out var t) ? t as Texture : null; set => SetTexture("_MainTex", value); }
        public void SetTexture(string ad, Texture t) => degerler[ad] = t;
        public void SetColor(string ad, Color c) => degerler[ad] = c;
        public void SetFloat(string ad, float f) => degerler[ad] = f;
        public float GetFloat(string ad) => degerler.TryGetValue(ad, out var f) && f is float r ? r : 0;
        /// <summary>
        /// This is true only for names set through the setters here, whereas Unity answers from the
        /// material's shader.
        /// </summary>
        public bool HasProperty(string ad) => degerler.ContainsKey(ad);
        public void EnableKeyword(string k) => anahtarlar.Add(k);
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1, range = 10, spotAngle = 30;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Light sun { get; set; }
        public static Material skybox { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class GL { public static void Clear(bool derinlik, bool renk, Color c) { } }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 m, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawWireSphere(Vector3 m, float r) { }
    }

    public class Font : Object
    {
        public static event Action<Font> textureRebuilt;
        public Material material { get; } = new Material { name = "Font Material" };
        /// <summary>
        /// Only the first name is kept, the size is ignored and the texture is a blank 1x1, unlike
        /// Unity, which rasterises glyphs from the OS font.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string[] adlar, int boy)
        {
            var f = new Font { name = adlar.Length > 0 ? adlar[0] : "" };
            f.material.mainTexture = new Texture2D(1, 1);
            return f;
        }
        public void RequestCharactersInTexture(string s, int boy, FontStyle stil) { }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public TextAnchor anchor;
        public TextAlignment alignment;
        public float characterSize = 1;
        public int fontSize;
        public Color color = Color.white;
        public FontStyle fontStyle;
        public Font font;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { public RenderMode renderMode; }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin, anchorMax, offsetMin, offsetMax;
    }

    /// <summary>Keeps the state it was last told to play, and its speed.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public AnimatorCullingMode cullingMode;
        public string Oynanan { get; private set; } = "";
        public void Play(string durum, int katman = -1, float an = float.NegativeInfinity) => Oynanan = durum;
        public void CrossFadeInFixedTime(string durum, float sure) => Oynanan = durum;
    }

    /// <summary>Reads the Resources folder beside the program; a missing file gives null.</summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> yuklenen = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string yol) where T : Object
        {
            if (yuklenen.TryGetValue((typeof(T), yol), out var o)) return (T)o;
            string dosya = Path.Combine(AppContext.BaseDirectory, "Resources", yol);
            string ad = Path.GetFileName(yol);
            // A .mat or .prefab file is only checked for existence and gives an empty material or
            // object, whereas Unity loads the saved asset.
            if (typeof(T) == typeof(Material) && File.Exists(dosya + ".mat")) o = new Material { name = ad };
            else if (typeof(T) == typeof(GameObject) && File.Exists(dosya + ".prefab")) o = new GameObject(ad, false);
            else if (typeof(T) == typeof(Texture2D) && File.Exists(dosya + ".png")) { o = Texture2D.PngOku(File.ReadAllBytes(dosya + ".png")); o.name = ad; }
            else if (typeof(T) == typeof(AudioClip) && File.Exists(dosya + ".wav")) o = WavOku(File.ReadAllBytes(dosya + ".wav"), ad);
            return (T)(yuklenen[(typeof(T), yol)] = o);
        }

        /// <summary>The clip's length from its fmt and data chunks.</summary>
        static AudioClip WavOku(byte[] v, string ad)
        {
            int saniyeBayt = 0, veri = 0;
            for (int i = 12; i + 8 <= v.Length; i += 8 + BitConverter.ToInt32(v, i + 4))
            {
                string parca = System.Text.Encoding.ASCII.GetString(v, i, 4);
                if (parca == "fmt ") saniyeBayt = BitConverter.ToInt32(v, i + 16);
                if (parca == "data") veri = BitConverter.ToInt32(v, i + 4);
            }
            // Only the length is set (data bytes over the byte rate), and no samples are kept,
            // unlike a Unity clip.
            return new AudioClip { name = ad, length = saniyeBayt > 0 ? (float)veri / saniyeBayt : 0 };
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

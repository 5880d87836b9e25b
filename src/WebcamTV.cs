/*
 * Builds nine disabled cameras that share one 768x432 render texture, each with its own viewport
 * cell. Roughly every 0.12 seconds, LateUpdate clears the texture and renders one camera per
 * active character, framed from in front of the face. The texture feeds both the base and emission
 * maps of yuzey's material.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Karakterlerin yüzlerini 3x3 ızgarada tek bir ekrana çizen webcam TV.
public class WebcamTV : MonoBehaviour
{
    public Renderer yuzey;
    private RenderTexture rt;
    private readonly List<Camera> kameralar = new List<Camera>();
    private List<Karakter> kisiler;
    private float sonraki;
    private const int SUTUN = 3, SATIR = 3;

    private void Start()
    {
        // The texture gets a 16-bit depth buffer.
        rt = new RenderTexture(768, 432, 16) { name = "webcam_tv" };
        for (int i = 0; i < SUTUN * SATIR; i++)
        {
            var go = new GameObject("webcam" + i);
            go.transform.SetParent(transform, false);
            var c = go.AddComponent<Camera>();
            c.targetTexture = rt;
            c.enabled = false;                 // Render() elle çağrılıyor
            c.fieldOfView = 30f; c.nearClipPlane = 0.05f; c.farClipPlane = 6f;
            // int.MaxValue has every bit set except the top one, so layer 31 is not drawn.
            c.cullingMask = int.MaxValue;
            // Row 0 is at the top because y is flipped. For i = 4, x = 1 and y = 1, giving a rect
            // at about (0.337, 0.339) sized 0.325 by 0.321; the small offsets leave gaps between
            // cells.
            int x = i % SUTUN, y = i / SUTUN;
            c.rect = new Rect((float)x / SUTUN + 0.004f,
                              1f - (y + 1f) / SATIR + 0.006f,
                              1f / SUTUN - 0.008f, 1f / SATIR - 0.012f);
            c.clearFlags = CameraClearFlags.SolidColor;
            c.backgroundColor = new Color(0.10f, 0.10f, 0.12f);
            kameralar.Add(c);
        }
        if (yuzey != null)
        {
            // This uses the renderer's own material instance.
            var m = yuzey.material;
            m.SetTexture("_BaseMap", rt);
            m.SetColor("_BaseColor", new Color(0.55f, 0.55f, 0.55f));
            m.EnableKeyword("_EMISSION");
            m.SetTexture("_EmissionMap", rt);
            m.SetColor("_EmissionColor", Color.white * 0.6f);
        }
    }

    private void LateUpdate()
    {
        // sonraki starts at 0, so the first LateUpdate renders.
        if (Time.time < sonraki || Oyun.I == null) return;
        sonraki = Time.time + 0.12f;                              // ~8 fps
        kisiler = Oyun.I.karakterler.Where(k => k != null &&
            k.gameObject.activeInHierarchy).ToList();
        // The whole texture is cleared once, so unused cells and gaps show the dark colour; the
        // previous active target is then restored.
        var aktif = RenderTexture.active;
        RenderTexture.active = rt;
        GL.Clear(true, true, new Color(0.02f, 0.02f, 0.03f));
        RenderTexture.active = aktif;
        for (int i = 0; i < kameralar.Count; i++)
        {
            // Cells beyond the character count stay blank; characters past the ninth in list order
            // are not shown.
            if (i >= kisiler.Count) continue;
            var k = kisiler[i];
            var c = kameralar[i];
            // göz hizasına yakın, önüne bakan bir kadraj
            var baz = k.Kafa.position + Vector3.up * 0.13f * k.transform.lossyScale.y;
            var yon = k.transform.forward;
            // The camera sits 0.9 units along the character's forward, slightly higher, looking
            // back at that point.
            c.transform.position = baz + yon * 0.9f + Vector3.up * 0.05f;
            c.transform.rotation = Quaternion.LookRotation(baz - c.transform.position);
            c.Render();
        }
    }
}

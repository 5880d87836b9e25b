/*
 * Third-person follow camera on a Camera component, positioned every frame in LateUpdate. A
 * cinematic flag overrides everything and flies through the fixed shots in Planlar. Otherwise the
 * camera orbits the target using mouse yaw, pitch and scroll, and pulls in when a sphere cast hits
 * a wall. While EkranaOdaklan has set a screen, odakT blends the camera toward a fixed view of
 * that screen; the blend reverses after EkrandanCik. The static Ana is how other code reaches the
 * camera.
 */
using UnityEngine;
using UnityEngine.InputSystem;

// Üçüncü şahıs izometrik-yakın kamera.
public class Kamera : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static Kamera Ana;
    public Transform hedef;
    public float mesafe = 3.2f, pitch = 14f, yaw;
    /// <summary>
    /// Actual orbit distance after wall clamping; it can be shorter than mesafe.
    /// </summary>
    private float mevcutMesafe = 3.2f;
    public LayerMask engel = ~0;

    private Ekran odak;
    private Ekran sonOdak;
    private float odakT;          // 0 serbest, 1 ekrana odaklı
    /// <summary>
    /// Smoothed look-at point that trails the target's eye height, so jumps in the target's
    /// position are softened.
    /// </summary>
    private Vector3 yumusakHedef;

    public Camera cam;

    void Awake()
    {
        Ana = this;
        cam = GetComponent<Camera>();
    }

    public void EkranaOdaklan(Ekran e) { odak = e; }
    public void EkrandanCik() { odak = null; }
    public bool EkranModu => odak != null;

    public void HedefDegis(Transform t, bool aninda = false)
    {
        hedef = t;
        if (aninda && t != null)
        {
            // Snapping the smoothed point avoids a visible sweep from the old target; 1.45 matches
            // the standing eye height used in LateUpdate.
            yumusakHedef = t.position + Vector3.up * 1.45f;
        }
    }

    // SİNEMA KAMERASI — 9 saniyede bir saklı noktalara dalıyor
    public bool sinema;
    private float sinemaT;

    /// <summary>
    /// Each shot lasts 9 s and the shots cycle in row order; for example, sinemaT = 20 gives i = 2
    /// and u ≈ 0.22. SmoothStep eases the move at both ends of the shot.
    /// </summary>
    void Sinema()
    {
        float sure = 9f;
        sinemaT += Time.deltaTime;
        int i = (int)(sinemaT / sure) % Planlar.GetLength(0);
        float u = (sinemaT % sure) / sure;
        float k = Mathf.SmoothStep(0, 1, u);
        sinemaPlan = i;
        transform.position = Vector3.Lerp(Planlar[i, 0], Planlar[i, 1], k);
        transform.rotation = Quaternion.LookRotation(Planlar[i, 2] - transform.position);
        cam.fieldOfView = 50f;
    }
    /// <summary>
    /// Stays -1 until the cinematic runs, then holds the index of the current shot.
    /// </summary>
    public int sinemaPlan = -1;

    // [nereden, nereye, bakılan nokta] — hepsi haritanın içinde
    public static readonly Vector3[,] Planlar = {
        { new Vector3(30f,11f,-22f), new Vector3(22f,7f,-26f),  new Vector3(7f,2f,3f) },      // HOL’a kuş
        { new Vector3(8.6f,2f,1f),  new Vector3(7.6f,1.6f,6.6f), new Vector3(2.5f,0.9f,4.2f) },// SERVER KASASI — üstten dikey alan
        { new Vector3(7.2f,5f,5.4f),new Vector3(6f,4.8f,1.6f),  new Vector3(0.8f,4.1f,2.8f) }, // KÖŞE PC’ye çık
        { new Vector3(12f,2.4f,-14f),new Vector3(1f,2f,-15.5f), new Vector3(5f,0.3f,-9.5f) },  // CAM — dış görünüm
        { new Vector3(-1f,1.8f,-17f),new Vector3(-11f,1.8f,-16f),new Vector3(-6.5f,0.6f,-12.5f)}, // DIŞARISI
        { new Vector3(8.6f,5f,7.6f), new Vector3(7f,4.8f,9.6f), new Vector3(3f,4.1f,11f) },  // ÜST KAT — lavaboya bakarken
        { new Vector3(7.6f,2f,7f),  new Vector3(6.4f,1.8f,8.2f),new Vector3(3.2f,1f,10.8f) } // LAVABO’dan oda
    };

    void LateUpdate()
    {
        // Cinematic mode skips mouse input, collision and screen blending entirely.
        if (sinema) { Sinema(); return; }
        if (hedef == null)
        {
            return;
        }

        // Fare
        var fare = Mouse.current;
        // Mouse look works only with a locked cursor and is disabled while a screen is focused.
        if (fare != null && Cursor.lockState == CursorLockMode.Locked && odak == null)
        {
            Vector2 d = fare.delta.ReadValue();
            yaw += d.x * 0.12f;
            pitch = Mathf.Clamp(pitch - d.y * 0.10f, -25f, 70f);
            // Araşla / uzaklaş
            float tek = fare.scroll.ReadValue().y;
            if (Mathf.Abs(tek) > 0.01f)
            {
                // Each scroll event moves the camera 0.4 closer or farther, regardless of the
                // scroll amount, within 1.2 to 8.
                mesafe = Mathf.Clamp(mesafe - Mathf.Sign(tek) * 0.4f, 1.2f, 8f);
            }
        }

        // Ekran moduna geçiş — haritada sıçrama yok, sadece kamera ayrılıyor
        odakT = Mathf.MoveTowards(odakT, odak != null ? 1f : 0f, Time.deltaTime * 1.4f);
        float k = Mathf.SmoothStep(0, 1, odakT);

        var kr = hedef.GetComponent<Karakter>();
        // Eye height depends on state: 1.05 when sitting, 0.8 when lying, otherwise 1.45, then
        // scaled by the target's Y scale.
        float boy = kr != null && kr.durum == Durum.Oturuyor ? 1.05f :
                    kr != null && kr.durum == Durum.Yatiyor ? 0.8f : 1.45f;
        Vector3 baz = hedef.position + Vector3.up * boy * hedef.localScale.y;

        // SERBEST KAMERA — haritanın üstünde, omuz üstü
        bool nisan = kr != null && kr.nisanda;
        if (nisan) baz += transform.right * 0.55f;          // omuz üstü — nişan takibi netleşsin
        // Using 1 - exp(-dt*10) keeps the smoothing rate the same at any frame rate.
        yumusakHedef = Vector3.Lerp(yumusakHedef, baz,
                       1f - Mathf.Exp(-Time.deltaTime * 10f));

        // Direction from the look-at point out to the camera.
        Vector3 yon = Quaternion.Euler(pitch, yaw, 0) * Vector3.back;
        // Nişandayken kamera yaklaşıyor

        // Duvar engeli
        float hedefMesafe = nisan ? 1.4f : mesafe;
        // If a wall blocks the path, the camera stops 0.05 short of the hit but never closer than
        // 0.5; a hit at 1.0 gives 0.95.
        if (Physics.SphereCast(yumusakHedef, 0.22f, yon, out var h, hedefMesafe, engel, QueryTriggerInteraction.Ignore))
        {
            hedefMesafe = Mathf.Max(0.5f, h.distance - 0.05f);
        }
        // Engel kaybolunca yavaşça geri açılsın
        mevcutMesafe = hedefMesafe < mevcutMesafe ? hedefMesafe
                       : Mathf.Lerp(mevcutMesafe, hedefMesafe, Time.deltaTime * 4f);

        Vector3 serbest = yumusakHedef + yon * mevcutMesafe;
        Quaternion serbestRot = Quaternion.LookRotation(yumusakHedef - serbest);

        // Serbest ve ekran arasında yumuşak geçiş
        if (k > 0.001f && (odak != null || odakT > 0))
        {
            // Çıkışta son odak ekranına bakmaya devam et
            Ekran hedefE = odak != null ? odak : sonOdak;
            if (odak != null) sonOdak = odak;
            if (hedefE != null)
            {
                Vector3 dEnt = hedefE.transform.position;
                // The screen view sits izlemeMesafesi along the screen's negative forward axis,
                // 0.05 higher, and looks at the screen's centre.
                Vector3 dPos = hedefE.transform.position
                               - hedefE.transform.forward * hedefE.izlemeMesafesi + Vector3.up * 0.05f;
                transform.position = Vector3.Lerp(serbest, dPos, k);
                transform.rotation = Quaternion.Slerp(serbestRot,
                    Quaternion.LookRotation(dEnt - dPos), k);
                // The field of view narrows from 55 to 42 as the blend completes.
                cam.fieldOfView = Mathf.Lerp(55f, 42f, k);
                return;
            }
        }

        transform.position = serbest;
        transform.rotation = serbestRot;
        cam.fieldOfView = 55f;
    }
}

/*
 * Rocks a swing seat around its local X axis, swaying wider and fading in a chain sound while any
 * attached seat is occupied.
 */
using UnityEngine;

public class Salincak : MonoBehaviour
{
    public Transform oturak;
    public Koltuk[] koltuklar;
    Quaternion bas;
    float faz;
    AudioSource zincir;

    void Start()
    {
        if (oturak == null) oturak = Yardim.Bul(transform, "nc_salincak_oturak");
        if (oturak == null) return;
        bas = oturak.localRotation;
        zincir = Yardim.Dongu(gameObject, "salincak", 0f, 8f, true);
        // Seats are reparented with their world pose kept, so they ride the rocking seat.
        foreach (var k in koltuklar) if (k) k.transform.SetParent(oturak, true);
    }

    void Update()
    {
        if (oturak == null) return;
        bool biriVar = false;
        foreach (var k in koltuklar) if (k && k.dolu != null) biriVar = true;
        float egim = biriVar ? 9f : 2f;
        if (zincir) zincir.volume = Mathf.MoveTowards(zincir.volume, biriVar ? 0.35f : 0f, Time.deltaTime * 0.5f);
        // Phase grows by 1.6 rad/s, giving a full sway about every 3.9 s; the angle reaches ±9°
        // when occupied and ±2° when empty.
        faz += Time.deltaTime * 1.6f;
        oturak.localRotation = bas * Quaternion.AngleAxis(Mathf.Sin(faz) * egim, Vector3.right);
    }
}

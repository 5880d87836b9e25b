/*
 * Door that swings its kanat around the local Y axis between closed and aciAcik degrees. Each
 * frame the target angle is recomputed from a proximity check and the manual toggle, and the
 * current angle eases toward it.
 */
using UnityEngine;

// Kapı. Yakınına bir karakter gelince açılır, herkes uzaklaşınca kapanır.
// "Kapıyı Aç" paneli aynı şeyi elle de yapıyor.
public class Kapi : Etkilesim
{
    public Transform kanat;
    public float aciAcik = 100f;
    public bool otomatik = true;
    float aci, hedef;
    bool elleAcik;
    float sonSes;

    void Update()
    {
        bool dev = false;
        if (otomatik && Oyun.I != null)
        {
            foreach (var k in Oyun.I.karakterler)
            {
                if (k == null || !k.gameObject.activeInHierarchy) continue;
                // Comparing squared distance avoids a square root.
                if ((k.transform.position - transform.position).sqrMagnitude < 4.84f) // 2.2 m
                {
                    dev = true;
                    break;
                }
            }
        }
        float h = (dev || elleAcik) ? aciAcik : 0f;
        // The sound plays only when the target changes and 0.6 s have passed since the last one;
        // hedef updates anyway, so a change inside that window stays silent.
        if (h != hedef && Time.time - sonSes > 0.6f)
        {
            Yardim.Cal(h > 0 ? "kapi_ac" : "kapi_kapa", transform.position, 0.5f, Random.Range(0.95f, 1.05f), 12f);
            sonSes = Time.time;
        }
        hedef = h;
        aci = Mathf.Lerp(aci, hedef, Time.deltaTime * 5f);
        if (kanat != null) kanat.localRotation = Quaternion.Euler(0, aci, 0);
    }

    public override void Kullan(Karakter k)
    {
        // A manually opened door stays open whatever the proximity, until it is used again.
        elleAcik = !elleAcik;
    }

    // Kapı çalma sesi
    public void Cal() { Yardim.Cal("kapi_cal", transform.position, 0.9f, 1f, 30f); }
}

/*
 * Adds a looping sound to its own object at Start, using the clip, volume and distance set here.
 */
using UnityEngine;

public class SesKaynagi : MonoBehaviour
{
    public string klip;
    public float ses = 0.4f;
    public float uzaklik = 10f;
    /// <summary>
    /// Returns this for chaining; it has to run before Start to take effect.
    /// </summary>
    public SesKaynagi Ayarla(string k, float s, float u)
    {
        klip = k; ses = s; uzaklik = u; return this;
    }
    private void Start() { Yardim.Dongu(gameObject, klip, ses, uzaklik); }
}

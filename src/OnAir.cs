using UnityEngine;

/// <summary>Yayın PC'sinin üstündeki CANLI yazısının ışığını titretir.</summary>
public class OnAir : MonoBehaviour
{
    public Renderer r;
    public Light l;

    void Update()
    {
        // s swings between 0.5 and 1.0 about every 1.57 s, so intensity runs 0.6 to 1.2.
        float s = 0.75f + 0.25f * Mathf.Sin(Time.time * 4f);
        if (l) l.intensity = 1.2f * s;
    }
}

using System;
using UnityEngine;

/// <summary>
/// -fps argümanıyla açılınca her 5 saniyede bir ortalama FPS'i loga yazar.
/// </summary>
public class FpsOlcer : MonoBehaviour
{
    float t;
    int n;

    bool acik;

    void Start()
    {
        acik = System.Array.IndexOf(Environment.GetCommandLineArgs(), "-fps") >= 0;
    }

    void Update()
    {
        if (!acik) return;
        // Uses unscaled time so a changed Time.timeScale does not skew the average.
        t += Time.unscaledDeltaTime;
        n++;
        if (t < 5f) return;
        // For example, 300 frames in 5.0 s logs "FPS 60.0".
        Debug.Log($"FPS {n / t:0.0}");
        t = 0;
        n = 0;
    }
}

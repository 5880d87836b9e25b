using System.IO;
using UnityEngine;

/// <summary>
/// Tanıtım videosu kaydedici.
/// Komut satırı: -kayit SANIYE -kayitdir KLASOR
/// Sabit kare hızıyla her kareyi JPG olarak yazar; süre bitince çıkar.
/// </summary>
public class Kayitci : MonoBehaviour
{
    float sure;
    string klasor;
    int kare;

    void Start()
    {
        var args = System.Environment.GetCommandLineArgs();
        // Stops one short of the end so args[i + 1] always exists; a flag given as the last
        // argument is ignored.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "-kayit") float.TryParse(args[i + 1],
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out sure);
            if (args[i] == "-kayitdir") klasor = args[i + 1];
        }
        // Without both a positive duration and a folder the recorder turns itself off and nothing
        // is written.
        if (sure <= 0 || string.IsNullOrEmpty(klasor)) { enabled = false; return; }
        Directory.CreateDirectory(klasor);
        // Game time advances exactly 1/30 s per frame however slowly frames are saved.
        Time.captureFramerate = 30;
        StartCoroutine(Kaydet());
    }

    System.Collections.IEnumerator Kaydet()
    {
        yield return new WaitForSeconds(1f);
        // For example, 10 seconds gives 300 frames.
        int toplam = Mathf.RoundToInt(sure * 30f);
        while (kare < toplam)
        {
            yield return new WaitForEndOfFrame();
            var tex = ScreenCapture.CaptureScreenshotAsTexture();
            // The quoted k is a literal, so frame 5 becomes k00005.jpg.
            File.WriteAllBytes(Path.Combine(klasor, kare.ToString("'k'00000") + ".jpg"),
                tex.EncodeToJPG(88));
            Destroy(tex);
            kare++;
        }
        Application.Quit();
    }
}

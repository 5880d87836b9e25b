/*
 * Records the audio passing through this object's filter chain as 16-bit samples and saves them as
 * a PCM WAV file. Recording only starts when the command line holds "-seskaydi" followed by a
 * path. The file is written once, either 90 seconds of real time after Start or on quit, whichever
 * comes first. OnAudioFilterRead runs on the audio thread, so both the sample append and the later
 * copy lock the same list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SesKaydedici : MonoBehaviour
{
    private readonly List<short> ornek = new List<short>();
    private string yol;
    private int kanal = 2, hz = 48000;
    private bool acik;
    private float bitis;
    private void Start()
    {
        var argumanlar = Environment.GetCommandLineArgs();
        // The loop stops one short of the end so a path value always follows the flag; if the flag
        // repeats, the last one wins.
        for (int i = 0; i < argumanlar.Length - 1; i++)
            if (argumanlar[i] == "-seskaydi") yol = argumanlar[i + 1];
        // Without a path, acik stays false, so no samples are kept and neither Update nor
        // OnApplicationQuit writes.
        if (string.IsNullOrEmpty(yol)) { enabled = false; return; }
        hz = AudioSettings.outputSampleRate;
        acik = true;
        bitis = Time.realtimeSinceStartup + 90f;
    }
    private void OnAudioFilterRead(float[] veri, int kanallar)
    {
        if (!acik) return;
        // The WAV header uses the channel count from the last callback.
        kanal = kanallar;
        // Clamping keeps values outside -1..1 from overflowing a short; 0.5 becomes 16383 after
        // truncation.
        lock (ornek) foreach (var v in veri) ornek.Add((short)Mathf.Clamp(v * 32767f, -32768f, 32767f));
    }
    private void Update() { if (acik && Time.realtimeSinceStartup > bitis) Yaz(); }
    private void OnApplicationQuit() { if (acik) Yaz(); }
    private void Yaz()
    {
        // Clearing the flag first stops further appends and keeps a second trigger from writing
        // again.
        acik = false;
        short[] s;
        lock (ornek) s = ornek.ToArray();
        using (var w = new BinaryWriter(File.Create(yol)))
        {
            w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size is 36 header bytes plus the data bytes; 1000 samples give 2036.
            w.Write(36 + s.Length * 2);
            w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)kanal); w.Write(hz);
            // Byte rate and block align for 16-bit samples; at 48000 Hz stereo this is 192000 and
            // 4.
            w.Write(hz * kanal * 2); w.Write((short)(kanal * 2)); w.Write((short)16);
            w.Write(System.Text.Encoding.ASCII.GetBytes("data"));
            w.Write(s.Length * 2);
            foreach (short v in s) w.Write(v);
        }
        Debug.Log("SES KAYDI yazildi " + yol);
    }
}

/*
 * Runs the launcher Baslat.dll as a separate dotnet process, passing a mode flag and a script of
 * "bekle" lines on standard input, and then inspects what it printed or wrote. Baslat collects
 * standard output and fails on any standard error output. Ekranlar cuts the output into timed
 * screens at each "---- " header line. The tests then check the order and timing of names or
 * notifications on those screens, or the files produced by the recording modes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>Komut satırı kipleri: başlatıcı kendi argümanları ve girdisiyle süreç olarak çalışır.</summary>
public class KomutSatiriTestleri
{
    static (string cikti, string hata) Baslat(string arguman, string girdi)
    {
        // The working directory is the test output directory, so "Baslat.dll" resolves relative to
        // it.
        var bilgi = new ProcessStartInfo("dotnet", "Baslat.dll " + arguman)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8, StandardErrorEncoding = Encoding.UTF8,
        };
        using var p = Process.Start(bilgi);
        // Both output streams are read asynchronously before any input is written, so the child
        // cannot stall on a full pipe while the test is still writing.
        var cikti = p.StandardOutput.ReadToEndAsync();
        var hata = p.StandardError.ReadToEndAsync();
        // Closing stdin signals the end of the script. An IOException while writing is ignored, so
        // a child that has already closed its input does not fail the test here.
        try { p.StandardInput.Write(girdi); p.StandardInput.Close(); } catch (IOException) { }
        // The timeout is 300000 ms, that is, five minutes.
        Assert.True(p.WaitForExit(300000));
        Assert.Equal("", hata.Result);
        return (cikti.Result, hata.Result);
    }

    /// <summary>
    /// Bekle(3) gives "bekle 1\nbekle 1\nbekle 1\n"; adim sets the step, as in "bekle 0.1".
    /// </summary>
    static string Bekle(int kez, string adim = "1") => string.Concat(Enumerable.Repeat($"bekle {adim}\n", kez));

    /// <summary>Her komuttan sonra basılan ekranlar: zaman ve satırlar.</summary>
    static List<(float zaman, List<string> satirlar)> Ekranlar(string cikti)
    {
        var l = new List<(float, List<string>)>();
        foreach (var s in cikti.Split('\n'))
            if (s.StartsWith("---- ")) l.Add((float.Parse(s.Split(' ')[1], CultureInfo.InvariantCulture), new List<string>()));
            else if (l.Count > 0) l[^1].Item2.Add(s);
        return l;
    }

    /// <summary>
    /// Screen lines that exactly equal one of these names mark whose name is shown.
    /// </summary>
    static readonly string[] Adlar = { "Elraenn", "Eldadex", "Mustafa", "Taner Abi", "Eray", "Enis", "Cordiseps", "Rraenee", "Quavenix" };

    [Fact]
    public void OtopilotKamerayi14ile20SaniyedeBirBaskaSakineGecirir()
    {
        // 120 one-second waits give about two minutes of autopilot.
        var ekranlar = Ekranlar(Baslat("-otopilot", Bekle(120)).cikti);
        var gecisler = new List<(float zaman, string ad)>();
        foreach (var (zaman, satirlar) in ekranlar)
        {
            var ad = satirlar.FirstOrDefault(Adlar.Contains);
            // Records a switch only when the first matching name on a screen differs from the
            // previous recorded one.
            if (ad != null && (gecisler.Count == 0 || gecisler[^1].ad != ad)) gecisler.Add((zaman, ad));
        }
        Assert.InRange(gecisler[0].zaman, 16, 17.01f);
        Assert.True(gecisler.Select(g => g.ad).Distinct().Count() >= 2);
        // The first switch must fall between 16 and 17.01 s, at least two different names must
        // appear, and consecutive switches must be at least 13 s apart.
        for (int i = 1; i < gecisler.Count; i++) Assert.True(gecisler[i].zaman - gecisler[i - 1].zaman >= 13);
    }

    [Fact]
    public void VitrinAdimlariniSiraylaOynar_SenaryoVeYonetmenKapali()
    {
        // Bildirimler 5 sn görünür ama yenisi hemen yerini alabilir; saniyede on kez bakılır.
        var ekranlar = Ekranlar(Baslat("-vitrin", Bekle(2320, "0.1")).cikti);
        // If no screen contains the line, FirstOrDefault yields the default tuple with time 0. A
        // missing step therefore fails the ordering check below.
        float Ilk(string s) => ekranlar.FirstOrDefault(e => e.satirlar.Contains(s)).zaman;
        // 2320 waits of 0.1 s cover 232 s.
        var adimlar = new[]
        {
            "Noluyo Ya geldi: Fırat ve Ceyda vlog çekiyor!", "Havuz partisi! Havlu 50 TL, şezlong 5000 TL.",
            "Salon TV'sinde: Maymun Aklı videosu", "Bu akşamın listesi tamam! Limon Tayfa onur üyesi oldun.",
        }.Select(Ilk).ToList();
        // The first step must come after 18 s and each later step strictly after the one before;
        // the failure message lists all the times.
        Assert.True(adimlar[0] > 18 && adimlar.Zip(adimlar.Skip(1)).All(a => a.First < a.Second), string.Join(" ", adimlar));
        var satirlar = ekranlar.Where(e => e.zaman > 19).SelectMany(e => e.satirlar).ToList();
        // After 19 s, no automatic scenario or director notification may appear.
        foreach (var yok in new[] { "Kapıda DHL kuryesi", "Mustafa tornavidayı aldı", "Akşam yemeği", "Gece oldu, şömine yanıyor",
            "Kapı çaldı: yan komşu", "Kura çekiliyor", "Limon Tayfa kamp gecesi", "Yemek Savaşları başladı! Şef Elraenn, asistan Eray.",
            "Pizza geldi! Herkes mutfağa.", "Enis'e yine patates cezası.", "Bahçede kamp ateşi yandı. Limon Tayfa toplanıyor." })
            Assert.DoesNotContain(yok, satirlar);
        Assert.DoesNotContain(satirlar, s => s.StartsWith("Bu akşamın listesi  "));
    }

    [Fact]
    public void KayitOtuzJpegYazarVeKendiBiter()
    {
        // A fresh folder name from a GUID keeps runs apart; the folder is deleted at the end.
        var klasor = Path.Combine(Path.GetTempPath(), "kayit_" + Guid.NewGuid().ToString("N"));
        var ekranlar = Ekranlar(Baslat($"-kayit 1 -kayitdir {klasor}", "bekle 3\n").cikti);
        var dosyalar = Directory.GetFiles(klasor).OrderBy(f => f).ToList();
        // Expects exactly k00000.jpg to k00029.jpg. Each file must start with FF D8, the JPEG
        // start-of-image marker.
        Assert.Equal(Enumerable.Range(0, 30).Select(i => Path.Combine(klasor, $"k{i:00000}.jpg")), dosyalar);
        Assert.All(dosyalar, f => Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(f).Take(2)));
        // Only one screen may be printed, and its time must be below 2.5 s, even though the script
        // asks for 3 s.
        Assert.True(ekranlar.Single().zaman < 2.5f);
        Directory.Delete(klasor, true);
    }

    [Fact]
    public void SesKaydiCikistaGecerliBirWavYazar()
    {
        var dosya = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
        Assert.Contains("SES KAYDI yazildi " + dosya, Baslat("-seskaydi " + dosya, "bekle 2\n").cikti);
        var v = File.ReadAllBytes(dosya);
        File.Delete(dosya);
        Assert.Equal("RIFF", Encoding.ASCII.GetString(v, 0, 4));
        Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(v, 8, 8));
        // The RIFF size field must equal the file length minus the 8 header bytes.
        Assert.Equal(v.Length - 8, BitConverter.ToInt32(v, 4));
        // Format 1 (PCM), two channels, 48000 Hz and 16 bits per sample, with the data chunk at
        // offset 36.
        Assert.Equal((short)1, BitConverter.ToInt16(v, 20));
        Assert.Equal((short)2, BitConverter.ToInt16(v, 22));
        Assert.Equal(48000, BitConverter.ToInt32(v, 24));
        Assert.Equal((short)16, BitConverter.ToInt16(v, 34));
        Assert.Equal("data", Encoding.ASCII.GetString(v, 36, 4));
        // The data size is 2 s × 48000 × 2 channels × 2 bytes = 384000.
        Assert.Equal(2 * 48000 * 2 * 2, BitConverter.ToInt32(v, 40));
    }

    [Fact]
    public void FpsBesSaniyedeBirYazilir()
    {
        var cikti = Baslat("-fps", "bekle 11\n").cikti;
        // With one FPS line every 5 s, 11 s of waiting yields exactly two "FPS 60.0" lines.
        Assert.Equal(2, cikti.Split('\n').Count(s => s == "FPS 60.0"));
    }
}

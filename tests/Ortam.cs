using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Her test başlatıcının kurduğu taze sahneyle başlar ve kullanıcı gibi sürer: tuşlar ve fare
/// Input System'den, kareler kare çalıştırıcıdan. Bir betik hata fırlatırsa test düşer.
/// </summary>
public abstract class Ortam : IDisposable
{
    readonly StringWriter hatalar = new StringWriter();
    readonly TextWriter eskiHata = Console.Error;

    protected Ortam()
    {
        Console.SetError(hatalar);
        Kur();
    }

    protected static void Kur()
    {
        Motor.Sifirla();
        // Betiklerin statik durumu bir sahneden ötekine taşınmasın.
        Hedef.Skor = 0;
        Chat.HizCarpani = 1;
        Balon.Hepsi.Clear();
        foreach (var ad in new[] { "mesajlar", "bekleyen" }) ((List<string>)ChatAlani(ad).GetValue(null)).Clear();
        ChatAlani("sonraki").SetValue(null, 0f);
        ChatAlani("izleyiciSayi").SetValue(null, 0);
        Sahne.Kur();
        Kare();
        UnityEngine.Random.InitState(11);
    }

    public void Dispose()
    {
        Console.SetError(eskiHata);
        Assert.Equal("", hatalar.ToString());
    }

    protected static Oyun O => Oyun.I;
    protected static void Kare(float s = 0) => Program.Calistir(new List<Key>(), false, false, Vector2.zero, Vector2.zero, s);
    protected static void Bas(params Key[] k) => Tut(0, k);
    protected static void Tut(float s, params Key[] k) => Program.Calistir(k, false, false, Vector2.zero, Vector2.zero, s);
    protected static void Fare(bool sol, bool sag, float s = 0, float dy = 0) => Program.Calistir(new List<Key>(), sol, sag, new Vector2(0, dy), Vector2.zero, s);

    protected static Karakter Kisi(string kimlik) => O.karakterler.First(k => k.kimlik == kimlik);
    protected static T Bul<T>(string ad) where T : Component => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None).First(x => x.name == ad);
    protected static IEnumerable<string> Ekran => GUI.Etiketler.Select(e => e.yazi);
    protected static bool Ekranda(string s) => Ekran.Any(e => e.Contains(s));
    protected static bool Gorev(string yazi) => Ekran.Contains("✓  " + yazi);

    /// <summary>Koşul tutana dek (en çok s saniye) kare çalıştırır.</summary>
    protected static bool Bekle(Func<bool> kosul, float s)
    {
        for (float t = Time.time + s; !kosul(); Kare())
            if (Time.time > t) return false;
        return true;
    }

    /// <summary>Dışarıdaysa içeri alır, emote bitene dek bekler; oturuyorsa, yatıyorsa ya da bir işteyse serbest bırakır.</summary>
    protected static Karakter Serbest(Karakter k, Vector3? yer = null, float yon = 0)
    {
        if (!k.gameObject.activeSelf) k.gameObject.SetActive(true);
        if (k.durum == Durum.Emote) Assert.True(Bekle(() => k.durum != Durum.Emote, 13), k.kimlik + " " + k.durum);
        if (k.durum == Durum.Aktivite || k.durum == Durum.AktiviteyeGidiyor) k.AktiviteBitir();
        if (k.durum == Durum.KoltugaGidiyor) { k.KontrolAl(); k.KontrolBirak(); }
        if (k.durum == Durum.Oturuyor || k.durum == Durum.Yatiyor) { k.KalkmayaBasla(); Assert.True(Bekle(() => k.durum == Durum.Serbest, 3), k.kimlik + " " + k.durum); }
        if (yer != null) k.Isinla(yer.Value, yon);
        return k;
    }

    /// <summary>Menüden rakamla seçer, serbest bırakır ve istenen yere koyar.</summary>
    protected static Karakter Oyna(string kimlik, Vector3? yer = null, float yon = 0)
    {
        var k = Kisi(kimlik);
        if (!k.gameObject.activeSelf) k.gameObject.SetActive(true);
        Bas(Key.Digit1 + O.karakterler.Where(x => x.gameObject.activeInHierarchy).ToList().IndexOf(k));
        Assert.Same(k, O.aktif);
        Serbest(k, yer, yon);
        Kare(0.5f);
        return k;
    }

    /// <summary>
    /// Oyuncudan başka herkesi kaldırıp evin dışına dizer ve 25 sn orada tutar: yakındaki biri E'yi
    /// sohbete çevirmesin, kapıyı açmasın.
    /// </summary>
    protected static void Uzaklastir()
    {
        int i = 0;
        foreach (var k in O.karakterler.Where(k => !k.oyuncu && k.gameObject.activeInHierarchy).ToList())
        {
            var yer = new Vector3(-3, 0, 4 + 1.5f * i++);
            Serbest(k, yer);
            k.GitVeBekle(yer);
        }
    }

    /// <summary>Chat'in bütün panellerin paylaştığı gizli statik alanı.</summary>
    protected static FieldInfo ChatAlani(string ad) => typeof(Chat).GetField(ad, BindingFlags.Static | BindingFlags.NonPublic);

    protected static object Alan(object o, string ad) => o.GetType().GetField(ad, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    protected static void Alan(object o, string ad, object deger) => o.GetType().GetField(ad, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, deger);
}

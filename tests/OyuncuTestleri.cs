/*
 * xUnit tests that drive the Unity scene through the Ortam base class. Each test picks or places a
 * character, advances time, presses or holds keys, and then checks the screen text, the active
 * character, the camera target, character state and task progress. The tests cover the character
 * menu, walking, switching, seats and beds, activities, conversation and emotes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Oyuncunun kendi işleri: menü, yürüme, geçiş, koltuk, aktivite, sohbet, emote.</summary>
public class OyuncuTestleri : Ortam
{
    [Fact]
    public void MenuGorunenleriListelerVeRakamOyuncuyuVerir()
    {
        Kare(1);
        var gorunen = O.karakterler.Where(k => k.gameObject.activeInHierarchy).ToList();
        Assert.Contains("ELRAENN'İN EVİ", Ekran);
        // Menu entries are numbered from 1 with two spaces before the name. For example, the
        // second visible character appears as "2  name", which is why Digit2 below selects
        // gorunen[1].
        for (int i = 0; i < gorunen.Count; i++) Assert.Contains($"{i + 1}  {gorunen[i].ad}", Ekran);
        Assert.DoesNotContain(Ekran, e => e.Contains("Fırat") || e.Contains("Ceyda"));

        Bas(Key.Digit2);
        var k = gorunen[1];
        Assert.True(k.oyuncu);
        Assert.Same(k, O.aktif);
        Assert.Same(k.transform, Kamera.Ana.hedef);
        Kare(1);
        Assert.Contains($"Artık {k.ad} sensin. Tab ile istediğin an başkasına geç.", Ekran);
        // After one frame the camera must already be within 5 units of the chosen character.
        Assert.True(Vector3.Distance(Kamera.Ana.transform.position, k.transform.position) < 5);
    }

    [Fact]
    public void WKameraninIleriYonundeYurutur_ShiftKosturur()
    {
        var k = Oyna("rraenee", new Vector3(-3, 0, 2), 40);
        // Projecting onto the ground plane and normalizing removes camera pitch. A dot product
        // above 0.95 then means the walk stayed within about 18 degrees of the camera's heading.
        var ileri = Vector3.ProjectOnPlane(Kamera.Ana.transform.forward, Vector3.up).normalized;
        var p = k.transform.position;
        Tut(1, Key.W);
        var yuru = k.transform.position - p;
        Assert.True(Vector3.Dot(yuru.normalized, ileri) > 0.95f);
        Kare(1);
        p = k.transform.position;
        Tut(1, Key.W, Key.LeftShift);
        // Both holds last 1 second, so running with Shift must cover more than 1.8 times the
        // walking distance.
        Assert.True((k.transform.position - p).magnitude > yuru.magnitude * 1.8f);
    }

    [Fact]
    public void TabSonrakiGoruneneGecer()
    {
        var ilk = Oyna("rraenee");
        var gorunen = O.karakterler.Where(k => k.gameObject.activeInHierarchy).ToList();
        Bas(Key.Tab);
        // The index wraps around. If ilk is last of 4 visible characters, (3 + 1) % 4 = 0 selects
        // the first.
        var sonraki = gorunen[(gorunen.IndexOf(ilk) + 1) % gorunen.Count];
        Assert.Same(sonraki, O.aktif);
        Assert.True(sonraki.oyuncu);
        Assert.False(ilk.oyuncu);
        Assert.Same(sonraki.transform, Kamera.Ana.hedef);
    }

    [Fact]
    public void EKoltugaOturturVeKaldirir_ZUyuklatir_YatakUyutur_GorevYalnizElraennIcin()
    {
        var koltuk = Bul<Koltuk>("taner_kosesi");
        // Any occupant is freed first, so the seat starts empty and dolu can later be compared
        // with k.
        if (koltuk.dolu != null) Serbest(koltuk.dolu);
        var k = Oyna("eldadex", koltuk.Yaklasma + koltuk.transform.forward * 0.6f);
        Bas(Key.E);
        // Right after E the character is only walking to the seat. Oturuyor must follow within 3
        // seconds.
        Assert.Equal(Durum.KoltugaGidiyor, k.durum);
        Assert.True(Bekle(() => k.durum == Durum.Oturuyor, 3));
        Assert.Same(k, koltuk.dolu);
        Kare(1.5f);
        Bas(Key.Z);
        Assert.True(k.uyuyor);
        Bas(Key.E);
        Assert.True(Bekle(() => k.durum == Durum.Serbest, 3));
        Assert.Null(koltuk.dolu);

        var yatak = Bul<Koltuk>("L_koltuk_yatak");
        if (yatak.dolu != null) Serbest(yatak.dolu);
        k.Isinla(yatak.Yaklasma + -Vector3.right * 0.8f, 90);
        Kare(0.2f);
        Bas(Key.E);
        Assert.True(Bekle(() => k.durum == Durum.Yatiyor, 5));
        Assert.True(k.uyuyor);
        // The task line is still shown as open, since eldadex rather than Elraenn slept in the
        // bed.
        Assert.Contains("○  Elraenn olarak L koltukta uyu", Ekran);

        Serbest(k, new Vector3(4, 0, 8));
        Oyna("elraenn", yatak.Yaklasma + -Vector3.right * 0.8f, 90);
        Bas(Key.E);
        Assert.True(Bekle(() => Kisi("elraenn").durum == Durum.Yatiyor, 5));
        // Only when elraenn lies in the same bed does Gorev report the task as done.
        Assert.True(Gorev("Elraenn olarak L koltukta uyu"));
    }

    [Fact]
    public void EAktiviteyiBaslatir_UzaklasmakBitirir()
    {
        var cay = O.aktiviteler.First(a => a.ad == "çay demleme");
        var k = Oyna("rraenee", cay.transform.position + Vector3.back * 0.6f);
        Uzaklastir();
        // Giving the rifle lets the end of the activity be checked for dropping the armed state.
        k.SilahAl();
        Bas(Key.E);
        Assert.True(Bekle(() => k.durum == Durum.Aktivite, 3));
        Assert.Same(k, cay.kullanan);
        Assert.True(Gorev("Çay demle"));
        // Holding S for half a second walks away from the tea spot, which must end the activity
        // and free it.
        Tut(0.5f, Key.S);
        Assert.Equal(Durum.Serbest, k.durum);
        Assert.True(cay.Bos);
        // Tüfek elden çıkınca silahlı kalınmaz.
        Assert.False(k.silahli);
    }

    [Fact]
    public void EYanindakiyleSohbetEder_OCevapVerir()
    {
        var k = Oyna("elraenn", new Vector3(4, 0, -1), 90);
        var o = Serbest(Kisi("rraenee"), new Vector3(5, 0, -1), 270);
        // t is taken before E. k must speak at or after t, and the partner must answer more than 1
        // second later within a 2 second wait.
        float t = Time.time;
        Bas(Key.E);
        Assert.True(k.sonKonusma >= t);
        Assert.True(Bekle(() => o.sonKonusma > t + 1, 2));
    }

    [Fact]
    public void GHTEmoteYapar_DansGoreviIsaretler()
    {
        var k = Oyna("rraenee", new Vector3(-3, 0, 2));
        var anim = k.GetComponent<Animator>();
        Bas(Key.G);
        Assert.Equal(Durum.Emote, k.durum);
        Assert.Equal("laugh", anim.Oynanan);
        Assert.True(Bekle(() => k.durum == Durum.Serbest, 3));
        Bas(Key.T);
        Assert.Equal("talk", anim.Oynanan);
        Assert.True(Bekle(() => k.durum == Durum.Serbest, 4));
        // Chat tepkileri kuyruğa girer; chat karede en çok birini yazar, dansın 2-4 satırından biri kuyrukta kalır.
        var kuyruk = (System.Collections.Generic.List<string>)ChatAlani("bekleyen").GetValue(null);
        kuyruk.Clear();
        Bas(Key.H);
        Assert.Equal("dance", anim.Oynanan);
        Assert.True(Gorev("Salonda dans et"));
        // At least one of the four dance reaction lines must be waiting in the queue.
        Assert.Contains(kuyruk, s => new[] { "DANS KEKW", "bu ne hareket", "TikTok'a atın", "OMEGALUL" }.Contains(s));
    }
}

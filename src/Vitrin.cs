/*
 * Drives a fixed timed tour when the "-vitrin" argument is present. It sets the static Acik flag
 * and turns off Senaryo and the director's automatic mode. Then the Akis coroutine alternates
 * waits, triggered events and camera cuts. Takip puts the main camera on a character relative to
 * that character's heading. Serbest frees a character from sitting, lying or an activity before
 * the next scene needs it. Kim looks characters up by kimlik among active objects. Every Takip and
 * Serbest call ignores null, so a missing character just skips that cut.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

// -vitrin ile açılınca senaryoyu kapatıp kamerayı sırayla karakterlere
// götüren otomatik tanıtım akışı.
public class Vitrin : MonoBehaviour
{
    public static bool Acik;

    private Oyun O { get { return Oyun.I; } }
    /// <summary>
    /// Returns null for an unknown id or an inactive character.
    /// </summary>
    private Karakter Kim(string id)
    {
        return O.karakterler.FirstOrDefault(k =>
            k != null && k.kimlik == id && k.gameObject.activeInHierarchy);
    }

    private void Start()
    {
        Acik = System.Environment.GetCommandLineArgs().Any(a => a == "-vitrin");
        if (!Acik) return;
        if (Senaryo.I) Senaryo.I.enabled = false;
        if (Yonetmen.I) Yonetmen.I.otomatikKapali = true;
        StartCoroutine(Akis());
    }

    private void Takip(Karakter k, float yaw = 0f, float mesafe = 3.2f, float pitch = 14f)
    {
        if (k == null) return;
        O.VitrinBasla();
        var ka = Kamera.Ana;
        ka.sinema = false;
        ka.HedefDegis(k.transform, aninda: true);
        // The yaw argument is added on top of heading plus 180. A character facing 90 with yaw 150
        // gives 420.
        ka.yaw = k.transform.eulerAngles.y + 180f + yaw;
        ka.pitch = pitch; ka.mesafe = mesafe;
    }

    private void Serbest(Karakter k)
    {
        if (k == null) return;
        // Only sitting, lying or activity states are changed; any other state is left alone.
        if (k.durum == Durum.Oturuyor || k.durum == Durum.Yatiyor) k.KalkmayaBasla();
        else if (k.durum == Durum.Aktivite || k.durum == Durum.AktiviteyeGidiyor) k.AktiviteBitir();
    }

    private IEnumerator Akis()
    {
        var y = Yonetmen.I;
        var s = Senaryo.I;
        // açılış geçsin
        yield return new WaitForSeconds(9f);

        // 1. oyun oynayan biri
        var oynayan = O.karakterler.FirstOrDefault(k => k != null && k.oynuyor) ?? Kim("quavenix");
        Takip(oynayan, 150f, 2.6f, 12);
        yield return new WaitForSeconds(9f);

        // 2. eldadex
        Takip(Kim("eldadex"), 30f, 3.5f, 14);
        Ziyaret.I.NoluyoYa();
        yield return new WaitForSeconds(6f);

        // 3. Fırat
        Takip(Kim("firat"), 200f, 3.2f, 14);
        yield return new WaitForSeconds(16f);

        // 4. Ceyda
        Takip(Kim("ceyda"), 160f, 2.8f, 14f);
        yield return new WaitForSeconds(10f);

        // 5. şömine sohbeti — önce ekibi boşalt
        foreach (var k in O.karakterler.Where(k => k != null && !k.misafir).Take(4)) Serbest(k);
        yield return new WaitForSeconds(2f);
        y.SomineSohbeti();
        yield return new WaitForSeconds(13f);
        // anlatanı göster
        Takip(O.karakterler.FirstOrDefault(k => k != null && k.anlatiyor) ?? Kim("eldadex"),
              200f, 2.6f, 10f);
        yield return new WaitForSeconds(22f);

        // 6. Mustafa ve elektrik kesintisi
        var mus = Kim("mustafa");
        // The cut and ElektrikGitti come 2.5 seconds after freeing; if mustafa is absent, neither
        // happens.
        Serbest(mus);
        yield return new WaitForSeconds(2.5f);
        if (mus != null) { Takip(mus, 160f, 2.8f, 14f); y.ElektrikGitti(); }
        yield return new WaitForSeconds(18f);
        // Frees up to six active characters that are not narrating, ahead of the pool party.
        foreach (var k in O.karakterler.Where(k => k != null &&
            k.gameObject.activeInHierarchy && !k.anlatiyor).Take(6)) Serbest(k);
        yield return new WaitForSeconds(2f);

        // 7. havuz partisi
        Ziyaret.I.HavuzPartisi();
        var serbest = O.karakterler.FirstOrDefault(k => k != null &&
            k.gameObject.activeInHierarchy && k.durum == Durum.Serbest);
        // If nobody is free, serbest is null and the camera stays where it is.
        Takip(serbest, 170f, 4.5f, 18f);
        yield return new WaitForSeconds(22f);

        // 8. TV'deki video
        s.MaymunAkliVideosu();
        yield return new WaitForSeconds(16f);

        // 9. oturan oyunculardan biri
        var oyuncu = O.karakterler.FirstOrDefault(k => k != null &&
            k.durum == Durum.Oturuyor && k.koltuk != null && k.koltuk.name.Contains("L_"));
        Takip(oyuncu, 190f, 2.4f, 8f);
        yield return new WaitForSeconds(18f);

        // 10. ATV turu
        var atv = FindAnyObjectByType<Atv>();
        // eldadex is preferred among free non-guests.
        var at = O.karakterler.Where(k => k != null && k.gameObject.activeInHierarchy &&
                 k.durum == Durum.Serbest && !k.misafir)
            .OrderBy(k => k.kimlik == "eldadex" ? 0 : 1).FirstOrDefault()
            ?? Kim("eldadex");
        Serbest(at);
        float t0 = Time.time;
        // Checks once per frame for up to 6 seconds until the rider is free with ajan enabled,
        // then goes on either way.
        while (at != null && (at.durum != Durum.Serbest || !at.ajan.enabled) && Time.time - t0 < 6f)
            yield return null;
        // The camera follows only if OtomatikTur returns true.
        if (atv != null && at != null && atv.OtomatikTur(at)) Takip(at, 200f, 5.5f, 16f);
        yield return new WaitForSeconds(16f);

        // 11. vitrin sonu
        O.Bildir("Bu akşamın listesi tamam! Limon Tayfa onur üyesi oldun.", 8f);
        Yardim.Cal2D("alkis", 0.5f); Yardim.Cal2D("samata1", 0.4f);
        if (atv != null && atv.surucu != null) atv.In();
        foreach (var k in O.karakterler.Where(k => k != null && k.gameObject.activeInHierarchy)) Serbest(k);
        yield return new WaitForSeconds(2.5f);
        // serbest olan herkes dans eder
        var dansciler = O.karakterler.Where(k => k != null &&
            k.gameObject.activeInHierarchy && k.durum == Durum.Serbest).ToList();
        foreach (var d in dansciler) d.EmoteBasla("dance", 12f);
        // en kalabalık grubun ortasındakini yakala
        var merkez = dansciler.OrderByDescending(k =>
            dansciler.Count(b => Vector3.Distance(b.transform.position, k.transform.position) < 4f)).FirstOrDefault();
        // With no dancers, merkez is null and eldadex is followed.
        Takip(merkez ?? Kim("eldadex"), 180f, 5f, 16f);
        Chat.Tepki("ONUR ÜYESİ", "LİMON TAYFA", "efsane yayın", "W W W");
    }
}

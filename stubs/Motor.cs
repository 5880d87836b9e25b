// Stand-in for Unity (UnityEngine): MonoBehaviour as Unity calls it, coroutines, Invoke, Time,
// Application, Debug, and the frame runner (Motor) that the host calls to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs MonoBehaviour messages by reflection on a simulated clock. Motor.Kare advances Time by
    /// a fixed dt, steps physics and agents, then calls Start, Update, due Invokes and coroutines,
    /// LateUpdate, OnGUI and OnAudioFilterRead. Last come end-of-frame coroutines and the destroys
    /// that are due. The frame loop calls no FixedUpdate, OnEnable or OnDisable, unlike Unity.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float saniye; public WaitForSeconds(float s) { saniye = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> yigin = new Stack<IEnumerator>();
        internal MonoBehaviour sahip;
        internal int sonrakiKare = -1, kareSonu = -1;
        internal float zaman = -1;
        internal Coroutine beklenen;
        internal bool bitti;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool uyandi, basladi;
        internal List<Coroutine> corutinler = new List<Coroutine>();
        internal List<(float zaman, string ad)> cagrilar = new List<(float, string)>();

        /// <summary>A copy made by Instantiate starts its own life.</summary>
        internal void Sifirla()
        {
            uyandi = basladi = false;
            corutinler = new List<Coroutine>();
            cagrilar = new List<(float, string)>();
        }

        public Coroutine StartCoroutine(IEnumerator e)
        {
            var c = new Coroutine { sahip = this };
            c.yigin.Push(e);
            corutinler.Add(c);
            Motor.Ilerle(c);
            return c;
        }
        public void StopAllCoroutines() { foreach (var c in corutinler) c.bitti = true; corutinler.Clear(); }

        /// <summary>Calls the named method of this behaviour, private ones too, after t seconds.</summary>
        public void Invoke(string ad, float t) => cagrilar.Add((Time.time + t, ad));
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This advances by dt each frame rather than by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>When above zero, every frame steps the clock by exactly 1/captureFramerate.</summary>
        public static int captureFramerate { get; set; }
    }

    public static class Application
    {
        /// <summary>
        /// This only raises the flag: OnApplicationQuit runs from Motor.Cik, whereas Unity sends it
        /// as part of quitting.
        /// </summary>
        public static void Quit() => Motor.Bitti = true;
    }

    public static class Debug
    {
        public static void Log(object o) => Console.WriteLine(o);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    /// <summary>
    /// The frame runner. The host builds the scene, then calls Kare once a frame: physics and
    /// agents, Start, Update, coroutines and Invokes, LateUpdate, OnGUI, audio, end of frame and
    /// the deferred destroys. Cik ends the run with OnApplicationQuit.
    /// </summary>
    public static class Motor
    {
        static readonly List<GameObject> nesneler = new List<GameObject>();
        static readonly List<(Object o, float zaman)> yokEdilecek = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> yontemler = new Dictionary<(Type, string), MethodInfo>();
        static bool kareSonunda;
        /// <summary>Set by Application.Quit: the host stops running frames.</summary>
        public static bool Bitti { get; internal set; }

        internal static void Ekle(GameObject g) => nesneler.Add(g);
        internal static IEnumerable<GameObject> Sahne() => nesneler.ToList();

        internal static MethodInfo Bul(Type t, string ad, Type[] parametreler = null)
        {
            if (yontemler.TryGetValue((t, ad), out var m)) return m;
            for (var b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                m = b.GetMethod(ad, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parametreler ?? Type.EmptyTypes, null);
            return yontemler[(t, ad)] = m;
        }

        /// <summary>An exception is logged and the frame goes on with the other behaviours.</summary>
        static void Cagir(MonoBehaviour mb, string ad, object[] parametreler = null)
        {
            var m = Bul(mb.GetType(), ad, parametreler?.Select(p => p.GetType()).ToArray());
            if (m == null) { if (parametreler == null) return; throw new MissingMethodException(mb.GetType().Name, ad); }
            try { m.Invoke(mb, parametreler); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Uyandir(MonoBehaviour mb)
        {
            if (mb.uyandi || mb.yokEdildi) return;
            mb.uyandi = true;
            Cagir(mb, "Awake");
        }
        internal static void Uyandir(GameObject g)
        {
            foreach (var t in g.transform.Agac())
                if (t.gameObject.activeInHierarchy)
                    foreach (var mb in t.gameObject.bilesenler.OfType<MonoBehaviour>().ToList()) Uyandir(mb);
        }
        internal static void CorutinleriDurdur(GameObject g)
        {
            foreach (var t in g.transform.Agac())
                foreach (var mb in t.gameObject.bilesenler.OfType<MonoBehaviour>()) mb.StopAllCoroutines();
        }

        internal static void YokEt(Object o, float t)
        {
            if (Object.Var(o)) yokEdilecek.Add((o, Time.time + t));
        }

        static void Sil(Object o)
        {
            if (!Object.Var(o)) return;
            if (o is GameObject g)
            {
                foreach (var tr in g.transform.Agac().Reverse())
                {
                    foreach (var mb in tr.gameObject.bilesenler.OfType<MonoBehaviour>().ToList())
                        if (mb.uyandi) Cagir(mb, "OnDestroy");
                    foreach (var c in tr.gameObject.bilesenler) c.yokEdildi = true;
                    tr.gameObject.yokEdildi = true;
                    nesneler.Remove(tr.gameObject);
                }
                g.transform.ebeveyn?.cocuklar.Remove(g.transform);
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour mb && mb.uyandi) Cagir(mb, "OnDestroy");
                c.gameObject.bilesenler.Remove(c);
                c.yokEdildi = true;
            }
            else o.yokEdildi = true;
        }

        static IEnumerable<MonoBehaviour> Calisanlar() =>
            Sahne().Where(g => g.activeInHierarchy).SelectMany(g => g.bilesenler.OfType<MonoBehaviour>().ToList()).Where(m => m.isActiveAndEnabled);

        /// <summary>Runs one frame of dt seconds (1/captureFramerate when that is set).</summary>
        public static void Kare(float dt = 1f / 60f)
        {
            if (Time.captureFramerate > 0) dt = 1f / Time.captureFramerate;
            Time.deltaTime = Time.unscaledDeltaTime = dt;
            Time.time += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;

            foreach (var g in Sahne().Where(g => g.activeInHierarchy))
                foreach (var c in g.bilesenler.ToList())
                {
                    // Physics steps once per frame with that frame's dt, not on Unity's fixed
                    // timestep.
                    if (c is Rigidbody rb) rb.Adim(dt);
                    else if (c is AI.NavMeshAgent a) a.Adim(dt);
                }

            var liste = Calisanlar().ToList();
            foreach (var mb in liste) if (!mb.basladi && mb.isActiveAndEnabled) { mb.basladi = true; Cagir(mb, "Start"); }
            foreach (var mb in liste) if (mb.basladi && mb.isActiveAndEnabled) Cagir(mb, "Update");

            foreach (var mb in Sahne().SelectMany(g => g.bilesenler.OfType<MonoBehaviour>().ToList()).ToList())
            {
                foreach (var c in mb.cagrilar.Where(c => c.zaman <= Time.time).ToList())
                {
                    mb.cagrilar.Remove(c);
                    try { Cagir(mb, c.ad, new object[0]); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (mb.gameObject.activeInHierarchy)
                    foreach (var c in mb.corutinler.ToList())
                        if (Hazir(c)) Ilerle(c);
            }

            liste = Calisanlar().Where(m => m.basladi).ToList();
            foreach (var mb in liste) if (mb.isActiveAndEnabled) Cagir(mb, "LateUpdate");
            GUI.Temizle();
            foreach (var mb in liste) if (mb.isActiveAndEnabled) Cagir(mb, "OnGUI");

            // OnAudioFilterRead gets one zeroed stereo buffer per frame on the main thread, sized
            // from dt; at 1/60 s and 48000 Hz that is 800 frames, or 1600 floats. Unity instead
            // calls it on the audio thread with mixer data.
            int ornek = Mathf.RoundToInt(dt * AudioSettings.outputSampleRate);
            foreach (var mb in liste)
                if (mb.isActiveAndEnabled && Bul(mb.GetType(), "OnAudioFilterRead", new[] { typeof(float[]), typeof(int) }) != null)
                    Cagir(mb, "OnAudioFilterRead", new object[] { new float[ornek * 2], 2 });

            kareSonunda = true;
            foreach (var mb in Sahne().SelectMany(g => g.bilesenler.OfType<MonoBehaviour>().ToList()).ToList())
                foreach (var c in mb.corutinler.ToList())
                    if (c.kareSonu >= 0 && c.kareSonu <= Time.frameCount) { c.kareSonu = -1; Ilerle(c); }
            kareSonunda = false;

            foreach (var y in yokEdilecek.Where(y => y.zaman <= Time.time).ToList()) { yokEdilecek.Remove(y); Sil(y.o); }
        }

        static bool Hazir(Coroutine c) =>
            !c.bitti && c.kareSonu < 0 && (c.beklenen == null || c.beklenen.bitti) &&
            (c.zaman >= 0 ? Time.time >= c.zaman : c.sonrakiKare >= 0 && Time.frameCount >= c.sonrakiKare);

        internal static void Ilerle(Coroutine c)
        {
            c.zaman = -1; c.sonrakiKare = -1; c.beklenen = null;
            while (c.yigin.Count > 0)
            {
                var e = c.yigin.Peek();
                bool devam;
                try { devam = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); c.yigin.Clear(); break; }
                if (!devam) { c.yigin.Pop(); continue; }
                switch (e.Current)
                {
                    case IEnumerator ic: c.yigin.Push(ic); continue;
                    case WaitForSeconds w: c.zaman = Time.time + w.saniye; return;
                    case WaitForEndOfFrame _: c.kareSonu = Time.frameCount + (kareSonunda ? 1 : 0); return;
                    case Coroutine b: c.beklenen = b; c.sonrakiKare = Time.frameCount + 1; return;
                    default: c.sonrakiKare = Time.frameCount + 1; return;
                }
            }
            c.bitti = true;
            c.sahip.corutinler.Remove(c);
        }

        /// <summary>Ends the run: OnApplicationQuit on every active behaviour.</summary>
        public static void Cik()
        {
            foreach (var mb in Calisanlar().ToList()) Cagir(mb, "OnApplicationQuit");
            Bitti = true;
        }

        /// <summary>Destroys the whole scene and starts the clock again, for a fresh scene.</summary>
        public static void Sifirla()
        {
            foreach (var g in Sahne().Where(g => g.transform.parent == null)) Sil(g);
            nesneler.Clear(); yokEdilecek.Clear();
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0; Time.captureFramerate = 0;
            Bitti = false;
            GUI.Temizle();
        }
    }
}

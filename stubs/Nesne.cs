// Stand-in for Unity (UnityEngine): objects, game objects, components and the transform
// hierarchy, with Unity's null rule for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum Space { World, Self }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] tipler;
        public RequireComponent(Type t) { tipler = new[] { t }; }
        public RequireComponent(Type a, Type b) { tipler = new[] { a, b }; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Object
    {
        internal bool yokEdildi;
        public virtual string name { get; set; } = "";

        internal static bool Var(Object o) => !ReferenceEquals(o, null) && !o.yokEdildi;
        public static implicit operator bool(Object o) => Var(o);
        public static bool operator ==(Object a, Object b) => Var(a) || Var(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b ? this == b : o == null && !Var(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, while Unity's Object.ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object o, float t = 0) => Motor.YokEt(o, t);

        public static T Instantiate<T>(T o) where T : Object => Kopya(o, null, false, default, default);
        public static T Instantiate<T>(T o, Transform ebeveyn) where T : Object => Kopya(o, ebeveyn, false, default, default);
        public static T Instantiate<T>(T o, Vector3 yer, Quaternion aci) where T : Object => Kopya(o, null, true, yer, aci);

        static T Kopya<T>(T o, Transform ebeveyn, bool poz, Vector3 yer, Quaternion aci) where T : Object
        {
            // Only GameObjects and Components can be copied here, and anything else throws
            // ArgumentException; Unity's Instantiate also copies other objects, such as materials.
            var kaynak = o as GameObject ?? (o as Component)?.gameObject ?? throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var eslesme = new Dictionary<Object, Object>();
            var kopya = kaynak.Klonla(eslesme);
            kopya.name = kaynak.name + "(Clone)";
            // References inside the copied hierarchy point at the copies, as in Unity.
            foreach (var c in eslesme.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object d && eslesme.TryGetValue(d, out var yeni)) f.SetValue(c, yeni);
            if (ebeveyn != null) kopya.transform.SetParent(ebeveyn, false);
            if (poz) { kopya.transform.position = yer; kopya.transform.rotation = aci; }
            if (kopya.activeInHierarchy) Motor.Uyandir(kopya);
            return (T)eslesme[o];
        }

        internal Object Kopyala() => (Object)MemberwiseClone();

        /// <summary>
        /// The sort mode is ignored in this stub, so results come in scene order and then component
        /// order even for InstanceID, which Unity sorts by instance ID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode m) where T : Object =>
            Motor.Sahne().Where(g => g.activeInHierarchy).SelectMany(g => g.bilesenler).OfType<T>().ToArray();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> bilesenler = new List<Component>();
        internal bool sahnede = true;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)bilesenler[0];

        public GameObject() : this("New Game Object") { }
        public GameObject(string ad) : this(ad, true) { }
        internal GameObject(string ad, bool sahnede)
        {
            name = ad;
            this.sahnede = sahnede;
            var t = new Transform();
            t.gameObject = this;
            bilesenler.Add(t);
            if (sahnede) Motor.Ekle(this);
        }

        public bool activeInHierarchy => Var(this) && activeSelf && sahnede && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool acik)
        {
            if (activeSelf == acik) return;
            bool onceki = activeInHierarchy;
            activeSelf = acik;
            if (!onceki && activeInHierarchy) Motor.Uyandir(this);
            if (onceki && !activeInHierarchy) Motor.CorutinleriDurdur(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent g in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in g.tipler)
                    if (GetComponent(r) == null) AddComponent(r);
            if (typeof(RectTransform).IsAssignableFrom(t)) return RectYap();
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            bilesenler.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Motor.Uyandir(mb);
            return c;
        }

        /// <summary>UI components swap the plain transform for a RectTransform, keeping the pose and the family.</summary>
        RectTransform RectYap()
        {
            if (transform is RectTransform rt) return rt;
            var eski = transform;
            var yeni = new RectTransform { gameObject = this, localPosition = eski.localPosition, localRotation = eski.localRotation, localScale = eski.localScale };
            yeni.ebeveyn = eski.ebeveyn;
            if (eski.ebeveyn != null) eski.ebeveyn.cocuklar[eski.ebeveyn.cocuklar.IndexOf(eski)] = yeni;
            foreach (var c in eski.cocuklar) { c.ebeveyn = yeni; yeni.cocuklar.Add(c); }
            bilesenler[0] = yeni;
            return yeni;
        }

        public T GetComponent<T>() => bilesenler.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => bilesenler.FirstOrDefault(t.IsInstanceOfType);
        public T GetComponentInChildren<T>()
        {
            foreach (var g in transform.Agac())
                if (g.gameObject.activeInHierarchy && g.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        public static GameObject CreatePrimitive(PrimitiveType tip)
        {
            var g = new GameObject(tip.ToString());
            var r = g.AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material { name = "Default-Material" };
            r.boyut = tip == PrimitiveType.Quad ? new Vector3(1, 1, 0) : Vector3.one;
            // Unlike Unity, no MeshFilter is added, and Capsule, Cylinder and Plane get a
            // BoxCollider; Unity gives Capsule and Cylinder a CapsuleCollider and Plane a
            // MeshCollider.
            if (tip == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
            else if (tip == PrimitiveType.Quad) g.AddComponent<MeshCollider>().boyut = r.boyut;
            else g.AddComponent<BoxCollider>();
            return g;
        }

        internal GameObject Klonla(Dictionary<Object, Object> eslesme)
        {
            var k = new GameObject(name, true) { layer = layer, activeSelf = activeSelf };
            eslesme[this] = k;
            var t = k.transform;
            if (transform is RectTransform) t = k.RectYap();
            t.localPosition = transform.localPosition; t.localRotation = transform.localRotation; t.localScale = transform.localScale;
            eslesme[transform] = t;
            foreach (var c in bilesenler.Skip(1))
            {
                var y = (Component)c.Kopyala();
                y.gameObject = k;
                if (y is MonoBehaviour mb) mb.Sifirla();
                k.bilesenler.Add(y);
                eslesme[c] = y;
            }
            foreach (var c in transform.cocuklar.ToList())
                c.gameObject.Klonla(eslesme).transform.SetParent(t, false);
            return k;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub, so changing it calls nothing, whereas Unity calls OnEnable or
        /// OnDisable when a Behaviour is enabled or disabled.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && Var(gameObject) && gameObject.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform ebeveyn;
        internal readonly List<Transform> cocuklar = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => ebeveyn; set => SetParent(value, true); }
        public IEnumerator GetEnumerator() => cocuklar.ToList().GetEnumerator();

        internal IEnumerable<Transform> Agac()
        {
            yield return this;
            foreach (var c in cocuklar.ToList()) foreach (var t in c.Agac()) yield return t;
        }

        public Vector3 position
        {
            get => ebeveyn == null ? localPosition : ebeveyn.TransformPoint(localPosition);
            set => localPosition = ebeveyn == null ? value : ebeveyn.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => ebeveyn == null ? localRotation : ebeveyn.rotation * localRotation;
            set => localRotation = ebeveyn == null ? value : Quaternion.Inverse(ebeveyn.rotation) * value;
        }
        public Vector3 lossyScale => ebeveyn == null ? localScale : Vector3.Scale(ebeveyn.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var y = localPosition + localRotation * Vector3.Scale(localScale, p);
            return ebeveyn == null ? y : ebeveyn.TransformPoint(y);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((ebeveyn == null ? p : ebeveyn.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Bol(q.x, localScale.x), Bol(q.y, localScale.y), Bol(q.z, localScale.z));
        }
        static float Bol(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool dunyadaKal)
        {
            if (p == ebeveyn) return;
            Vector3 yer = position, olcek = lossyScale; Quaternion aci = rotation;
            bool onceki = gameObject.activeInHierarchy;
            ebeveyn?.cocuklar.Remove(this);
            ebeveyn = p;
            p?.cocuklar.Add(this);
            if (dunyadaKal)
            {
                position = yer; rotation = aci;
                var pl = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Bol(olcek.x, pl.x), Bol(olcek.y, pl.y), Bol(olcek.z, pl.z));
            }
            if (!onceki && gameObject.activeInHierarchy) Motor.Uyandir(gameObject);
            if (onceki && !gameObject.activeInHierarchy) Motor.CorutinleriDurdur(gameObject);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.ebeveyn) if (t == p) return true;
            return false;
        }

        public void Rotate(float x, float y, float z, Space s = Space.Self) => Rotate(new Vector3(x, y, z), s);
        public void Rotate(Vector3 euler, Space s = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (s == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 eksen, float aci, Space s = Space.Self)
        {
            if (s == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(aci, eksen);
            else rotation = Quaternion.AngleAxis(aci, eksen) * rotation;
        }
    }
}

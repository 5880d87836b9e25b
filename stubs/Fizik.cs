// Stand-in for Unity (UnityEngine): colliders, rigidbodies and the physics queries, tested
// against the colliders' world bounds. No physics engine: no contacts and no forces but gravity.
// Also the stand-in for Unity's AI package (UnityEngine.AI): the whole world is walkable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int i) => new LayerMask { value = i };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal Vector3 boyut = Vector3.one;
        /// <summary>The world box around the collider's local box.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    // Every collider type is a box of boyut (one unit by default) in local space,
                    // scaled by the transform, so SphereCollider and MeshCollider get box bounds
                    // here, unlike Unity, where they keep their own shapes. The eight transformed
                    // corners are enclosed in an axis-aligned box.
                    var k = transform.TransformPoint(Vector3.Scale(boyut, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
                    min = new Vector3(Math.Min(min.x, k.x), Math.Min(min.y, k.y), Math.Min(min.z, k.z));
                    max = new Vector3(Math.Max(max.x, k.x), Math.Max(max.y, k.y), Math.Max(max.z, k.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 linearVelocity;
        internal void Adim(float dt)
        {
            if (useGravity) linearVelocity += Vector3.down * 9.81f * dt;
            transform.position += linearVelocity * dt;
        }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Adaylar(int maske, QueryTriggerInteraction q) =>
            UnityEngine.Object.FindObjectsByType<Collider>(FindObjectsSortMode.None)
                .Where(c => c.enabled && (maske & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

        /// <summary>Where the ray enters the box, or -1. A ray that starts inside gives 0.</summary>
        static float Kesis(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float t0 = 0, t1 = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1; continue; }
                float a = (lo - oi) / di, b = (hi - oi) / di;
                if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return -1;
            }
            return t0;
        }

        static List<RaycastHit> Tara(Vector3 o, float yaricap, Vector3 yon, float mesafe, int maske, QueryTriggerInteraction q, bool icindekiler)
        {
            var d = yon.normalized;
            var l = new List<RaycastHit>();
            foreach (var c in Adaylar(maske, q))
            {
                var b = c.bounds;
                var e = Vector3.one * yaricap;
                // A sphere cast is approximated by growing the world box by the radius on each
                // axis. It can therefore hit near box corners where Unity's sphere cast, which
                // follows the real sphere, would miss.
                float t = Kesis(o, d, b.min - e, b.max + e);
                if (t < 0 || t > mesafe) continue;
                // Unity's single casts miss what they start inside; SphereCastAll reports it at distance 0.
                if (t == 0 && !icindekiler) continue;
                l.Add(new RaycastHit { point = t == 0 ? Vector3.zero : o + d * t, distance = t, collider = c });
            }
            return l.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 o, Vector3 yon, out RaycastHit hit, float mesafe, int maske, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hit = Tara(o, 0, yon, mesafe, maske, q, false).FirstOrDefault();
            return hit.collider != null;
        }
        public static bool SphereCast(Vector3 o, float yaricap, Vector3 yon, out RaycastHit hit, float mesafe, int maske, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hit = Tara(o, yaricap, yon, mesafe, maske, q, false).FirstOrDefault();
            return hit.collider != null;
        }
        public static RaycastHit[] SphereCastAll(Vector3 o, float yaricap, Vector3 yon, float mesafe, int maske, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Tara(o, yaricap, yon, mesafe, maske, q, true).ToArray();
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit { public Vector3 position; }

    /// <summary>The whole world is walkable.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 p, out NavMeshHit hit, float mesafe, int alan)
        {
            hit = new NavMeshHit { position = p };
            return true;
        }
    }

    /// <summary>While enabled, walks its object straight to the destination at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8, angularSpeed = 120, stoppingDistance, radius = 0.5f, height = 2;
        public bool autoBraking = true, updateRotation = true;
        public ObstacleAvoidanceType obstacleAvoidanceType;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;
        public Vector3 desiredVelocity => hasPath && remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : Vector3.zero;

        public bool SetDestination(Vector3 p)
        {
            if (!isOnNavMesh) return false;
            destination = p; hasPath = true;
            return true;
        }
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public void Move(Vector3 fark) { if (isOnNavMesh) transform.position += fark; }
        public bool Warp(Vector3 p) { transform.position = p; hasPath = false; velocity = Vector3.zero; return true; }

        internal void Adim(float dt)
        {
            if (!isActiveAndEnabled || !hasPath) { velocity = Vector3.zero; return; }
            var bas = transform.position;
            transform.position = Vector3.MoveTowards(bas, destination, speed * dt);
            velocity = (transform.position - bas) / dt;
        }
    }
}

// Stand-in of the Unity engine: colliders (oriented box, sphere), Physics queries, trigger messages, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point, normal; public float distance;
        internal Collider col;
        public Collider collider => col;
        public Transform transform => col != null ? col.transform : null;
        public Rigidbody rigidbody => col != null ? col.attachedRigidbody : null;
    }

    public abstract class Collider : Component
    {
        bool on = true;
        public bool isTrigger;
        public bool enabled { get => on; set => on = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => on && !destroyed && gameObject.activeInHierarchy;
        public abstract Bounds bounds { get; }
        // Ray entry distance along a unit direction, or -1; the sphere radius r inflates the shape (sweeps).
        internal abstract float Cast(Ray ray, float r, out Vector3 normal);
        internal abstract Vector3 ClosestPoint(Vector3 p);
        public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default; float d = Cast(ray, 0, out var n);
            if (d < 0 || d > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, col = this }; return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
        internal Vector3[] Corners()
        {
            var c = new Vector3[8]; var e = size * 0.5f;
            for (int i = 0; i < 8; i++) c[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
            return c;
        }
        public override Bounds bounds { get { var b = new Bounds(transform.TransformPoint(center), Vector3.zero); foreach (var p in Corners()) b.Encapsulate(p); return b; } }
        internal override float Cast(Ray ray, float r, out Vector3 normal)
        {
            normal = Vector3.zero; var t = transform;
            var o = t.InverseTransformPoint(ray.origin) - center; var dir = t.InverseTransformVector(ray.direction);
            var s = t.lossyScale; var e = size * 0.5f;
            for (int i = 0; i < 3; i++) e[i] += s[i] != 0 ? r / Mathf.Abs(s[i]) : 0;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-9f) { if (o[i] < -e[i] || o[i] > e[i]) return -1; continue; }
                float t1 = (-e[i] - o[i]) / dir[i], t2 = (e[i] - o[i]) / dir[i], sg = -1;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; sg = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return -1;
            }
            if (tmin < 0 || axis < 0) return -1;
            var ln = Vector3.zero; ln[axis] = sign;
            normal = t.TransformDirection(new Vector3(s.x != 0 ? ln.x / s.x : 0, s.y != 0 ? ln.y / s.y : 0, s.z != 0 ? ln.z / s.z : 0)).normalized;
            return (t.TransformPoint(center + o + dir * tmin) - ray.origin).magnitude;
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center; var e = size * 0.5f;
            return transform.TransformPoint(center + Vector3.Max(-e, Vector3.Min(e, l)));
        }
        internal Vector3[] Axes() { var r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center; public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f);
        internal override float Cast(Ray ray, float r, out Vector3 normal)
        {
            normal = Vector3.zero; var c = WorldCenter; float R = WorldRadius + r;
            var oc = ray.origin - c; float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - R * R;
            if (q <= 0) return -1;
            float disc = b * b - q; if (disc < 0) return -1;
            float d = -b - Mathf.Sqrt(disc); if (d < 0) return -1;
            normal = (ray.GetPoint(d) - c).normalized; return d;
        }
        internal override Vector3 ClosestPoint(Vector3 p) { var c = WorldCenter; var d = p - c; return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius; }
    }


    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public Vector3 velocity, angularVelocity; public float mass = 1, drag, angularDrag = 0.05f;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        public void AddForce(Vector3 f) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static bool queriesHitTriggers { get; set; } = true;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q) =>
            Engine.AllSceneObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0).SelectMany(g => g.comps.OfType<Collider>())
                .Where(c => c.Live && (!c.isTrigger || (q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers))).ToList();

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var r = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask, q))
            {
                float d = c.Cast(ray, radius, out var n);
                if (d >= 0 && d <= maxDistance) r.Add(new RaycastHit { distance = d, normal = n, point = ray.GetPoint(d) - n * radius, col = c });
            }
            return r.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask, q);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = SphereCastAll(ray, radius, maxDistance, layerMask, q); hit = all.FirstOrDefault(); return all.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            SphereCastAll(ray, 0f, maxDistance, layerMask, q);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q); hit = all.FirstOrDefault(); return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray, out _, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Raycast(start, end - start, (end - start).magnitude, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers) => Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, q).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => OverlapSphere(position, radius, layerMask, q).Length > 0;

        // ---- triggers: OnTriggerEnter/Stay/Exit when a trigger collider starts, keeps, stops overlapping another ----
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void CheckTriggers()
        {
            var all = Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.Live).ToList();
            var bounds = all.Select(c => c.bounds).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && bounds[i].Intersects(bounds[j]) && Overlap(all[i], all[j]))
                        now.Add(all[i].id < all[j].id ? (all[i], all[j]) : (all[j], all[i]));
            var old = touching; touching = now;
            foreach (var p in now) Notify(p, old.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in old) if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Notify(p, "OnTriggerExit");
        }
        static void Notify((Collider a, Collider b) p, string msg)
        {
            foreach (var m in p.a.gameObject.comps.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList()) Engine.Call(m, msg, p.b);
            foreach (var m in p.b.gameObject.comps.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList()) Engine.Call(m, msg, p.a);
        }
        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa) { var c = sa.WorldCenter; return (b.ClosestPoint(c) - c).magnitude <= sa.WorldRadius; }
            if (b is SphereCollider) return Overlap(b, a);
            var ba = (BoxCollider)a; var bb = (BoxCollider)b;
            var ca = ba.Corners(); var cb = bb.Corners();
            var axes = new List<Vector3>(ba.Axes()); axes.AddRange(bb.Axes());
            foreach (var x in ba.Axes()) foreach (var y in bb.Axes()) { var c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            foreach (var ax in axes)
            {
                float amin = float.MaxValue, amax = float.MinValue, bmin = float.MaxValue, bmax = float.MinValue;
                foreach (var p in ca) { var d = Vector3.Dot(p, ax); amin = Mathf.Min(amin, d); amax = Mathf.Max(amax, d); }
                foreach (var p in cb) { var d = Vector3.Dot(p, ax); bmin = Mathf.Min(bmin, d); bmax = Mathf.Max(bmax, d); }
                if (amax < bmin || bmax < amin) return false;
            }
            return true;
        }
        internal static void Reset() => touching.Clear();
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
        public int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
        // The project's layer file: one "<index> <Name>" a line.
        internal static void Load(string path)
        {
            Array.Clear(names, 0, 32);
            foreach (var line in File.ReadAllLines(path))
            {
                var t = line.Trim(); int sp = t.IndexOf(' ');
                if (sp > 0 && int.TryParse(t.Substring(0, sp), out var i) && i >= 0 && i < 32) names[i] = t.Substring(sp + 1).Trim();
            }
        }
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { var i = NameToLayer(n); if (i >= 0) m |= 1 << i; } return m; }
    }
}

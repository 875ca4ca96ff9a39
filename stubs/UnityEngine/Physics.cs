// Stand-in of the Unity engine: oriented box colliders, Physics queries, trigger messages, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal; public float distance;
        internal Collider col;
        public Collider collider => col;
        public Transform transform => col != null ? col.transform : null;
    }

    public abstract class Collider : Component
    {
        bool on = true;
        public bool isTrigger;
        public bool enabled { get => on; set => on = value; }
        internal bool Live => on && !destroyed && gameObject.activeInHierarchy;
        public abstract Bounds bounds { get; }
        // Entry distance of a ray (unit direction) into the shape grown by r, or -1.
        internal abstract float Cast(Ray ray, float r, out Vector3 normal);
        internal abstract Vector3 ClosestPoint(Vector3 p);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal Vector3[] Corners()
        {
            var c = new Vector3[8]; var e = size * 0.5f;
            for (int i = 0; i < 8; i++) c[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
            return c;
        }
        public override Bounds bounds { get { var b = new Bounds(transform.TransformPoint(center), Vector3.zero); foreach (var p in Corners()) b.Encapsulate(p); return b; } }
        // Slabs in the box's own space (so rotation and scale count), the hit taken back to world space.
        internal override float Cast(Ray ray, float r, out Vector3 normal)
        {
            normal = Vector3.zero; var t = transform;
            var o = t.InverseTransformPoint(ray.origin) - center; var dir = t.InverseTransformVector(ray.direction);
            var s = t.lossyScale; var e = size * 0.5f;
            // Growing each half-extent by r makes a larger box with sharp corners, so near a box's
            // edges and corners a sphere cast here hits sooner, with another point and normal,
            // than Unity's exact sphere sweep.
            for (int i = 0; i < 3; i++) e[i] += s[i] != 0 ? r / Mathf.Abs(s[i]) : 0;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0; int axis = -1;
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
            var ln = Vector3.zero; ln[axis] = sign / (s[axis] != 0 ? s[axis] : 1);
            normal = t.TransformDirection(ln).normalized;
            return (t.TransformPoint(center + o + dir * tmin) - ray.origin).magnitude;
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center; var e = size * 0.5f;
            return transform.TransformPoint(center + Vector3.Max(-e, Vector3.Min(e, l)));
        }
        internal Vector3[] Axes() { var r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4; // all but "Ignore Raycast"; triggers are hit too, as Unity's default
        static List<Collider> Colliders(int mask) =>
            Engine.AllSceneObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.Live).ToList();

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var r = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                // A box that already holds the ray's origin gives a negative tmin, so Cast returns
                // -1 and the box is left out here; Unity's SphereCastAll reports such an
                // overlapping collider at distance zero with a zero point. Plain raycasts agree
                // with Unity in skipping a collider the ray starts inside.
                float d = c.Cast(ray, radius, out var n);
                if (d >= 0 && d <= maxDistance) r.Add(new RaycastHit { distance = d, normal = n, point = ray.GetPoint(d) - n * radius, col = c });
            }
            // The hits are sorted nearest first; Unity's RaycastAll and SphereCastAll return hits
            // in no guaranteed order, so code that takes the first hit as the nearest works here
            // but not always in Unity.
            return r.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => SphereCastAll(ray, 0f, maxDistance, layerMask);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask); hit = all.FirstOrDefault(); return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        // Triggers: OnTriggerEnter/Stay/Exit to both objects when a trigger starts, keeps, stops overlapping another collider.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void CheckTriggers()
        {
            var all = Colliders(~0); var bounds = all.Select(c => c.bounds).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && bounds[i].Intersects(bounds[j]) && Overlap((BoxCollider)all[i], (BoxCollider)all[j]))
                        now.Add((all[i], all[j]));
            var old = touching; touching = now;
            foreach (var p in now) Notify(p, old.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in old) if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Notify(p, "OnTriggerExit");
        }
        static void Notify((Collider a, Collider b) p, string msg)
        {
            foreach (var m in p.a.gameObject.comps.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList()) Engine.Call(m, msg, p.b);
            foreach (var m in p.b.gameObject.comps.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList()) Engine.Call(m, msg, p.a);
        }
        // Separating axis test of two oriented boxes.
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            var ca = a.Corners(); var cb = b.Corners();
            var axes = new List<Vector3>(a.Axes()); axes.AddRange(b.Axes());
            foreach (var x in a.Axes()) foreach (var y in b.Axes()) { var c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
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

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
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

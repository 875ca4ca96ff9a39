// Stand-in of the Unity engine: Transform (parent/child hierarchy, local and world pose) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set { lp = value; } }
        public Quaternion localRotation { get => lr; set { lr = value.normalized; } }
        public Vector3 localScale { get => ls; set { ls = value; } }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT != null ? parentT.TransformPoint(lp) : lp;
            set => localPosition = parentT != null ? parentT.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => parentT != null ? parentT.rotation * lr : lr;
            set => localRotation = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT != null ? Vector3.Scale(parentT.lossyScale, ls) : ls;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        public Vector3 TransformPoint(Vector3 p) { var l = lp + lr * Vector3.Scale(ls, p); return parentT != null ? parentT.TransformPoint(l) : l; }
        public Vector3 InverseTransformPoint(Vector3 p) { if (parentT != null) p = parentT.InverseTransformPoint(p); return Div(Quaternion.Inverse(lr) * (p - lp), ls); }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformVector(Vector3 v) { if (parentT != null) v = parentT.InverseTransformVector(v); return Div(Quaternion.Inverse(lr) * v, ls); }

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT && (p != null || Engine.roots.Contains(go))) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't set the parent to a child of this transform."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool keep = root.go.dontDestroy;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) { p.children.Add(this); go.dontDestroy = false; }
            else { Engine.roots.Add(go); go.dontDestroy = keep; }
            if (worldPositionStays) { position = wp; rotation = wr; ls = p != null ? Div(ws, p.lossyScale) : ws; }
            Engine.Refresh(go);
        }
        public void SetAsLastSibling() { var s = parentT != null ? parentT.children : null; if (s != null) { s.Remove(this); s.Add(this); } else { Engine.roots.Remove(go); Engine.roots.Add(go); } }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t.parentT; if (t == null) return null; continue; }
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Only anchors, sizeDelta and pivot are kept, unlike Unity, which also has
        /// anchoredPosition and offsets; nothing here moves the rect within its parent.
        /// </summary>
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        internal static RectTransform Replace(Transform t)
        {
            var r = new RectTransform { go = t.go, parentT = t.parentT, children = t.children, lp = t.lp, lr = t.lr, ls = t.ls };
            t.go.comps[0] = r;
            if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(t)] = r;
            foreach (var c in r.children) c.parentT = r;
            return r;
        }
        // Size from the anchors' share of the parent's rect (the screen at the top) plus sizeDelta.
        public Rect rect
        {
            get
            {
                var pr = parentT is RectTransform p ? p.rect : new Rect(0, 0, Screen.width, Screen.height);
                float w = sizeDelta.x + pr.width * (anchorMax.x - anchorMin.x), h = sizeDelta.y + pr.height * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
    }
}

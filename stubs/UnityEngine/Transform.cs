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
        [NonSerialized] public bool hasChanged = true;

        public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get => lr; set { lr = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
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
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        public Vector3 TransformPoint(Vector3 p) { var l = lp + lr * Vector3.Scale(ls, p); return parentT != null ? parentT.TransformPoint(l) : l; }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) { if (parentT != null) p = parentT.InverseTransformPoint(p); return Div(Quaternion.Inverse(lr) * (p - lp), ls); }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));
        public Vector3 TransformVector(Vector3 v) { var l = lr * Vector3.Scale(ls, v); return parentT != null ? parentT.TransformVector(l) : l; }
        public Vector3 InverseTransformVector(Vector3 v) { if (parentT != null) v = parentT.InverseTransformVector(v); return Div(Quaternion.Inverse(lr) * v, ls); }

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) => position += relativeTo != null ? relativeTo.TransformDirection(t) : t;
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
        public void LookAt(Vector3 p, Vector3 worldUp) { var d = p - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp); }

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
            hasChanged = true;
            Engine.Refresh(go);
        }
        List<Transform> Siblings => parentT != null ? parentT.children : null;
        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Engine.roots.IndexOf(go);
        public void SetSiblingIndex(int i)
        {
            if (parentT == null) { Engine.roots.Remove(go); Engine.roots.Insert(Mathf.Clamp(i, 0, Engine.roots.Count), go); return; }
            var s = parentT.children; s.Remove(this); s.Insert(Mathf.Clamp(i, 0, s.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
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
        public Transform FindChild(string path) => Find(path);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        public enum Edge { Left, Right, Top, Bottom }
        public enum Axis { Horizontal, Vertical }
        internal static RectTransform Replace(Transform t)
        {
            var r = new RectTransform { go = t.go, parentT = t.parentT, children = t.children, lp = t.lp, lr = t.lr, ls = t.ls };
            t.go.comps[0] = r;
            if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(t)] = r;
            foreach (var c in r.children) c.parentT = r;
            return r;
        }
        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0, 0, Screen.width, Screen.height);
        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = new Vector2(sizeDelta.x + pr.width * (anchorMax.x - anchorMin.x), sizeDelta.y + pr.height * (anchorMax.y - anchorMin.y));
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => localPosition = new Vector3(value.x, value.y, lp.z); }
        public Vector3 anchoredPosition3D { get => lp; set => localPosition = value; }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect; int i = (int)axis;
            var s = sizeDelta; s[i] = size - (i == 0 ? pr.width : pr.height) * (anchorMax[i] - anchorMin[i]); sizeDelta = s;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            var a = end ? 1f : 0f; var mn = anchorMin; var mx = anchorMax; mn[i] = a; mx[i] = a; anchorMin = mn; anchorMax = mx;
            var s = sizeDelta; s[i] = size; sizeDelta = s;
            var p = anchoredPosition; p[i] = end ? -inset - size * (1 - pivot[i]) : inset + size * pivot[i]; anchoredPosition = p;
        }
        public void GetLocalCorners(Vector3[] c)
        {
            var r = rect;
            c[0] = new Vector3(r.xMin, r.yMin); c[1] = new Vector3(r.xMin, r.yMax); c[2] = new Vector3(r.xMax, r.yMax); c[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] c) { GetLocalCorners(c); for (int i = 0; i < 4; i++) c[i] = TransformPoint(c[i]); }
        public void ForceUpdateRectTransforms() { }
    }
}

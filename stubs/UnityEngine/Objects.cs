// Stand-in of the Unity engine: Object (fake null, Instantiate, Destroy, Find), GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Engine.pendingDestroy.Add((obj, Time.time + t)); }
        /// <summary>
        /// allowAssets is ignored here and the object goes straight to Engine.DestroyNow, asset or
        /// not; Unity refuses to destroy an asset through DestroyImmediate unless allowAssets is
        /// true, and logs an error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowAssets = false) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.dontDestroy = true;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go.comps) if (type.IsInstanceOfType(c)) r.Add(c);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) r.AddRange(Engine.scriptables.Where(s => !s.destroyed && type.IsInstanceOfType(s)));
            return r.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal bool self = true, asset, dontDestroy;
        string goName;
        public int layer;
        string tagName = "Untagged";
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            goName = name;
            comps.Add(new Transform { gameObject = this });
            Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(bool bare) { }
        public override string name { get => goName; set => goName = value; }
        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        /// <summary>
        /// This stub stores any string as the tag; Unity throws a UnityException when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        public bool activeSelf => self;
        public bool activeInHierarchy { get { var p = transform.parentT; return self && (p != null ? p.gameObject.activeInHierarchy : !asset); } }
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) { if (self == value) return; self = value; Engine.Refresh(this); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(RectTransform)) return transform is RectTransform r ? r : RectTransform.Replace(transform);
            if (typeof(Transform).IsAssignableFrom(type)) return null;
            var c = (Component)Activator.CreateInstance(type, true);
            Json.Populate(c, default, 0); // serialized fields left null start empty, as Unity's serializer makes them
            c.gameObject = this;
            comps.Add(c);
            Engine.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(comps.OfType<T>()); }
        public Component[] GetComponents(Type type) => comps.Where(type.IsInstanceOfType).ToArray();
        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray()) foreach (var g in ch.gameObject.Subtree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var g in Subtree(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Subtree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Subtree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.comps.Where(type.IsInstanceOfType)).ToArray();
        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parentT) if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { foreach (var g in Ancestors(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }
        public Component GetComponentInParent(Type type) => Ancestors(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Ancestors(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Engine.roots.ToArray())
                    if (!r.asset && r.name == parts[0] && r.activeInHierarchy) { var t = r.transform.Find(parts[1]); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
                return null;
            }
            return Engine.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool engineAwoken;
        internal virtual void EngineAwake() { }   // the engine's own components' awake (play on awake)
        internal virtual void EngineTick() { }    // the engine's own components' per-frame work (animation, particles)
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void GetComponents<T>(List<T> r) => go.GetComponents(r);
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> r) => go.GetComponentsInChildren(false, r);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> r) => go.GetComponentsInChildren(includeInactive, r);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal bool awoken, onEnabled, started;
        public bool enabled { get => isEnabled; set { if (isEnabled == value) return; isEnabled = value; Engine.RefreshComponent(this); } }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy && awoken;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) { var s = Create(type); Awaken(s); return s; }
        internal static ScriptableObject Create(Type type) { var s = (ScriptableObject)Activator.CreateInstance(type, true); Engine.scriptables.Add(s); return s; }
        internal static void Awaken(ScriptableObject s) { Engine.Call(s, "Awake"); Engine.Call(s, "OnEnable"); }
    }

    public abstract class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    /// <summary>
    /// AsyncOperation has no members in this stub; Unity's exposes isDone, progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done; internal int kind; internal float until; internal int frame; internal Coroutine waitFor;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// This stub drops min and max, so nothing can read them back; Unity's RangeAttribute keeps
    /// them in its public min and max fields.
    /// </summary>
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
}

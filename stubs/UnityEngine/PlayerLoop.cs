// Stand-in of the Unity engine: the player loop (messages, activation, coroutines, deferred destroy) and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int building;

        internal static IEnumerable<GameObject> AllSceneObjects() => roots.Where(r => !r.asset).ToArray().SelectMany(r => r.Subtree(true));
        internal static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        // A message method of any access, declared on the type or a base (as Unity finds them).
        static MethodInfo FindMethod(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methods[(t, name, args)] = m;
        }
        // Calls a message (Awake, Update, OnTriggerEnter(other)...); an exception is logged and the loop goes on, as in Unity.
        internal static bool Call(Object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, arg == null ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            return true;
        }

        // Brings each component of the subtree in line with its object's active state: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go == null || go.destroyed) return;
            foreach (var c in go.comps.ToArray()) RefreshComponent(c);
            foreach (var ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
        }
        internal static void RefreshComponent(Component c)
        {
            if (building > 0 || c.destroyed) return;
            if (!c.engineAwoken && c.gameObject.activeInHierarchy && !(c is MonoBehaviour)) { c.engineAwoken = true; c.EngineAwake(); }
            if (!(c is Behaviour b)) return;
            var go = c.gameObject; bool active = go.activeInHierarchy;
            if (active && !b.awoken) { b.awoken = true; if (b is MonoBehaviour) Call(b, "Awake"); }
            if (c.destroyed || !b.awoken) return;
            bool want = b.enabled && go.activeInHierarchy;
            if (want && !b.onEnabled) { b.onEnabled = true; if (b is MonoBehaviour) Call(b, "OnEnable"); }
            else if (!want && b.onEnabled) { b.onEnabled = false; if (b is MonoBehaviour) Call(b, "OnDisable"); }
            if (!go.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb, x => true);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.Subtree(true).ToList();
                    foreach (var g in all) foreach (var c in g.comps) if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; if (b is MonoBehaviour) Call(b, "OnDisable"); }
                    foreach (var g in all) foreach (var c in g.comps) if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                    var p = go.transform.parentT;
                    if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                    foreach (var g in all) { g.destroyed = true; foreach (var c in g.comps) { c.destroyed = true; if (c is MonoBehaviour mb) Forget(mb); } }
                    break;
                case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
                case Component comp:
                    if (comp is Behaviour bh && bh.onEnabled) { bh.onEnabled = false; if (bh is MonoBehaviour) Call(bh, "OnDisable"); }
                    if (comp is MonoBehaviour m2 && m2.awoken) Call(m2, "OnDestroy");
                    comp.gameObject?.comps.Remove(comp); comp.destroyed = true;
                    if (comp is MonoBehaviour m3) Forget(m3);
                    break;
                case ScriptableObject so: Call(so, "OnDisable"); Call(so, "OnDestroy"); so.destroyed = true; scriptables.Remove(so); break;
                default: obj.destroyed = true; break;
            }
        }
        static void Forget(MonoBehaviour mb) => StopCoroutines(mb, x => true);

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && !c.done && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        // Runs a coroutine up to its next wait. kind: 0 next frame, 1 game time, 2 end of frame, 3 another coroutine.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek(); bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); Finish(co); return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); if (co.stack.Count == 0) { Finish(co); return; } continue; }
                var y = top.Current; co.frame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co.kind = 1; co.until = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.kind = 2; return;
                    case Coroutine c: if (c.done) continue; co.kind = 3; co.waitFor = c; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    // Unity suspends a coroutine that yields an AsyncOperation until the operation
                    // is done. Here the routine resumes at once, in the same frame.
                    case AsyncOperation _: continue;
                    default: co.kind = 0; return;
                }
            }
        }
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                bool ready = endOfFrame ? co.kind == 2 :
                    co.kind == 0 ? co.frame < Time.frameCount :
                    co.kind == 1 ? co.frame < Time.frameCount && Time.time >= co.until :
                    co.kind == 3 && co.waitFor.done;
                if (ready) Advance(co);
            }
        }
        // ---- one frame ----
        internal static void Step()
        {
            // Step never calls FixedUpdate. Unity's player loop calls it at its fixed timestep
            // before Update, so scripts that depend on it get no calls here.
            Time.Advance();
            Input.NextFrame();
            Physics.CheckTriggers();
            var live = LiveBehaviours();
            foreach (var b in live) if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (var b in live) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
            RunCoroutines(false);
            foreach (var g in AllSceneObjects().Where(g => g.activeInHierarchy).ToList())
                foreach (var c in g.comps.ToArray()) if (!(c is MonoBehaviour) && (!(c is Behaviour b) || b.enabled)) c.EngineTick();
            foreach (var b in LiveBehaviours()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
        }
        internal static void EndOfFrame()
        {
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList()) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            SceneLoader.ProcessPending();
        }
        internal static void Reset()
        {
            foreach (var r in roots.ToList()) { foreach (var g in r.Subtree(true)) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; } }
            roots.Clear(); pendingDestroy.Clear(); coroutines.Clear(); scriptables.Clear(); building = 0;
        }
    }

    // Instantiate: a copy of the hierarchy whose serialized fields point at the copies where they pointed inside the original.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is GameObject || original is Component)
            {
                var src = original as GameObject ?? ((Component)original).gameObject;
                var pairs = new List<(Component, Component)>();
                var copy = CopyTree(src, map, pairs);
                copy.name = src.name + "(Clone)";
                foreach (var (a, b) in pairs) CopyFields(a, b, map);
                if (parent != null) { copy.transform.parentT = parent; parent.children.Add(copy.transform); }
                else Engine.roots.Add(copy);
                if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
                else if (parent == null || worldStays) { var t = copy.transform; var st = src.transform; t.position = st.position; t.rotation = st.rotation; }
                Engine.Refresh(copy);
                return map[original];
            }
            var o = (Object)Activator.CreateInstance(original.GetType(), true);
            if (o is ScriptableObject so) Engine.scriptables.Add(so);
            map[original] = o;
            CopyFields(original, o, map);
            o.name = original.name + "(Clone)";
            if (o is ScriptableObject s2) ScriptableObject.Awaken(s2);
            return o;
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(true) { name = src.name, layer = src.layer, tag = src.tag, self = src.self };
            map[src] = go;
            foreach (var c in src.comps)
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go; go.comps.Add(n); map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in src.transform.children)
            {
                var cc = CopyTree(ch.gameObject, map, pairs);
                cc.transform.parentT = go.transform; go.transform.children.Add(cc.transform);
            }
            return go;
        }
        static readonly Assembly engine = typeof(Object).Assembly;
        // As Unity's serializer: the default constructor where there is one, else a blank object.
        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }
        // Unity's rule: public or [SerializeField], not static/readonly/[NonSerialized], of a type it serializes.
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, 0);
        internal static bool IsSerializableType(Type t, int depth)
        {
            // Types nested deeper than seven levels count as not serialized here. This is a
            // shallower cutoff than Unity's limit of ten nested levels.
            if (depth > 7) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Assembly == engine && t.IsValueType) return true;
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                bool copy = f.DeclaringType.Assembly == engine ? !f.IsNotSerialized && !f.IsStatic && !f.IsInitOnly : IsSerialized(f);
                if (copy) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
            }
        }
        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                // A UnityEvent field comes out as a new, empty event, so the copy has no
                // listeners. Unity's Instantiate copies an event's persistent listeners.
                case Events.UnityEventBase _: return Activator.CreateInstance(v.GetType(), true);
                case Delegate _: return v;
            }
            var t = v.GetType();
            // Values nested deeper than seven levels are shared rather than copied. This is also
            // short of Unity's ten-level serialization limit.
            if (t.IsPrimitive || t.IsEnum || depth > 7) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList l && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in l) r.Add(CloneValue(x, map, depth + 1));
                return r;
            }
            if (v is IDictionary d)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) r[e.Key] = CloneValue(e.Value, map, depth + 1);
                return r;
            }
            if (t.IsValueType && t.Assembly == engine) return v;
            if (t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false))
            {
                var n = New(t);
                foreach (var f in Fields(t))
                    if (t.Assembly == engine ? !f.IsStatic && !f.IsNotSerialized : IsSerialized(f)) f.SetValue(n, CloneValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}

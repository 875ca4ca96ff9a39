// Stand-in of the Unity engine: Resources (files under a host-named folder, JSON ScriptableObjects, prefab builders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
        static readonly string[] textExt = { ".txt", ".csv", ".xml", ".bytes", ".json", ".html", ".htm", ".yaml", ".fnt" };
        internal static void Reset() { prefabs.Clear(); cache.Clear(); built.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (cache.TryGetValue((path, type), out var hit) && hit != null) return hit;
            var o = Make(path, type);
            if (o != null) cache[(path, type)] = o;
            return o;
        }
        /// <summary>
        /// This stub frees nothing and only returns an operation, unlike Unity, which unloads
        /// unreferenced assets here.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object asset) { foreach (var k in built.Where(kv => kv.Value == asset).Select(kv => kv.Key).ToList()) built.Remove(k); foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, asset)).Select(kv => kv.Key).ToList()) cache.Remove(k); }

        static Object Make(string path, Type type)
        {
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface) && prefabs.TryGetValue(path, out var build))
            {
                if (!built.TryGetValue(path, out var go) || go == null)
                {
                    Engine.building++;
                    try { go = build(); } finally { Engine.building--; }
                    if (go == null) return null;
                    if (go.transform.parent == null) Engine.roots.Remove(go);
                    go.asset = true; built[path] = go;
                }
                return type == typeof(Object) || type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            var dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(path);
            var files = Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")).ToList();
            if (files.Count == 0) return null;
            var text = files.FirstOrDefault(f => textExt.Contains(Path.GetExtension(f).ToLowerInvariant()));
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var json = files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
                // A ScriptableObject loads only from a .json file of the same name, unlike Unity,
                // which reads its own serialized asset.
                return json == null ? null : Json.LoadScriptable(File.ReadAllText(json), type, stem);
            }
            if (type == typeof(TextAsset) || type == typeof(Object) && text != null)
                return text == null ? null : new TextAsset { data = File.ReadAllBytes(text), name = stem };
            // Sprites, audio clips and materials come back as blank objects named after the file,
            // with nothing read from it. Asking for Object on a non-text file gives a TextAsset of
            // its raw bytes, where Unity gives the imported asset.
            Object blank =
                type == typeof(Sprite) ? new Sprite() :
                type == typeof(AudioClip) ? new AudioClip() :
                type == typeof(Material) ? new Material(Shader.Find("Standard")) :
                type == typeof(Object) ? new TextAsset { data = File.ReadAllBytes(files[0]) } : null;
            if (blank != null) blank.name = stem;
            return blank;
        }
    }

    // Unity's serialized-field JSON: public and [SerializeField] fields; enums as number or name; Object fields stay null;
    // fields missing from the JSON keep their initial values.
    internal static class Json
    {
        internal static ScriptableObject LoadScriptable(string text, Type type, string name)
        {
            using var doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var root = doc.RootElement;
            if (root.TryGetProperty("$type", out var tn))
            {
                var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tn.GetString())).FirstOrDefault(x => x != null);
                if (t != null && type.IsAssignableFrom(t)) type = t;
            }
            if (type.IsAbstract) return null;
            var so = ScriptableObject.Create(type);
            Populate(so, root, 0);
            so.name = name;
            ScriptableObject.Awaken(so);
            return so;
        }
        internal static void Populate(object target, JsonElement json, int depth)
        {
            foreach (var f in Cloner.Fields(target.GetType()).Where(Cloner.IsSerialized))
            {
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out var v)) f.SetValue(target, Convert(v, f.FieldType, f.GetValue(target), depth));
                else if (f.GetValue(target) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(target, Default(f.FieldType, depth));
            }
        }
        static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (depth > 6 || t.IsAbstract) return null;
            var o = Cloner.New(t);
            if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>)) Populate(o, default, depth + 1);
            return o;
        }
        static object Convert(JsonElement e, Type t, object current, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? current : Default(t, depth);
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
            if (t == typeof(LayerMask) && e.ValueKind == JsonValueKind.Number) return (LayerMask)e.GetInt32();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
            if (t.IsPrimitive)
            {
                var d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetDouble();
                return System.Convert.ChangeType(d, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Convert(x, et, null, depth + 1)).ToList() : new List<object>();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t); foreach (var x in items) l.Add(x); return l;
            }
            var o = current ?? (t.IsAbstract ? null : Cloner.New(t));
            if (o != null && depth < 8) Populate(o, e, depth + 1);
            return o;
        }
    }
}

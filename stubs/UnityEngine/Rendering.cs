// Stand-in of the Unity engine: Camera (projection math) and state-only rendering, assets, audio, animation, particles, gizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic; public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        /// <summary>
        /// aspect follows the screen size and has no setter, whereas Unity's Camera.aspect can be
        /// assigned and otherwise uses the camera's own pixel rectangle.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Engine.AllSceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").SelectMany(g => g.comps.OfType<Camera>()).FirstOrDefault(c => c.enabled);
        // Half extents of the view at camera-space depth z.
        Vector2 Half(float z) { float t = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); return orthographic ? new Vector2(orthographicSize * aspect, orthographicSize) : new Vector2(t * aspect * z, t * z); }
        Vector3 ViewportToWorld(Vector3 v) { var h = Half(v.z); return transform.position + transform.rotation * new Vector3((2 * v.x - 1) * h.x, (2 * v.y - 1) * h.y, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorld(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position); var h = Half(orthographic ? 1 : l.z);
            return new Vector3(l.x / h.x * 0.5f + 0.5f, l.y / h.y * 0.5f + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorld(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height));
        public void CopyFrom(Camera o)
        {
            orthographic = o.orthographic; orthographicSize = o.orthographicSize; fieldOfView = o.fieldOfView; nearClipPlane = o.nearClipPlane; farClipPlane = o.farClipPlane;
            transform.position = o.transform.position; transform.rotation = o.transform.rotation; gameObject.layer = o.gameObject.layer;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out var i)) ids[name] = i = ids.Count + 1; return i; }
        public static Shader Find(string name) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name }; return s; }
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<int, object> props = new Dictionary<int, object>();
        public Shader shader; public int renderQueue = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { props = new Dictionary<int, object>(source.props); shader = source.shader; renderQueue = source.renderQueue; name = source.name; }
        static int Id(string n) => Shader.PropertyToID(n);
        public bool HasProperty(string n) => HasProperty(Id(n));
        /// <summary>
        /// _Color is reported present on every material whatever its shader, unlike Unity, where
        /// HasProperty depends on the properties the shader declares.
        /// </summary>
        public bool HasProperty(int id) => props.ContainsKey(id) || id == Id("_Color");
        public Color color { get => GetColor(Id("_Color")); set => SetColor(Id("_Color"), value); }
        public void SetColor(string n, Color c) => SetColor(Id(n), c);
        public void SetColor(int id, Color c) => props[id] = c;
        public Color GetColor(string n) => GetColor(Id(n));
        public Color GetColor(int id) => props.TryGetValue(id, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float v) => SetFloat(Id(n), v);
        public void SetFloat(int id, float v) => props[id] = v;
        public float GetFloat(string n) => GetFloat(Id(n));
        public float GetFloat(int id) => props.TryGetValue(id, out var v) && v is float f ? f : 0f;
    }

    public class Renderer : Component
    {
        bool on = true; [NonSerialized] bool instanced;
        public Material sharedMaterial; public int sortingOrder;
        public bool enabled { get => on; set => on = value; }
        // Unity gives a renderer its own copy the first time .material is read.
        public Material material
        {
            get { if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; instanced = true; } return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }
    public class Sprite : Object { }
    public class TextAsset : Object
    {
        [NonSerialized] internal byte[] data = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class AudioClip : Object { public float length = 1f; }
    /// Holds state and records what it played (names in Played); a clip plays for its length.
    public class AudioSource : Behaviour
    {
        public AudioClip clip; public float volume = 1f; public bool loop, mute, playOnAwake = true;
        [NonSerialized] public readonly List<string> Played = new List<string>();
        [NonSerialized] float startedAt = -1;
        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length);
        public void Play() { if (clip == null) return; startedAt = Time.time; Played.Add(clip.name); }
        public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c.name); }
        public void Stop() => startedAt = -1;
        internal override void EngineAwake() { if (playOnAwake) Play(); }
    }

    // Animator: parameters as state; the current state plays through in time (1 s long).
    public struct AnimatorStateInfo
    {
        internal int hash; internal float time;
        public float normalizedTime => time;
        /// <summary>
        /// Every state lasts one second here, whereas Unity takes the length from the state's clip.
        /// </summary>
        public float length => 1f;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }
    public class Animator : Behaviour
    {
        public float speed = 1f;
        [NonSerialized] Dictionary<int, object> pars = new Dictionary<int, object>();
        [NonSerialized] int state; [NonSerialized] float stateTime;
        /// <summary>
        /// These hashes differ from Unity's. .NET randomises string hash codes per process, so they
        /// can change between runs and must not be stored or written into code as constants.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode(StringComparison.Ordinal) & 0x7fffffff;
        public void SetBool(string n, bool v) => pars[StringToHash(n)] = v;
        public void SetBool(int id, bool v) => pars[id] = v;
        public void SetFloat(string n, float v) => pars[StringToHash(n)] = v;
        public void SetInteger(string n, int v) => pars[StringToHash(n)] = v;
        public void SetInteger(int id, int v) => pars[id] = v;
        public void SetTrigger(string n) { pars[StringToHash(n)] = true; stateTime = 0; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = StringToHash(stateName); stateTime = normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { hash = state, time = stateTime };
        /// <summary>
        /// Always false here, as no transitions exist. Unity reports true while the controller
        /// blends between states.
        /// </summary>
        public bool IsInTransition(int layer) => false;
        internal override void EngineTick() => stateTime += Time.deltaTime * speed;
    }

    public class AnimationClip : Object { public float length = 1f; }
    public class AnimationState { public AnimationClip clip; public float speed = 1f, normalizedTime; public bool enabled; }
    // Legacy Animation: its clip's state, playing through in time.
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        [NonSerialized] List<AnimationState> states;
        List<AnimationState> States => states ??= clip == null ? new List<AnimationState>() : new List<AnimationState> { new AnimationState { clip = clip } };
        public int GetClipCount() => States.Count;
        public IEnumerator GetEnumerator() => States.GetEnumerator();
        public bool isPlaying => States.Any(s => s.enabled);
        public bool Play() { var s = States.FirstOrDefault(); if (s == null) return false; s.enabled = true; s.normalizedTime = 0; return true; }
        public void Stop() { foreach (var s in States) { s.enabled = false; s.normalizedTime = 0; } }
        internal override void EngineTick()
        {
            foreach (var s in States.Where(s => s.enabled))
                if ((s.normalizedTime += Time.deltaTime * s.speed / s.clip.length) >= 1f && s.speed > 0) { s.enabled = false; s.normalizedTime = 0; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool loop = true, playOnAwake = true; public float duration = 5f;
        [NonSerialized] float t; [NonSerialized] bool playing;
        public float time => t;
        public bool isPlaying => playing;
        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }
        public void Simulate(float time, bool withChildren = true, bool restart = true) { foreach (var p in Systems(withChildren)) { p.t = (restart ? 0 : p.t) + time; p.playing = false; } }
        internal override void EngineAwake() { if (playOnAwake) playing = true; }
        internal override void EngineTick() { if (playing && (t += Time.deltaTime) >= duration && !loop) playing = false; }
    }

    public class Projector : Behaviour { }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1);
        public static float ambientIntensity { get; set; } = 1f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
    }

    /// Editor drawing: nothing to draw.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 from, Vector3 dir) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawIcon(Vector3 c, string name, bool allowScaling = true) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

// Stand-in of the Unity engine: Camera (projection math), and state-only rendering, assets, audio, animation, particles, lights, gizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }

    public class Camera : Behaviour
    {
        public bool orthographic; public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox; public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask = -1; public Rect rect = new Rect(0, 0, 1, 1); public RenderTexture targetTexture;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings; public bool useOcclusionCulling = true, allowHDR, allowMSAA;
        public DepthTextureMode depthTextureMode;
        float aspectSet = -1;
        public float aspect { get => aspectSet > 0 ? aspectSet : (float)pixelWidth / pixelHeight; set => aspectSet = value; }
        public void ResetAspect() => aspectSet = -1;
        public int pixelWidth => Mathf.Max(1, Mathf.RoundToInt(Screen.width * rect.width));
        public int pixelHeight => Mathf.Max(1, Mathf.RoundToInt(Screen.height * rect.height));
        public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        public static Camera main => Engine.AllSceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").SelectMany(g => g.comps.OfType<Camera>()).FirstOrDefault(c => c.enabled);
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        // Half extents of the view at distance z (camera space).
        Vector2 Half(float z) => orthographic ? new Vector2(orthographicSize * aspect, orthographicSize) : new Vector2(Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect, Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad)) * z;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z);
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var h = Half(v.z); var t = transform;
            return t.position + t.rotation * new Vector3((2 * v.x - 1) * h.x, (2 * v.y - 1) * h.y, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            var h = Half(orthographic ? 1 : l.z);
            return new Vector3(l.x / h.x * 0.5f + 0.5f, l.y / h.y * 0.5f + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var t = transform;
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), t.forward);
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, near - t.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public void CopyFrom(Camera o)
        {
            orthographic = o.orthographic; orthographicSize = o.orthographicSize; fieldOfView = o.fieldOfView; nearClipPlane = o.nearClipPlane;
            farClipPlane = o.farClipPlane; depth = o.depth; clearFlags = o.clearFlags; backgroundColor = o.backgroundColor; cullingMask = o.cullingMask;
            rect = o.rect; targetTexture = o.targetTexture; aspectSet = o.aspectSet; renderingPath = o.renderingPath;
            transform.position = o.transform.position; transform.rotation = o.transform.rotation; gameObject.layer = o.gameObject.layer;
        }
        public void Render() { }
    }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out var i)) ids[name] = i = ids.Count + 1; return i; }
        public static Shader Find(string name) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name }; return s; }
        public int renderQueue => 2000;
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<int, object> props = new Dictionary<int, object>();
        public Shader shader; public int renderQueue = 2000; public string[] shaderKeywords = new string[0];
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }
        public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<int, object>(m.props); renderQueue = m.renderQueue; }
        T Get<T>(int id, T def) => props.TryGetValue(id, out var v) && v is T t ? t : def;
        static int Id(string n) => Shader.PropertyToID(n);
        public bool HasProperty(string n) => props.ContainsKey(Id(n)) || n == "_Color" || n == "_MainTex";
        public bool HasProperty(int id) => props.ContainsKey(id);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => Get(Id("_MainTex_ST_offset"), Vector2.zero); set => props[Id("_MainTex_ST_offset")] = value; }
        public Vector2 mainTextureScale { get => Get(Id("_MainTex_ST_scale"), Vector2.one); set => props[Id("_MainTex_ST_scale")] = value; }
        public void SetColor(string n, Color c) => props[Id(n)] = c;
        public void SetColor(int id, Color c) => props[id] = c;
        public Color GetColor(string n) => Get(Id(n), Color.white);
        public Color GetColor(int id) => Get(id, Color.white);
        public void SetFloat(string n, float v) => props[Id(n)] = v;
        public void SetFloat(int id, float v) => props[id] = v;
        public float GetFloat(string n) => Get(Id(n), 0f);
        public float GetFloat(int id) => Get(id, 0f);
        public void SetInt(string n, int v) => SetFloat(n, v);
        public void SetInt(int id, int v) => SetFloat(id, v);
        public int GetInt(string n) => (int)GetFloat(n);
        public int GetInt(int id) => (int)GetFloat(id);
        public void SetVector(string n, Vector4 v) => props[Id(n)] = v;
        public void SetVector(int id, Vector4 v) => props[id] = v;
        public Vector4 GetVector(string n) => Get(Id(n), Vector4.zero);
        public Vector4 GetVector(int id) => Get(id, Vector4.zero);
        public void SetTexture(string n, Texture t) => props[Id(n)] = t;
        public void SetTexture(int id, Texture t) => props[id] = t;
        public Texture GetTexture(string n) => Get<Texture>(Id(n), null);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public void EnableKeyword(string k) { if (!shaderKeywords.Contains(k)) shaderKeywords = shaderKeywords.Append(k).ToArray(); }
        public void DisableKeyword(string k) => shaderKeywords = shaderKeywords.Where(x => x != k).ToArray();
        public bool IsKeywordEnabled(string k) => shaderKeywords.Contains(k);
    }

    public class Renderer : Component
    {
        bool on = true; [NonSerialized] bool instanced;
        public Material[] sharedMaterials = new Material[0];
        public int sortingOrder, sortingLayerID; public string sortingLayerName = "Default";
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On; public bool receiveShadows = true;
        public bool enabled { get => on; set => on = value; }
        public bool isVisible => on && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set { sharedMaterials = new[] { value }; instanced = false; } }
        // Unity gives each renderer its own copy the first time .material is read.
        public Material[] materials
        {
            get { if (!instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; } return sharedMaterials; }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite; public Color color = Color.white; public bool flipX, flipY;
    }
    public class LineRenderer : Renderer
    {
        public int positionCount; public float startWidth = 1, endWidth = 1; public Color startColor = Color.white, endColor = Color.white; public bool useWorldSpace = true;
        Vector3[] pts = new Vector3[0];
        public void SetPosition(int i, Vector3 p) { if (pts.Length < positionCount) Array.Resize(ref pts, positionCount); pts[i] = p; }
        public Vector3 GetPosition(int i) => i < pts.Length ? pts[i] : Vector3.zero;
    }
    public class MeshFilter : Component { public Mesh sharedMesh; public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; } }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0]; public int[] triangles = new int[0]; public Vector2[] uv = new Vector2[0]; public Color[] colors = new Color[0];
        public Bounds bounds;
        public void RecalculateBounds() { bounds = new Bounds(vertices.FirstOrDefault(), Vector3.zero); foreach (var v in vertices) bounds.Encapsulate(v); }
        public void RecalculateNormals() { }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
    }

    public class Texture : Object { public int width = 4, height = 4; public FilterMode filterMode = FilterMode.Bilinear; public TextureWrapMode wrapMode; }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
        public Texture2D(int w, int h, TextureFormat f, bool mipmap) : this(w, h) { }
        public Color GetPixel(int x, int y) => Color.white;
        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public byte[] EncodeToPNG() => new byte[0];
    }
    public class RenderTexture : Texture { public RenderTexture(int w, int h, int depth) { width = w; height = h; } }
    public class Sprite : Object
    {
        public Texture2D texture; public Rect rect; public Vector2 pivot; public float pixelsPerUnit = 100;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu = 100) => new Sprite { texture = t, rect = r, pivot = pivot, pixelsPerUnit = ppu, name = t?.name ?? "" };
    }
    public class TextAsset : Object
    {
        [NonSerialized] internal byte[] data = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }
    public class Font : Object { public int fontSize = 14; public bool dynamic = true; public Font() { } public Font(string name) { this.name = name; } }

    public class AudioClip : Object
    {
        public float length = 1f; public int samples = 44100, channels = 1, frequency = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }
    /// Holds state and records what played; a sound plays for its clip's length.
    public class AudioSource : Behaviour
    {
        public AudioClip clip; public float volume = 1f, pitch = 1f, spatialBlend, panStereo, minDistance = 1, maxDistance = 500; public bool loop, mute, playOnAwake = true, ignoreListenerPause, bypassEffects;
        public int priority = 128;
        [NonSerialized] public readonly List<string> played = new List<string>();
        [NonSerialized] float startedAt = -1; [NonSerialized] bool paused;
        public static event Action<AudioSource, AudioClip> Played;
        public float time { get => startedAt < 0 ? 0 : Time.time - startedAt; set => startedAt = Time.time - value; }
        public bool isPlaying => startedAt >= 0 && !paused && clip != null && (loop || Time.time - startedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        void Record(AudioClip c) { if (c == null) return; played.Add(c.name); Played?.Invoke(this, c); }
        public void Play() { if (clip == null) return; startedAt = Time.time; paused = false; Record(clip); }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c) => Record(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => Record(c);
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float volume = 1f) { if (c != null) Played?.Invoke(null, c); }
        public void Stop() { startedAt = -1; paused = false; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
    }

    // ---- animation: parameters as state, a current state that plays through in time ----
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }
    public struct AnimatorStateInfo
    {
        internal int hash; internal float time, len, spd;
        public int shortNameHash => hash; public int fullPathHash => hash; public int nameHash => hash;
        public float normalizedTime => time; public float length => len; public float speed => spd; public float speedMultiplier => 1f;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public bool IsTag(string tag) => false;
    }
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController; public float speed = 1f; public bool applyRootMotion;
        public AnimatorCullingMode cullingMode; public AnimatorUpdateMode updateMode;
        [NonSerialized] Dictionary<int, object> pars = new Dictionary<int, object>();
        [NonSerialized] int state; [NonSerialized] float stateTime; [NonSerialized] float stateLength = 1f;
        /// Length of a state in seconds (1 s unless the host or a test says otherwise).
        public static readonly Dictionary<string, float> StateLengths = new Dictionary<string, float>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public static int StringToHash(string name) { int h = name.GetHashCode(StringComparison.Ordinal) & 0x7fffffff; names[h] = name; return h; }
        public bool isInitialized => gameObject.activeInHierarchy;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => 1;
        T Get<T>(int id) => pars.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetBool(string n, bool v) => pars[StringToHash(n)] = v;
        public void SetBool(int id, bool v) => pars[id] = v;
        public bool GetBool(string n) => Get<bool>(StringToHash(n));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetFloat(string n, float v) => pars[StringToHash(n)] = v;
        public void SetFloat(int id, float v) => pars[id] = v;
        public float GetFloat(string n) => Get<float>(StringToHash(n));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInteger(string n, int v) => pars[StringToHash(n)] = v;
        public void SetInteger(int id, int v) => pars[id] = v;
        public int GetInteger(string n) => Get<int>(StringToHash(n));
        public int GetInteger(int id) => Get<int>(id);
        public void SetTrigger(string n) => SetTrigger(StringToHash(n));
        public void SetTrigger(int id) { pars[id] = true; Restart(id); }
        public void ResetTrigger(string n) => pars.Remove(StringToHash(n));
        public void ResetTrigger(int id) => pars.Remove(id);
        void Restart(int hash) { state = hash; stateTime = 0; stateLength = names.TryGetValue(hash, out var n) && StateLengths.TryGetValue(n, out var l) ? l : 1f; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Restart(StringToHash(stateName)); stateTime = normalizedTime; }
        public void Play(int hash, int layer = -1, float normalizedTime = 0f) { Restart(hash); stateTime = normalizedTime; }
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = 0f) => Play(stateName, layer, normalizedTime);
        public void Rebind() { pars.Clear(); Restart(0); }
        public void Update(float dt) => stateTime += dt * speed / stateLength;
        internal override void EngineTick() { if (enabled) Update(Time.deltaTime); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { hash = state, time = stateTime, len = stateLength, spd = speed };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
        public bool IsInTransition(int layer) => false;
    }

    public class AnimationClip : Object { public float length = 1f, frameRate = 60f; public WrapMode wrapMode; public bool legacy = true; }
    public class AnimationState
    {
        public AnimationClip clip; public string name; public float speed = 1f, normalizedTime, weight; public bool enabled; public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 1f;
        public float time { get => normalizedTime * length; set => normalizedTime = value / length; }
    }
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip; public bool playAutomatically = true; public WrapMode wrapMode;
        [NonSerialized] List<AnimationState> states;
        List<AnimationState> States
        {
            get
            {
                if (states == null) { states = new List<AnimationState>(); if (clip != null) AddClip(clip, clip.name); }
                return states;
            }
        }
        public void AddClip(AnimationClip c, string newName) { var s = States; if (s.All(x => x.name != newName)) s.Add(new AnimationState { clip = c, name = newName }); }
        public int GetClipCount() => States.Count;
        public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => States.GetEnumerator();
        public bool isPlaying => States.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;
        public bool Play() { var s = States.FirstOrDefault(x => x.clip == clip) ?? States.FirstOrDefault(); if (s == null) return false; s.enabled = true; s.normalizedTime = 0; return true; }
        public bool Play(string name) { var s = this[name]; if (s == null) return false; foreach (var x in States) x.enabled = false; s.enabled = true; s.normalizedTime = 0; return true; }
        public void Stop() { foreach (var s in States) { s.enabled = false; s.normalizedTime = 0; } }
        public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
        public void Rewind() { foreach (var s in States) s.normalizedTime = 0; }
        public void Sample() { }
        internal override void EngineTick()
        {
            foreach (var s in States.Where(s => s.enabled))
            {
                s.normalizedTime += Time.deltaTime * s.speed / s.length;
                if (s.normalizedTime >= 1f && s.speed > 0 && wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.Loop) { s.enabled = false; s.normalizedTime = 0; }
            }
        }
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public class ParticleSystem : Component
    {
        [Serializable] public struct MinMaxCurve { public float constant; public MinMaxCurve(float c) { constant = c; } public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c); }
        [Serializable] public struct MinMaxGradient { public Color color; public MinMaxGradient(Color c) { color = c; } public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c); }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value.constant; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value.constant; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public float simulationSpeed { get => ps.playbackSpeed; set => ps.playbackSpeed = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.simulationSpace; set => ps.simulationSpace = value; }
        }
        public struct EmissionModule { internal ParticleSystem ps; public bool enabled { get => ps.emissionOn; set => ps.emissionOn = value; } public MinMaxCurve rateOverTime { get => ps.emissionRate; set => ps.emissionRate = value.constant; } }
        public struct ShapeModule { internal ParticleSystem ps; public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; } public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; } }
        public float duration = 5f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, playbackSpeed = 1f, emissionRate = 10f, shapeRadius = 1f, startDelay;
        public Vector3 shapeScale = Vector3.one; public bool loop = true, playOnAwake = true; internal bool emissionOn = true;
        public Color startColor = Color.white; public int maxParticles = 1000; public ParticleSystemSimulationSpace simulationSpace;
        [NonSerialized] float t; [NonSerialized] bool playing, paused;
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public bool enableEmission { get => emissionOn; set => emissionOn = value; }
        public float time { get => t; set => t = value; }
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public bool isEmitting => playing && emissionOn;
        public int particleCount => playing ? Mathf.Min(maxParticles, Mathf.CeilToInt(emissionRate * Mathf.Min(t, startLifetime))) : 0;
        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { if (!p.playing) p.t = 0; p.playing = true; p.paused = false; } }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior b = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Systems(withChildren)) p.playing = false; }
        public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.t = 0; }
        public void Emit(int count) { }
        public void Simulate(float time, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Systems(withChildren)) { if (restart) p.t = 0; p.t += time; p.playing = true; p.paused = true; }
        }
        public bool IsAlive(bool withChildren = true) => Systems(withChildren).Any(p => p.playing);
        internal override void EngineAwake() { if (playOnAwake) Play(false); }
        internal override void EngineTick()
        {
            if (!playing || paused) return;
            t += Time.deltaTime * playbackSpeed;
            if (!loop && t >= duration + startLifetime) playing = false;
        }
    }
    public class ParticleSystemRenderer : Renderer { }

    public class Projector : Behaviour
    {
        public Material material; public bool orthographic; public float orthographicSize = 10, fieldOfView = 60, nearClipPlane = 0.1f, farClipPlane = 100, aspectRatio = 1;
        public int ignoreLayers;
    }
    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public LightType type = LightType.Point; public Color color = Color.white; public float intensity = 1, range = 10, spotAngle = 30, shadowStrength = 1; public LightShadows shadows; public int cullingMask = -1; }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static float ambientIntensity { get; set; } = 1f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Material skybox { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 from, Vector3 dir) { }
        public static void DrawRay(Ray r) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawIcon(Vector3 c, string name, bool allowScaling = true) { }
    }
    public struct Matrix4x4
    {
        public static Matrix4x4 identity => new Matrix4x4();
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

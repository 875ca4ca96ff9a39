// Stand-in of the Unity engine: WWW and WWWForm, real HTTP to loopback only (other hosts only through the host table).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly Dictionary<string, int> hostMap = new Dictionary<string, int>();
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool done; string err; byte[] data = new byte[0];
        Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string url { get; }
        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }
        WWW(string url, byte[] post, Dictionary<string, string> reqHeaders, object _)
        {
            this.url = url;
            var target = Route(url);
            if (target == null) { err = "Cannot resolve destination host"; done = true; return; }
            var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (post != null)
            {
                req.Content = new ByteArrayContent(post);
                var ct = reqHeaders?.FirstOrDefault(h => h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)).Value ?? "application/x-www-form-urlencoded";
                req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
            }
            if (reqHeaders != null) foreach (var h in reqHeaders) if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            lock (inFlight) inFlight.Add(System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    using var resp = await client.SendAsync(req);
                    var body = await resp.Content.ReadAsByteArrayAsync();
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["STATUS"] = $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}" };
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key] = string.Join(", ", h.Value);
                    data = body; headers = hs;
                    if (!resp.IsSuccessStatusCode) err = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
                }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
                finally { done = true; }
            }));
        }
        // A loopback reply takes less than a frame: each frame first waits (5 s at most) for the requests in flight.
        static readonly List<System.Threading.Tasks.Task> inFlight = new List<System.Threading.Tasks.Task>();
        internal static void AwaitInFlight()
        {
            System.Threading.Tasks.Task[] all;
            lock (inFlight) { all = inFlight.ToArray(); inFlight.Clear(); }
            System.Threading.Tasks.Task.WaitAll(all, 5000);
        }
        // Loopback passes; a mapped host goes to 127.0.0.1:port as plain http; anything else is refused before sending.
        static Uri Route(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || (u.Scheme != "http" && u.Scheme != "https")) return null;
            var host = u.Host.ToLowerInvariant();
            if (host == "localhost" || host == "127.0.0.1" || host == "[::1]") return u;
            LoadEnvMap();
            if (!hostMap.TryGetValue(host, out var port)) return null;
            return new UriBuilder(u) { Scheme = "http", Host = "127.0.0.1", Port = port }.Uri;
        }
        static bool envLoaded;
        static void LoadEnvMap()
        {
            if (envLoaded) return; envLoaded = true;
            foreach (var p in (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = p.Split('='); if (kv.Length == 2 && int.TryParse(kv[1].Trim(), out var port) && !hostMap.ContainsKey(kv[0].Trim().ToLowerInvariant())) hostMap[kv[0].Trim().ToLowerInvariant()] = port;
            }
        }
        public bool isDone => done;
        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public byte[] bytes => done ? data : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : "";
        public Dictionary<string, string> responseHeaders => done ? headers : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<(string, string)> fields = new List<(string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Item1) + "=" + Uri.EscapeDataString(f.Item2))));
    }
}

namespace UnityEngine.Analytics
{
    /// Unity's own analytics: the game names the namespace only; nothing is sent.
    public static class Analytics { }
}

// Stand-in of the game's server: the api/evoexplores user, referral-key and feedback methods and home/getlocalization over HTTP on 127.0.0.1, users in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        const int KeysRequired = 10;
        const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        sealed class User
        {
            public string Invite, Salt, Token;
            public int KeysAvaliable;
            public User InvitedBy;
            public bool RewardChapterCompleted;
        }

        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Dictionary<string, User> users = new Dictionary<string, User>();

        public int Port { get; }
        /// <summary>The version the settings name as the latest (android); above the game's, it prompts an update.</summary>
        public string LatestVersion { get; set; } = "0.0.0.0";
        /// <summary>Seconds of play before the rate-us window (serverSettings rateUsDelay).</summary>
        public int RateUsDelay { get; set; } = 10;
        /// <summary>The localization CSV that home/getlocalization answers; empty: none.</summary>
        public string Localization { get; set; } = string.Empty;
        /// <summary>The feedback texts received, in order.</summary>
        public List<string> Feedback { get; } = new List<string>();

        Server()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptLoop();
        }

        /// <summary>Starts a server on 127.0.0.1 on a free port (see Port).</summary>
        public static Server Start() { return new Server(); }

        public void Dispose() { listener.Stop(); }

        async void acceptLoop()
        {
            try
            {
                while (true)
                    serve(await listener.AcceptTcpClientAsync());
            }
            catch (Exception e) when (e is ObjectDisposedException || e is SocketException) { }
        }

        async void serve(TcpClient client)
        {
            using (client)
            try
            {
                var stream = client.GetStream();
                var data = new MemoryStream();
                var chunk = new byte[8192];
                int headEnd = 0, length = 0;
                string[] head = null;
                while (head == null || data.Length < headEnd + 4 + length)
                {
                    int read = await stream.ReadAsync(chunk, 0, chunk.Length);
                    if (read == 0) return;
                    data.Write(chunk, 0, read);
                    // Latin-1 keeps one char per byte, so offsets in the text are byte offsets.
                    headEnd = Encoding.Latin1.GetString(data.ToArray()).IndexOf("\r\n\r\n");
                    if (headEnd < 0) continue;
                    head = Encoding.Latin1.GetString(data.ToArray(), 0, headEnd).Split("\r\n");
                    var lengthLine = head.FirstOrDefault(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                    length = lengthLine == null ? 0 : int.Parse(lengthLine.Substring(15).Trim());
                }
                var body = Encoding.UTF8.GetString(data.ToArray(), headEnd + 4, length);
                var target = head[0].Split(' ')[1];
                var query = target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : string.Empty;
                var path = target.Split('?')[0].Trim('/').ToLowerInvariant();

                string answer = string.Empty, hash = null;
                if (path == "home/getlocalization")
                {
                    answer = Localization ?? string.Empty;
                }
                else if (path.StartsWith("api/evoexplores/"))
                {
                    var args = parseForm(query + "&" + body);
                    lock (users)
                        answer = api(path.Substring(16), args);
                    hash = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(answer)));
                }
                var bytes = Encoding.UTF8.GetBytes(answer);
                var header = "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length
                    + (hash == null ? string.Empty : "\r\nHASH: " + hash) + "\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(header));
                await stream.WriteAsync(bytes);
            }
            catch (Exception)
            {
                // A broken request or connection only drops that connection.
            }
        }

        /// <summary>Fields of a query string or an application/x-www-form-urlencoded body.</summary>
        static Dictionary<string, string> parseForm(string text)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=', 2);
                fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
            }
            return fields;
        }

        /// <summary>One api/evoexplores method; the answer is the UserState XML with its error code.</summary>
        string api(string method, Dictionary<string, string> args)
        {
            string guid;
            if (!args.TryGetValue("guid", out guid))
                args.TryGetValue("DeviceGuid", out guid);
            User user;
            users.TryGetValue(guid ?? string.Empty, out user);
            if (method == "registernewuser")
            {
                if (user != null)
                    return userState(null, 201);
                user = users[guid ?? string.Empty] = new User {
                    Invite = newInviteCode(),
                    Salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16)),
                    // 32 hex digits: never the base64 salted hash that would unlock the full version.
                    Token = System.Guid.NewGuid().ToString("N"),
                };
                return userState(user, 0);
            }
            if (method != "getuserstate" && method != "validatefriendscode" && method != "rewardchaptercompleted" && method != "sendfeedback")
                return string.Empty;
            if (user == null)
                return userState(null, 101);
            if (method == "validatefriendscode")
            {
                string code;
                args.TryGetValue("Invite", out code);
                code = (code ?? string.Empty).Trim().ToUpperInvariant();
                if (code.Length < 5 || code.Length > 8 || !code.All(char.IsAsciiLetterOrDigit))
                    return userState(null, 303);
                var owner = users.Values.FirstOrDefault(u => u.Invite == code);
                if (owner == null)
                    return userState(null, 302);
                if (owner == user)
                    return userState(null, 304);
                if (user.InvitedBy != null)
                    return userState(null, 305);
                user.InvitedBy = owner;
                giveInviterKey(user);
            }
            else if (method == "rewardchaptercompleted" && !user.RewardChapterCompleted)
            {
                user.RewardChapterCompleted = true;
                giveInviterKey(user);
            }
            else if (method == "sendfeedback")
            {
                string feedback;
                args.TryGetValue("UserFeedback", out feedback);
                Feedback.Add(feedback ?? string.Empty);
            }
            return userState(user, 0);
        }

        /// <summary>
        /// The friend who invited a user gets one key, once: when the user has both entered their
        /// code and reached the key-reward chapter.
        /// </summary>
        static void giveInviterKey(User user)
        {
            if (user.InvitedBy != null && user.RewardChapterCompleted)
                user.InvitedBy.KeysAvaliable++;
        }

        string newInviteCode()
        {
            string code;
            do code = new string(Enumerable.Range(0, 6).Select(i => CodeLetters[RandomNumberGenerator.GetInt32(CodeLetters.Length)]).ToArray());
            while (users.Values.Any(u => u.Invite == code));
            return code;
        }

        /// <summary>
        /// The game's UserState as XML (root UserState, its [XmlElement] names); an error answer
        /// carries its errorCode only.
        /// </summary>
        string userState(User user, int errorCode)
        {
            var root = new XElement("UserState");
            if (user != null)
                root.Add(
                    new XElement("serverSettings",
                        new XElement("rateUsDelay", RateUsDelay),
                        new XElement("gateChapter", 3),
                        new XElement("keyRewardChapter", 2),
                        new XElement("chaptersPerFriend", 1),
                        new XElement("price", 299),
                        new XElement("version", new XElement("android", LatestVersion))),
                    new XElement("salt", user.Salt),
                    new XElement("token", user.Token),
                    new XElement("invite", user.Invite),
                    new XElement("keysRequired", KeysRequired),
                    new XElement("keysAvaliable", user.KeysAvaliable),
                    new XElement("referralCodeEntered", user.InvitedBy != null));
            root.Add(new XElement("errorCode", errorCode));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root.ToString(SaveOptions.DisableFormatting);
        }
    }
}

// Stand-in for Unity's WWW, WWWForm, asset bundles, Caching, Resources and Application.
// WWW makes a real HTTP request through HttpClient when it is created (its answer is there when the constructor
// returns; it reports done EngineHost.DownloadFrames frames later, at once by default; one that got no answer, e.g.
// with no server, reports no upload or download progress, as Unity's does); UNITY_WWW_REDIRECT
// ("from=to;from2=to2") maps the hosts the code names to this machine.
// Resources reads TextAssets from files under EngineHost.ResourcesFolder; art that is not here comes back as a
// blank placeholder named after its path, unless the host gives it (or null, for art that is missing) in
// EngineHost.ResourceAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
        readonly string m_Boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", m_Files.Count > 0 ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } };
            }
        }
        public byte[] data
        {
            get
            {
                if (m_Files.Count == 0)
                    return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
                var o = new MemoryStream();
                Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); o.Write(b, 0, b.Length); };
                foreach (var f in m_Fields)
                    w("--" + m_Boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in m_Files)
                {
                    w("--" + m_Boundary + "\r\nContent-Type: " + f.Item4 + "\r\nContent-disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\n\r\n");
                    o.Write(f.Item2, 0, f.Item2.Length);
                    w("\r\n");
                }
                w("--" + m_Boundary + "--\r\n");
                return o.ToArray();
            }
        }
    }

    public class WWW : IDisposable
    {
        // like Unity's WWW, it keeps no cookies: a web view sends its own
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
        byte[] m_Bytes = new byte[0];
        AssetBundle m_Bundle;
        readonly int m_StartFrame = Time.frameCount, m_Frames = EngineHost.DownloadFrames;
        bool m_Answered;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
            if (postData != null) req.Content = new ByteArrayContent(postData);
            foreach (var h in headers ?? new Dictionary<string, string>())
            {
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            try
            {
                using (var resp = s_Client.Send(req))
                {
                    m_Answered = true;
                    m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    if ((int)resp.StatusCode >= 400) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception ex) { error = ex.InnerException?.Message ?? ex.Message; }
        }

        internal static string Redirect(string url)
        {
            var map = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (string.IsNullOrEmpty(map)) return url;
            foreach (var pair in map.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && url.StartsWith(pair.Substring(0, eq), StringComparison.OrdinalIgnoreCase)) return pair.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW(url);
            if (www.error == null) Caching.s_Cached.Add(url + "#" + version);
            return www;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return Time.frameCount >= m_StartFrame + m_Frames; } }
        public float progress { get { return !m_Answered ? 0f : isDone ? 1f : (Time.frameCount - m_StartFrame) / (float)m_Frames; } }
        public float uploadProgress { get { return m_Answered ? 1f : 0f; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public AssetBundle assetBundle { get { return error != null ? null : m_Bundle ?? (m_Bundle = new AssetBundle { name = url, Bytes = m_Bytes }); } }
        /// <summary>
        /// This does nothing here, whereas Unity's Dispose stops the request and frees what it
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    // A downloaded bundle: its bytes, as the server sent them.
    public class AssetBundle : Object
    {
        public byte[] Bytes { get; internal set; }
    }

    public static partial class EngineHost
    {
        // How many frames a WWW takes to report done (0: done when made), so that downloads can overlap.
        public static int DownloadFrames;
        // Art that the host gives at a Resources path (e.g. a baked prefab's component): Resources.Load returns it;
        // a path given as null is art that is missing, and Resources.Load returns null for it.
        public static readonly Dictionary<string, Object> ResourceAssets = new Dictionary<string, Object>();
    }

    public static class Caching
    {
        internal static readonly HashSet<string> s_Cached = new HashSet<string>();
        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { return s_Cached.Contains(url + "#" + version); }
        public static bool CleanCache() { s_Cached.Clear(); return true; }
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (EngineHost.ResourceAssets.TryGetValue(path, out var given) && (given is null || type.IsInstanceOfType(given))) return given;
            var folder = EngineHost.ResourcesFolder;
            if (folder != null && (type == typeof(Object) || type == typeof(TextAsset)))
                foreach (var ext in TextExtensions)
                {
                    var file = Path.Combine(folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            return Placeholder(path, type);
        }
        /// <summary>
        /// The asset is loaded before this returns, whereas Unity's loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// This unloads nothing here, whereas Unity's frees the assets that nothing refers to.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        /// <summary>
        /// This unloads nothing here, unlike Unity, which frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        // Art is not part of these files: a blank one of the asked type stands in, named after the path.
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(4, 4) { name = name } };
            if (type == typeof(Cubemap)) return new Cubemap { name = name };
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Object)) return new Texture2D(4, 4) { name = name };
            bool was = EngineHost.CreatingAssets;
            EngineHost.CreatingAssets = true;
            try
            {
                var go = new GameObject(name);
                if (type == typeof(GameObject)) return go;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type) ?? go.AddComponent(type);
            }
            finally { EngineHost.CreatingAssets = was; }
            return null;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Always true here; in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        /// <summary>
        /// This can be set here; Unity's is read-only and reports the device's network.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// This only records the call, whereas Unity's closes the player.
        /// </summary>
        public static void Quit() { EngineHost.QuitCalled = true; }
        /// <summary>
        /// This logs the script instead of running it in the web page as Unity does.
        /// </summary>
        public static void ExternalEval(string script) { EngineHost.Write("ExternalEval", script); }
    }
}

// Stand-in for the game engine (web requests): WWW, UnityWebRequest, Caching. A local path or file:// URL reads the
// file at once; http(s) does a real GET on a background thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation
    {
    }

    /// <summary>One download: file at once, http(s) in the background. Fields are read by the main thread.</summary>
    internal sealed class Fetch
    {
        /// <summary>
        /// Requests give up after five seconds here and end with the error "Request timeout";
        /// UnityWebRequest by default waits with no timeout.
        /// </summary>
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public volatile bool done;
        public byte[] bytes;
        public string error;

        public static bool IsRemote(string url) =>
            url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);

        /// <summary>The file path of a local URL ("file://" taken off, %xx decoded).</summary>
        public static string LocalPath(string url) =>
            url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;

        public static string FileName(string url)
        {
            string path = IsRemote(url) ? new Uri(url).AbsolutePath : LocalPath(url);
            return Uri.UnescapeDataString(Path.GetFileName(path));
        }

        public Fetch(string url, Action<Fetch> onDone = null)
        {
            if (IsRemote(url)) { Task.Run(() => Http(url, onDone)); return; }
            string path = LocalPath(url);
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Cannot connect to destination host";
            onDone?.Invoke(this);
            done = true;
        }

        async Task Http(string url, Action<Fetch> onDone)
        {
            try
            {
                using HttpResponseMessage r = await s_http.GetAsync(url);
                bytes = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (TaskCanceledException) { error = "Request timeout"; }
            catch (Exception) { error = "Cannot connect to destination host"; }
            onDone?.Invoke(this);
            done = true;
        }
    }

    public class WWW : IDisposable
    {
        readonly Fetch m_fetch;

        public WWW(string url) { this.url = url; m_fetch = new Fetch(url); }

        public string url { get; }
        public bool isDone => m_fetch.done;
        public string error => isDone ? m_fetch.error : null;
        public string text => System.Text.Encoding.UTF8.GetString(isDone ? m_fetch.bytes ?? new byte[0] : new byte[0]).TrimStart('\uFEFF');
        /// <summary>
        /// Dispose does nothing here, so a running download goes on; the engine aborts it.
        /// </summary>
        public void Dispose() { }

        /// <summary>URL-encodes as the engine does: spaces become '+', other reserved bytes %xx.</summary>
        public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s);
    }

    /// <summary>Remembers which bundle URL was cached under which hash (this run only).</summary>
    public static class Caching
    {
        static readonly HashSet<string> s_cached = new HashSet<string>();
        public static bool IsVersionCached(string url, Hash128 hash) { lock (s_cached) return s_cached.Contains(url + "|" + hash); }
        public static bool ClearCache() { lock (s_cached) s_cached.Clear(); return true; }
        internal static void Add(string key) { lock (s_cached) s_cached.Add(key); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data;
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal string m_fileName;
        AssetBundle m_bundle;
        /// <summary>
        /// The crc is ignored here; the engine fails the load when a nonzero CRC does not match the
        /// bundle.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) => m_fileName = Fetch.FileName(url);
        /// <summary>The bundle read from the downloaded bytes (null when the request failed).</summary>
        public AssetBundle assetBundle => m_bundle ??= m_data != null ? AssetBundle.FromBytes(m_data, m_fileName) : null;
        public static AssetBundle GetContent(UnityWebRequest www) => (www?.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public class UnityWebRequest : IDisposable
    {
        Fetch m_fetch;
        string m_cacheKey;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => m_fetch != null && m_fetch.done;
        public string error => isDone ? m_fetch.error : null;
        /// <summary>
        /// Progress jumps from 0 to 1 here; the engine reports fractions as data arrives.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        public static UnityWebRequest GetAssetBundle(string uri) =>
            new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle(uri, 0u) };
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            UnityWebRequest r = GetAssetBundle(uri);
            r.m_cacheKey = uri + "|v" + version;
            return r;
        }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            UnityWebRequest r = GetAssetBundle(uri);
            r.m_cacheKey = uri + "|" + hash;
            return r;
        }

        /// <summary>
        /// The returned operation has no progress or completion of its own here, unlike the
        /// engine's; read isDone on the request instead.
        /// </summary>
        public AsyncOperation Send()
        {
            if (m_fetch == null)
            {
                m_fetch = new Fetch(url, f =>
                {
                    if (downloadHandler != null) downloadHandler.m_data = f.bytes;
                    if (f.error == null && m_cacheKey != null) Caching.Add(m_cacheKey);
                });
            }
            return new AsyncOperation();
        }
        public void Dispose() { }
    }
}

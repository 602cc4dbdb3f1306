// Stand-in for UnityEngine's WWW, AssetBundle and Caching (engine not available here): a real HTTP request made and awaited when the WWW is created (proxy from http_proxy/https_proxy/no_proxy, read at each request), file:// reads, a bundle cache folder keyed by url and version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly Dictionary<string, HttpClient> _clients = new Dictionary<string, HttpClient>();
        /// <summary>
        /// Requests give up after 10 seconds with "Request timeout", unlike Unity's WWW, which sets
        /// no timeout.
        /// </summary>
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        readonly string _url;
        byte[] _bytes = new byte[0];
        string _error;
        AssetBundle _bundle;

        public WWW(string url)
        {
            _url = url;
            // Fetch runs the whole request here and blocks until it ends, so isDone is true and
            // progress is 1 from the start, unlike Unity, where WWW downloads in the background
            // and isDone turns true later.
            Fetch();
        }

        WWW(string url, byte[] bytes, string error)
        {
            _url = url;
            _bytes = bytes ?? new byte[0];
            _error = error;
        }

        public string url { get { return _url; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return _error; } }
        public byte[] bytes { get { return _bytes; } }
        public int bytesDownloaded { get { return _bytes.Length; } }
        public override bool keepWaiting { get { return !isDone; } }

        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        // A new texture each time, sized from the PNG/JPEG header of the bytes (8x8 when they are not an image).
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(_bytes);
                return tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_bundle == null && _error == null && _bytes.Length > 0)
                {
                    _bundle = AssetBundle.FromBytes(_bytes, Path.GetFileName(_url.Split('?')[0]));
                }
                return _bundle;
            }
        }

        /// <summary>
        /// Empty, because the request has already finished; in Unity, Dispose aborts a download
        /// that is still running.
        /// </summary>
        public void Dispose()
        {
        }

        // Reads the bundle from the cache folder when that url and version were stored, else downloads and stores it.
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
        {
            // The crc argument is ignored, unlike Unity, which checks the downloaded bundle
            // against a nonzero crc and fails on a mismatch.
            string path = Caching.PathFor(url, version);
            if (File.Exists(path))
            {
                return new WWW(url, File.ReadAllBytes(path), null);
            }
            WWW www = new WWW(url);
            if (www._error == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, www._bytes);
            }
            return www;
        }

        void Fetch()
        {
            if (string.IsNullOrEmpty(_url))
            {
                _error = "Empty URL";
                return;
            }
            if (_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(_url.Substring(7));
                if (Path.DirectorySeparatorChar == '/')
                {
                    path = "/" + path.TrimStart('/');
                }
                else
                {
                    path = path.TrimStart('/');
                }
                try
                {
                    _bytes = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    _error = "Couldn't open file " + path + ": " + e.Message;
                }
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(_url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                _error = "Unsupported URL: " + _url;
                return;
            }
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri))
                using (HttpResponseMessage response = ClientFor(uri).Send(request, HttpCompletionOption.ResponseContentRead))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        response.Content.ReadAsStream().CopyTo(ms);
                        _bytes = ms.ToArray();
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _error = "Request timeout";
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }

        static HttpClient ClientFor(Uri uri)
        {
            string proxy = ProxyFor(uri);
            string key = proxy ?? "";
            lock (_clients)
            {
                HttpClient client;
                if (!_clients.TryGetValue(key, out client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (proxy != null)
                    {
                        handler.Proxy = new WebProxy(proxy);
                        handler.UseProxy = true;
                    }
                    else
                    {
                        handler.UseProxy = false;
                    }
                    client = new HttpClient(handler);
                    client.Timeout = Timeout;
                    _clients[key] = client;
                }
                return client;
            }
        }

        // The proxy the environment names for this address (http_proxy / https_proxy, skipped for no_proxy hosts).
        static string ProxyFor(Uri uri)
        {
            string proxy = uri.Scheme == "https" ? Env("https_proxy") : Env("http_proxy");
            if (string.IsNullOrEmpty(proxy))
            {
                return null;
            }
            string noProxy = Env("no_proxy");
            if (!string.IsNullOrEmpty(noProxy))
            {
                string host = uri.Host.ToLowerInvariant();
                foreach (string raw in noProxy.Split(','))
                {
                    string entry = raw.Trim().ToLowerInvariant().TrimStart('*').TrimStart('.');
                    if (entry == "*" || (entry.Length > 0 && (host == entry || host.EndsWith("." + entry))) || raw.Trim() == "*")
                    {
                        return null;
                    }
                }
            }
            return proxy.Contains("://") ? proxy : "http://" + proxy;
        }

        static string Env(string name)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? Environment.GetEnvironmentVariable(name.ToUpperInvariant()) : v;
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        internal static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "AssetBundleCache"); }
        }

        internal static string PathFor(string url, int version)
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url ?? ""));
            return Path.Combine(Folder, Convert.ToHexString(hash).ToLowerInvariant() + "_" + version);
        }

        public static bool IsVersionCached(string url, int version)
        {
            return File.Exists(PathFor(url, version));
        }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            return true;
        }
    }

    public sealed class AssetBundle : Object
    {
        byte[] _bytes;

        AssetBundle()
        {
        }

        internal byte[] Bytes { get { return _bytes; } }

        internal static AssetBundle FromBytes(byte[] bytes, string name)
        {
            AssetBundle b = new AssetBundle();
            b._bytes = bytes ?? new byte[0];
            b.name = name ?? "";
            return b;
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest(FromBytes(binary, ""));
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            return FromBytes(binary, "");
        }

        // The bytes are the whole content: no assets or scenes are read out of them.
        public Object mainAsset { get { return null; } }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public string[] GetAllScenePaths() { return new string[0]; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // The argument is ignored and only the kept bytes are dropped, unlike Unity, where
            // true also destroys the objects loaded from the bundle.
            _bytes = new byte[0];
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle _bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            _bundle = bundle;
            // The request counts as finished from the start, unlike Unity's CreateFromMemory,
            // which loads the bundle in the background.
            m_Done = true;
            m_Progress = 1f;
        }

        public AssetBundle assetBundle { get { return _bundle; } }
    }
}

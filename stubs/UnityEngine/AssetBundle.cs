// Stand-in of Unity's AssetBundle, Caching, WWW and WWWForm: WWW really fetches (HTTP or file); a bundle's assets are the prefabs the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// In Unity the request's asset arrives over later frames; here LoadAssetAsync looks the asset
    /// up at once, before the request is returned.
    /// </summary>
    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        /// <summary>Looks for a prefab registered as "&lt;bundle name&gt;/&lt;name&gt;", then as "&lt;name&gt;".</summary>
        public Object LoadAsset(string name, Type type)
        {
            var o = EngineLoop.FindPrefab(this.name + "/" + name) ?? EngineLoop.FindPrefab(name);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }

        /// <summary>
        /// The argument is ignored and the bundle is only marked destroyed; Unity's Unload(true)
        /// also destroys the assets loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    /// <summary>Remembers which (bundle file name, version) pairs WWW.LoadFromCacheOrDownload fetched; as in Unity, domain and path are stripped from the url.</summary>
    public static class Caching
    {
        static readonly HashSet<string> s_Cached = new HashSet<string>();

        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { return s_Cached.Contains(Key(url, version)); }

        internal static void Add(string url, int version) { s_Cached.Add(Key(url, version)); }
        static string Key(string url, int version) { return url.Substring(url.LastIndexOf('/') + 1) + "#" + version; }
        internal static void Clear() { s_Cached.Clear(); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();
        readonly Task<byte[]> m_Task;
        readonly int m_Version;

        WWW(string url, int version)
        {
            this.url = url;
            m_Version = version;
            m_Task = Caching.IsVersionCached(url, version) ? Task.FromResult(new byte[0]) : Fetch(url);   // a cached bundle loads without a download
        }

        static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            if (!uri.IsAbsoluteUri || uri.IsFile) return await File.ReadAllBytesAsync(uri.IsAbsoluteUri ? uri.LocalPath : url);
            using (var resp = await s_Http.GetAsync(uri))
            {
                resp.EnsureSuccessStatusCode();
                return await resp.Content.ReadAsByteArrayAsync();
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }
        /// <summary>
        /// The crc is ignored; Unity checks a non-zero crc against the downloaded bundle and fails
        /// the load on a mismatch.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version); }

        public string url { get; private set; }
        public bool isDone { get { return m_Task.IsCompleted; } }
        /// <summary>
        /// Unity reports fractional download progress; this stub gives only 0 until the fetch ends
        /// and 1 after.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>Null until done and when the fetch succeeded.</summary>
        public string error
        {
            get
            {
                if (!m_Task.IsCompleted || m_Task.Status == TaskStatus.RanToCompletion) return null;
                var e = m_Task.Exception?.GetBaseException();
                return e != null ? e.Message : "cancelled";
            }
        }

        public string text { get { return isDone && error == null ? Encoding.UTF8.GetString(m_Task.Result) : ""; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || error != null) return null;
                Caching.Add(url, m_Version);
                string file = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url);
                return new AssetBundle { name = file };
            }
        }

        /// <summary>
        /// Does nothing; Unity's Dispose also aborts a download still in progress.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// <summary>The fields as an application/x-www-form-urlencoded body.</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}

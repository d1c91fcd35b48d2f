// Stand-in of Unity's Resources and TextAsset: data files from the repository's Resources/ folder, and prefabs the host registered (EngineLoop.RegisterPrefab).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml", ".yml", ".fnt" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type type)
        {
            if (path == null) return null;
            var o = EngineLoop.FindPrefab(path);
            if (o != null)
            {
                if (type.IsInstanceOfType(o)) return o;
                var go = o as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = FindFile(EngineLoop.Normalize(path));
            if (file == null) return null;
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }

        /// <summary>
        /// This stub loads at once, so the request already holds the asset when it is returned,
        /// whereas Unity finishes the load over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>Resources/&lt;path&gt;.&lt;text extension&gt;, matching names without regard to case.</summary>
        static string FindFile(string path)
        {
            string dir = EngineLoop.ResourcesFolder;
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)
                            && s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }
}

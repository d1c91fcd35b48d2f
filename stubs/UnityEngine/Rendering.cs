// Stand-in of Unity's rendering types (renderers, materials, textures, sprites, meshes, render settings): they hold the values set and never draw.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSaveInEditor = 4, DontSaveInBuild = 16, DontSave = 52 }
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it does not know; this stub always returns a new
        /// Shader with the given name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { name = shader?.name; }
        public Material(Material source) { name = source.name; foreach (var kv in source.values) values[kv.Key] = kv.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color c) => values[name] = c;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float f) => values[name] = f;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetVector(string name, Vector4 v) => values[name] = v;
        public void SetTexture(string name, Texture t) => values[name] = t;
        public void SetTextureOffset(string name, Vector2 offset) => values[name + "_ST_offset"] = offset;
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color c) => values[name] = c;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

        // Reads the size from a PNG or JPEG header; like Unity, bad data leaves an 8x8 texture and returns false.
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16, 4); h = BigEndian(data, 20, 4);
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2))
                {
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = BigEndian(data, i + 5, 2); w = BigEndian(data, i + 7, 2);
                        break;
                    }
                }
            }
            bool ok = w > 0 && h > 0;
            width = ok ? w : 8;
            height = ok ? h : 8;
            return ok;
        }

        static int BigEndian(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | d[at + i]; return v; }

        /// <summary>
        /// Both bodies are empty in this stub: Unity's ReadPixels copies pixels from the active
        /// render target, and its Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
    }

    public class Cubemap : Texture { }

    public class Font : Object { }

    public class Sprite : Object
    {
        Rect rect;
        Vector2 pivot;
        float pixelsPerUnit;
        public Texture2D texture { get; private set; }
        public Bounds bounds => new Bounds(
            new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => verts; set => verts = value ?? new Vector3[0]; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Vector3[] normals { get; set; }
        public Vector4[] tangents { get; set; }
        public Color32[] colors32 { get; set; }
        public Bounds bounds { get; private set; }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownsMaterial;
        MaterialPropertyBlock propertyBlock;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared; set { shared = value; ownsMaterial = false; } }
        // Unity hands out a private copy of the shared material on first access.
        public Material material
        {
            get { if (shared != null && !ownsMaterial) { shared = new Material(shared); ownsMaterial = true; } return shared; }
            set { shared = value; ownsMaterial = true; }
        }
        public void SetPropertyBlock(MaterialPropertyBlock block) => propertyBlock = block;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
        // A tk2d sprite draws its quad through the MeshRenderer: the bounds are the quad's, in world space.
        public override Bounds bounds
        {
            get
            {
                tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
                // Without a tk2dBaseSprite this gives a zero-size box at the position, whereas
                // Unity's MeshRenderer takes the bounds of its MeshFilter's mesh.
                if (sprite == null) return base.bounds;
                Bounds local = sprite.GetBounds();
                Bounds world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                world.Encapsulate(transform.TransformPoint(local.max));
                return world;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        // Unity gives a new sprite renderer its default sprite material.
        public SpriteRenderer() { sharedMaterial = new Material((Shader)null); }
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                // Only the sprite's local box, the local scale and the position are used here, so
                // rotation and parent scale are ignored, unlike Unity's world-space renderer
                // bounds.
                Bounds b = sprite.bounds;
                Vector3 s = transform.localScale;
                return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z))));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
        public static Cubemap customReflection { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
}

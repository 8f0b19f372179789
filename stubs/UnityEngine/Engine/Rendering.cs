// Stand-in for Unity's renderers, meshes, materials, shaders, textures, sprites and gizmos: not Unity, only what
// the game's scripts call. Nothing is drawn; meshes and materials hold their data, renderers their box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
                ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        public Color color = Color.white;
        public Shader shader;

        public Material()
        {
            textures[Shader.PropertyToID("_MainTex")] = null;
        }

        public int[] GetTexturePropertyNameIDs() => textures.Keys.ToArray();
        public Texture GetTexture(int nameID) => textures.TryGetValue(nameID, out Texture t) ? t : null;
        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        Vector2[] uvs = new Vector2[0];

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        internal int vertexCount => verts.Length;

        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0)
                    return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = verts[0], max = verts[0];
                foreach (Vector3 v in verts)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public void Clear()
        {
            verts = new Vector3[0];
            tris = new int[0];
            uvs = new Vector2[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh m;

        public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
        public Mesh sharedMesh { get => m; set => m = value; }

        // The object's filled mesh, if any (a lookup that never adds a component).
        internal static Mesh MeshOf(GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
                if (c is MeshFilter f && f.m != null && f.m.vertexCount > 0)
                    return f.m;
            return null;
        }
    }

    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled = true;

        public Material material
        {
            get => materials[0];
            set => mats = new[] { value };
        }

        public Material[] materials
        {
            get
            {
                if (mats == null || mats.Length == 0)
                    mats = new[] { new Material() };
                return mats;
            }
            set => mats = value;
        }

        // The box of the object's mesh, else of a unit cube.
        public Bounds bounds
        {
            get
            {
                Mesh m = MeshFilter.MeshOf(gameObject);
                return m != null ? Collider.WorldBox(transform, m.bounds.center, m.bounds.size) : Collider.WorldBox(transform, Vector3.zero, Vector3.one);
            }
        }

        // Seen by the main camera: enabled, active and its centre inside the view.
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null)
                    return false;
                Vector3 p = cam.WorldToScreenPoint(bounds.center);
                return p.z > 0f && p.x >= 0f && p.x <= cam.pixelWidth && p.y >= 0f && p.y <= cam.pixelHeight;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    // Nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }
}

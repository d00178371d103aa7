// Stand-in for the Unity engine (UnityEngine): renderers, materials and meshes as plain data holders (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool ownMaterials;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
            }
        }

        // This renderer's own copies of its materials, made on first access.
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    Material[] copies = new Material[sharedMaterials.Length];
                    for (int i = 0; i < copies.Length; i++)
                        copies[i] = sharedMaterials[i] == null ? null : new Material(sharedMaterials[i]);
                    sharedMaterials = copies;
                    ownMaterials = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); ownMaterials = true; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; ownMaterials = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    // Keeps its positions, in order, in `positions`.
    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        // A copy of source (Unity names it "<name> (Instance)").
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        // An unset colour reads as clear (all zero).
        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        /// <summary>
        /// Always true and ignores pass, unlike Unity, where SetPass returns false when the pass
        /// cannot be set up for rendering.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] cols = new Color32[0];
        int[] tris = new int[0];

        public Bounds bounds;

        // Arrays are copied in and out, as in Unity.
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public Color32[] colors32 { get { return Copy(cols); } set { cols = Copy(value); } }
        /// <summary>
        /// Unlike Unity, setting triangles neither checks the indices against the vertices nor
        /// recalculates bounds, so bounds changes only when assigned or by Clear.
        /// </summary>
        public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public void Clear()
        {
            verts = new Vector3[0]; uvs = new Vector2[0]; cols = new Color32[0]; tris = new int[0];
            bounds = new Bounds();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    // HOTween sets `color` by reflection, so text and color are plain fields.
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity = 0.01f;
        public static float fogStartDistance = 0f;
        public static float fogEndDistance = 300f;
        public static Color fogColor = Color.gray;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox;
        public static float haloStrength = 0.5f;
        public static float flareStrength = 1f;
    }

    // Immediate-mode drawing: no-ops.
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
    }

    // Editor gizmos: no-ops.
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        [NonSerialized] bool playing;

        /// <summary>
        /// Once Play is called this stays true, unlike Unity, where isPlaying turns false when a
        /// system stops or finishes.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
    }

    // Legacy particles: Emit() counts one burst in `emitted`.
    public class ParticleEmitter : Component
    {
        [NonSerialized] public int emitted;

        public void Emit() { emitted++; }
    }
}

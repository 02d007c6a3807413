// Stand-in for the engine's renderers, meshes, materials, lights, cameras, colliders and ray casts.
// Colliders are boxes (a mesh collider by its mesh's bounds); a hit's texture coordinate is read
// off the face of that box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader with that name, unlike Unity, which returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Shader shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only the main texture, color, shader and name are copied. Texture offset, texture scale
        /// and other named colors are not, unlike Unity's copy constructor, which copies all
        /// properties.
        /// </summary>
        public Material(Material source) { mainTexture = source.mainTexture; color = source.color; shader = source.shader; name = source.name; }
        public Color GetColor(string property) => property == "_Color" ? color : colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetColor(string property, Color c) { if (property == "_Color") color = c; else colors[property] = c; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (var v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; normals = new Vector3[0]; triangles = new int[0]; }
        public void RecalculateBounds() { }
        /// <summary>
        /// Every normal becomes straight up, unlike Unity, which computes normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { normals = vertices.Select(_ => Vector3.up).ToArray(); }

        /// <summary>Merges the meshes, each moved by its matrix, into this one.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var vs = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
            foreach (var c in combine.Where(c => c.mesh != null))
            {
                int offset = vs.Count;
                vs.AddRange(c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v)));
                uvs.AddRange(c.mesh.uv.Length == c.mesh.vertices.Length ? c.mesh.uv : new Vector2[c.mesh.vertices.Length]);
                tris.AddRange(c.mesh.triangles.Select(t => t + offset));
            }
            vertices = vs.ToArray(); uv = uvs.ToArray(); triangles = tris.ToArray();
            RecalculateNormals();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gives the shared mesh itself and creates one if there is none, unlike Unity, which gives
        /// this filter its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Gives the shared material itself, unlike Unity, which first makes a copy of it for this
        /// renderer.
        /// </summary>
        public Material material { get => sharedMaterial ??= new Material(); set => sharedMaterial = value; }
        /// <summary>
        /// Holds only one material: reading gives just the main one, and setting keeps only the
        /// first, unlike Unity, which keeps every slot.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => sharedMaterial = value.FirstOrDefault(); }

        /// <summary>World box around the object's mesh or text (a unit cube without either).</summary>
        public Bounds bounds => WorldBounds(LocalBounds, transform);
        internal Bounds LocalBounds => GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? GetComponent<TextMesh>()?.Box ?? new Bounds(Vector3.zero, Vector3.one);

        internal static Bounds WorldBounds(Bounds local, Transform t)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 lo = local.min, hi = local.max;
            var b = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            return b;
        }
    }
    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        /// <summary>The text's box from its upper left corner: 0.06 a character, 0.15 a line.</summary>
        internal Bounds Box
        {
            get
            {
                string[] lines = text.Split('\n');
                var size = new Vector3(lines.Max(l => l.Length) * 0.06f, lines.Length * 0.15f, 0);
                return new Bounds(new Vector3(size.x / 2, -size.y / 2, 0), size);
            }
        }
        /// <summary>Shown texts the main camera sees go on the text screen, with their material's name.</summary>
        internal static void DrawAll()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (TextMesh t in Object.FindObjectsOfType(typeof(TextMesh)))
            {
                Vector3 s = cam.WorldToScreenPoint(t.transform.position);
                if (t.text != "" && t.renderer is Renderer r && r.enabled && s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height)
                    Host.Draw("Text", GUI.Flat(t.text) + (r.sharedMaterial ? " (" + r.sharedMaterial.name + ")" : ""));
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Host.objects.Where(g => g.active && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera[] allCameras => Host.objects.Where(g => g.active).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray();

        public float aspect => (float)Screen.width / Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>The way through that pixel in the camera's space, one unit deep.</summary>
        Vector3 Through(Vector3 p) => new Vector3((p.x / Screen.width * 2 - 1) * TanHalf * aspect, (p.y / Screen.height * 2 - 1) * TanHalf, 1);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.rotation * Through(p));

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
            return new Vector3((l.x / (l.z * TanHalf * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * (Through(p) * p.z);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Renderer.WorldBounds(LocalBox, transform);

        /// <summary>Ray against the collider's box in its own space; the parameter is the world distance.</summary>
        internal bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Bounds box = LocalBox;
            Vector3 lo = box.min, hi = box.max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] - 1e-5f || o[i] > hi[i] + 1e-5f) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tmin) { tmin = near; axis = i; sign = d[i] > 0 ? -1 : 1; }
                tmax = Math.Min(tmax, far);
            }
            if (tmin > tmax + 1e-5f || tmin < 0 || tmin > maxDistance || axis < 0) return false;
            Vector3 lp = o + d * tmin, n = Vector3.zero;
            n[axis] = sign;
            int ua = axis == 0 ? 2 : 0, va = axis == 1 ? 2 : 1;
            Vector3 size = box.size;
            hit = new RaycastHit
            {
                point = ray.origin + ray.direction * tmin, distance = tmin, collider = this,
                normal = transform.localToWorldMatrix.MultiplyVector(n).normalized,
                textureCoord = new Vector2(size[ua] > 0 ? (lp[ua] - lo[ua]) / size[ua] : 0, size[va] > 0 ? (lp[va] - lo[va]) / size[va] : 0)
            };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBox => (sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh)?.bounds ?? base.LocalBox;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Host.objects.Where(g => g.active && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents(typeof(Collider))).Cast<Collider>())
                if (c.enabled && c.Cast(ray, distance, out var h)) hits.Add(h);
            // Hits are sorted nearest first here, while Unity guarantees no order for RaycastAll.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), distance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, distance, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, distance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, distance, layerMask);
    }
}

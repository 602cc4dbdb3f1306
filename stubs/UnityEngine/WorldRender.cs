// Stand-in for UnityEngine's cameras, lights, renderers, materials, shaders and meshes (engine not available here): plain data, a perspective camera projection and real mesh combining.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float _fieldOfView = 60f;
        float _near = 0.3f;
        float _far = 1000f;
        float _aspect;
        bool _aspectSet;

        public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
        public float nearClipPlane { get { return _near; } set { _near = value; } }
        public float farClipPlane { get { return _far; } set { _far = value; } }

        public float aspect
        {
            get { return _aspectSet ? _aspect : (float)Screen.width / Mathf.Max(1, Screen.height); }
            set { _aspect = value; _aspectSet = true; }
        }

        public void ResetAspect() { _aspectSet = false; }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Always a perspective projection over the whole Screen size; Unity also handles
        /// orthographic cameras and uses the camera's own pixel rect, neither of which exists here.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / Mathf.Max(1, Screen.width) - 1f) * tan * aspect;
            float y = (2f * position.y / Mathf.Max(1, Screen.height) - 1f) * tan;
            Vector3 local = new Vector3(x, y, 1f);
            Vector3 origin = transform.TransformPoint(local * _near);
            Vector3 dir = transform.rotation * local;
            return new Ray(origin, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = local.z;
            float nx = z != 0f ? local.x / (z * tan * aspect) : 0f;
            float ny = z != 0f ? local.y / (z * tan) : 0f;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, z);
        }
    }

    public class Light : Behaviour
    {
        float _intensity = 1f;
        Color _color = Color.white;

        public float intensity { get { return _intensity; } set { _intensity = value; } }
        public Color color { get { return _color; } set { _color = value; } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> _cache = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // Every name gives a shader of that name; the same name gives the same shader.
        public static Shader Find(string name)
        {
            // Unlike Unity's Shader.Find, which returns null for a name that matches no shader,
            // this never returns null; the same name always gives the same instance until
            // ResetCache.
            Shader s;
            if (!_cache.TryGetValue(name ?? "", out s))
            {
                s = new Shader();
                s.name = name;
                _cache[name ?? ""] = s;
            }
            return s;
        }

        internal static void ResetCache() { _cache.Clear(); }
    }

    public class Material : Object
    {
        Shader _shader;
        Color _color = Color.white;
        Texture _mainTexture;

        public Material(Shader shader)
        {
            _shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            _shader = source._shader;
            _color = source._color;
            _mainTexture = source._mainTexture;
            name = source.name;
        }

        internal Material() : this(Shader.Find("Standard"))
        {
        }

        public Shader shader { get { return _shader; } set { _shader = value; } }
        public Color color { get { return _color; } set { _color = value; } }
        public Texture mainTexture { get { return _mainTexture; } set { _mainTexture = value; } }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        Material[] _materials = new Material[0];
        List<Material> _owned = new List<Material>();

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Like Unity: reading material(s) gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { return _materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++)
                {
                    Own(i);
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        // A copy made by Instantiate shares the materials but owns none of them yet.
        internal override void OnCloned(Object source)
        {
            _materials = (Material[])_materials.Clone();
            _owned = new List<Material>();
        }

        Material Own(int i)
        {
            Material m = _materials[i];
            if (!ReferenceEquals(m, null) && !_owned.Exists(x => ReferenceEquals(x, m)))
            {
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                _owned.Add(copy);
                _materials[i] = copy;
            }
            return _materials[i];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh _sharedMesh;
        Transform[] _bones = new Transform[0];

        public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }
        public Transform[] bones { get { return (Transform[])_bones.Clone(); } set { _bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
    }

    public struct BoneWeight
    {
        public int boneIndex0;
        public int boneIndex1;
        public int boneIndex2;
        public int boneIndex3;
        public float weight0;
        public float weight1;
        public float weight2;
        public float weight3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        BoneWeight[] _boneWeights = new BoneWeight[0];
        Matrix4x4[] _bindposes = new Matrix4x4[0];
        List<int[]> _subMeshes = new List<int[]> { new int[0] };
        Bounds _bounds;

        public Mesh()
        {
            name = "";
        }

        public int vertexCount { get { return _vertices.Length; } }
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = Copy(value); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])_boneWeights.Clone(); } set { _boneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])_bindposes.Clone(); } set { _bindposes = Copy(value); } }
        public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
            set
            {
                while (_subMeshes.Count < value)
                {
                    _subMeshes.Add(new int[0]);
                }
                if (value >= 0 && _subMeshes.Count > value)
                {
                    _subMeshes.RemoveRange(value, _subMeshes.Count - value);
                }
            }
        }

        // All submeshes' triangles one after another; setting gives one submesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in _subMeshes)
                {
                    all.AddRange(t);
                }
                return all.ToArray();
            }
            set
            {
                // The indices are not checked against vertexCount, unlike Unity, which rejects
                // triangles that point past the last vertex and logs an error.
                _subMeshes = new List<int[]> { Copy(value) };
            }
        }

        public int[] GetTriangles(int submesh) { return (int[])_subMeshes[submesh].Clone(); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshCount = Mathf.Max(subMeshCount, submesh + 1);
            _subMeshes[submesh] = Copy(triangles);
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                _bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = _vertices[0];
            Vector3 max = _vertices[0];
            foreach (Vector3 v in _vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            _bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _boneWeights = new BoneWeight[0];
            _subMeshes = new List<int[]> { new int[0] };
        }

        // All vertices of each instance (moved by its matrix when useMatrices), the instance's submesh triangles
        // shifted by the vertices before it; one submesh when merged, else one per instance.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            bool anyNormals = false, anyUv = false, anyWeights = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                anyNormals |= ci.mesh._normals.Length > 0;
                anyUv |= ci.mesh._uv.Length > 0;
                anyWeights |= ci.mesh._boneWeights.Length > 0;
            }
            List<Vector3> verts = new List<Vector3>();
            List<Vector3> norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<BoneWeight> weights = new List<BoneWeight>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null)
                {
                    continue;
                }
                int offset = verts.Count;
                int n = m._vertices.Length;
                for (int i = 0; i < n; i++)
                {
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m._vertices[i]) : m._vertices[i]);
                    if (anyNormals)
                    {
                        Vector3 nv = i < m._normals.Length ? m._normals[i] : Vector3.zero;
                        norms.Add(useMatrices ? ci.transform.MultiplyVector(nv).normalized : nv);
                    }
                    if (anyUv)
                    {
                        uvs.Add(i < m._uv.Length ? m._uv[i] : Vector2.zero);
                    }
                    if (anyWeights)
                    {
                        weights.Add(i < m._boneWeights.Length ? m._boneWeights[i] : new BoneWeight());
                    }
                }
                int[] src = ci.subMeshIndex >= 0 && ci.subMeshIndex < m._subMeshes.Count ? m._subMeshes[ci.subMeshIndex] : new int[0];
                int[] shifted = new int[src.Length];
                for (int i = 0; i < src.Length; i++)
                {
                    shifted[i] = src[i] + offset;
                }
                if (mergeSubMeshes)
                {
                    merged.AddRange(shifted);
                }
                else
                {
                    subs.Add(shifted);
                }
            }
            _vertices = verts.ToArray();
            _normals = norms.ToArray();
            _uv = uvs.ToArray();
            _boneWeights = weights.ToArray();
            _subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
            if (_subMeshes.Count == 0)
            {
                _subMeshes.Add(new int[0]);
            }
            RecalculateBounds();
        }

        static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }
    }
}

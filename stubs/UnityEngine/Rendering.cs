// Plain stand-in for the Unity engine: renderers, materials, textures, meshes and cameras, without drawing anything.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        private Material _instance;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            // Hands out the stored array itself, so editing it changes this renderer; Unity
            // returns a copy.
            get { return _materials; }
            set { _materials = (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                    _materials = new Material[1];
                _materials[0] = value;
            }
        }

        // As in Unity, the first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if ((object)_instance == null || !ReferenceEquals(_instance, sharedMaterial))
                {
                    // The copy keeps the source's name; Unity adds " (Instance)".
                    _instance = sharedMaterial == null ? null : new Material(sharedMaterial);
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set
            {
                sharedMaterial = value;
                _instance = value;
            }
        }

        internal override Component CopyFor(GameObject go)
        {
            Renderer r = (Renderer)base.CopyFor(go);
            r._materials = (Material[])_materials.Clone();
            r._instance = null;
            return r;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// Unity's mesh getter gives this filter its own copy of the shared mesh; this one returns
        /// the shared mesh.
        /// </summary>
        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }

        /// <summary>
        /// Empty here; Unity computes the normals.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// An unknown name creates and caches a new shader; Unity returns null.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                shaders.Add(name, s);
            }
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _props;

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
            _props = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _props = new Dictionary<string, object>(source._props);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>
        /// True only once the property has been set on this material; Unity asks the shader.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return _props.ContainsKey(propertyName);
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _props[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            object v;
            return _props.TryGetValue(propertyName, out v) ? v as Texture : null;
        }

        public void SetColor(string propertyName, Color color)
        {
            _props[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            object v;
            return _props.TryGetValue(propertyName, out v) && v is Color c ? c : new Color(1, 1, 1, 1);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        /// <summary>
        /// Unity finds the camera by its MainCamera tag, not by name.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                    if (c.gameObject.name == "Main Camera")
                        return c;
                return null;
            }
        }

        // For an orthographic camera looking straight down the y axis.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPoint = 2 * orthographicSize / Screen.height;
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * unitsPerPoint, cam.y - position.z, cam.z + (position.y - Screen.height / 2f) * unitsPerPoint);
        }
    }
}

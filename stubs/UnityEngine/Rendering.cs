// Stand-in for the engine's rendering types (UnityEngine): renderers, materials, meshes, lights, particles and animators hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material() { }
        /// <summary>A copy of another material (its name and colours).</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source._colors) _colors[pair.Key] = pair.Value;
        }

        public void SetColor(string property, Color value) { _colors[property] = value; }
        public Color GetColor(string property) { Color c; return _colors.TryGetValue(property, out c) ? c : default(Color); }
    }

    /// <summary>Per-renderer overrides that leave the shared material alone.</summary>
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        [SerializeField] private Material m_Material;
        [System.NonSerialized] private bool _hasOwnCopy;
        private readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();

        /// <summary>As in the engine, reading gives this renderer its own copy of the material on first use.</summary>
        public Material material
        {
            get
            {
                if (!_hasOwnCopy && m_Material != null) { m_Material = new Material(m_Material); _hasOwnCopy = true; }
                return m_Material;
            }
            set { m_Material = value; _hasOwnCopy = false; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.colors.Clear();
            foreach (var pair in _block.colors) dest.colors[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block.colors.Clear();
            foreach (var pair in properties.colors) _block.colors[pair.Key] = pair.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Sprite : Object { }

    public class Light : Behaviour
    {
        public float range = 10f;
    }

    /// <summary>Emits nothing: Play and Stop do nothing here.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { _bools[name] = value; }
    }
}

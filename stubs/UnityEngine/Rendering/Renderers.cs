// Stand-in for UnityEngine.Renderer and its kinds (Unity engine): materials, flags and bounds kept; nothing drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MotionVectorGenerationMode { Object = 1, ForceNoMotion = 2 }
    public enum LineAlignment { View = 0 }
    public enum LineTextureMode { Stretch = 0 }

    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        MaterialPropertyBlock _block;

        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value != null ? (Material[])value.Clone() : new Material[0];
        }
        public Material material
        {
            get { if (_materials.Length == 0) return null; return Own(0); }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < _materials.Length; i++) Own(i); return (Material[])_materials.Clone(); }
            set => sharedMaterials = value;
        }
        Material Own(int i)
        {
            // A renderer gets its own copy of a material the first time .material/.materials is read.
            Material m = _materials[i];
            if (m == null || ReferenceEquals(m.InstanceOwner, this)) return m;
            Material copy = new Material(m) { name = m.name + " (Instance)" };
            copy.InstanceOwner = this;
            _materials[i] = copy;
            return copy;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) { if (properties == null) return; properties.CopyFrom(_block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { _block = null; return; }
            var block = new MaterialPropertyBlock();
            block.CopyFrom(properties);
            _block = block;
        }

        // World bounds of the mesh this renderer shows, else an empty box at its position.
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return WorldBounds(mesh);
            }
        }
        protected Bounds WorldBounds(Mesh mesh)
        {
            if (mesh == null) return new Bounds(transform.position, Vector3.zero);
            Bounds local = mesh.bounds;
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 c = local.center, e = local.extents;
            Bounds result = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z));
                result.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return result;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        /// <summary>
        /// This stub has no sprite, so bounds come from the base: a zero-size box at the position
        /// unless a MeshFilter is present, whereas Unity bounds the sprite.
        /// </summary>
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];
        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int numCapVertices;
        public LineAlignment alignment = LineAlignment.View;
        public LineTextureMode textureMode = LineTextureMode.Stretch;

        public int positionCount
        {
            get => _positions.Length;
            set { var p = new Vector3[Mathf.Max(0, value)]; System.Array.Copy(_positions, p, Mathf.Min(p.Length, _positions.Length)); _positions = p; }
        }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            System.Array.Copy(positions, _positions, Mathf.Min(positions.Length, _positions.Length));
        }
        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 WorldPoint(int i) => useWorldSpace ? _positions[i] : transform.TransformPoint(_positions[i]);
                // The box covers only the points themselves, without the widths, whereas Unity
                // bounds the drawn line including its width.
                Bounds b = new Bounds(WorldPoint(0), Vector3.zero);
                for (int i = 1; i < _positions.Length; i++) b.Encapsulate(WorldPoint(i));
                return b;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum CullMode { Off = 0 }
}

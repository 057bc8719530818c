// Stand-in for UnityEngine.Mesh and MeshFilter (Unity engine): vertex data, sub-meshes and bounds kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        List<int[]> _subMeshes = new List<int[]> { new int[0] };
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;
        [System.NonSerialized] internal Object InstanceOwner;

        public Mesh() { }

        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }

        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in _subMeshes) all.AddRange(s); return all.ToArray(); }
            // This stub accepts indices beyond the vertex count, where Unity rejects such an array
            // with an error.
            set { _subMeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] }; RecalculateBounds(); }
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            for (int i = 1; i < _vertices.Length; i++) b.Encapsulate(_vertices[i]);
            bounds = b;
        }

        /// <summary>
        /// This does nothing here, so the mesh stays readable after a call with
        /// markNoLongerReadable true; Unity uploads the data to the GPU and, with true, frees the
        /// script-side copy.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        internal Mesh Copy()
        {
            var m = new Mesh { name = name + " Instance", normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), colors = (Color[])colors.Clone(), bounds = bounds };
            m._vertices = (Vector3[])_vertices.Clone();
            m._subMeshes = new List<int[]>();
            foreach (var s in _subMeshes) m._subMeshes.Add((int[])s.Clone());
            return m;
        }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh sharedMesh { get => _mesh; set => _mesh = value; }
        // Like Unity: reading .mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get { if (_mesh != null && !ReferenceEquals(_mesh.InstanceOwner, this)) { _mesh = _mesh.Copy(); _mesh.InstanceOwner = this; } return _mesh; }
            set => _mesh = value;
        }
    }
}

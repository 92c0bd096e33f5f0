// Stand-in for Unity's Mesh and MeshFilter (UnityEngine): a mesh is only its local bounds here; no vertex data.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Bounds m_Bounds;
        /// <summary>The box around the mesh in its own space (what MeshCollider and culling use).</summary>
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}

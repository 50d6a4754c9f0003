// Stand-in for Unity's UnityEngine.MeshFilter (engine not available here).
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        /// The object's own mesh: created empty at first use, or copied from a mesh it shares
        /// (set from elsewhere or cloned with the object), as Unity's getter does.
        public Mesh mesh
        {
            get
            {
                if (!IsAlive(m_Mesh))
                    m_Mesh = new Mesh();
                else if (!ReferenceEquals(m_Mesh.m_Owner, this))
                    m_Mesh = Instantiate(m_Mesh);
                m_Mesh.m_Owner = this;
                return m_Mesh;
            }
            set { m_Mesh = value; if (IsAlive(value)) value.m_Owner = this; }
        }

        internal Mesh CurrentMesh { get { return IsAlive(m_Mesh) ? m_Mesh : null; } }
    }
}

// Stand-in for Unity's UnityEngine.MeshRenderer (engine not available here).
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
        /// The MeshFilter's mesh box, scaled by the object's scale and moved to its position.
        internal override Bounds ComputeBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter == null ? null : filter.CurrentMesh;
            Vector3 pos = transform.position;
            if (mesh == null) return new Bounds(pos, Vector3.zero);
            Bounds local = mesh.bounds;
            Vector3 s = transform.lossyScale;
            Vector3 c = local.center, size = local.size;
            return new Bounds(pos + new Vector3(c.x * s.x, c.y * s.y, c.z * s.z),
                new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z)));
        }
    }
}

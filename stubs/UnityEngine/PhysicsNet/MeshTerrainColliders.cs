// Stand-in for Unity's MeshCollider and TerrainCollider: the mesh or terrain data kept, bounds from the terrain size.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (terrainData == null) return base.bounds;
                Vector3 size = terrainData.size, p = transform != null ? transform.position : Vector3.zero;
                return new Bounds(p + size * 0.5f, size);
            }
        }
    }
}

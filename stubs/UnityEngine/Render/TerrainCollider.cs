// Stand-in for Unity's TerrainCollider: a collider whose bounds are its terrain data's box.
namespace UnityEngine
{
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (terrainData == null) return base.bounds;
                Vector3 o = transform != null ? transform.position : Vector3.zero;
                return new Bounds(o + terrainData.bounds.center, terrainData.size);
            }
        }
    }
}

/*
 * Read-only switches for normals, fast normals and tangents when building the water mesh.
 */
namespace LostPolygon.DynamicWaterSystem {
	public interface IDynamicWaterMeshSettings {
		bool CalculateNormals { get; }
		bool UseFastNormals { get; }
		bool SetTangents { get; }
	}
}

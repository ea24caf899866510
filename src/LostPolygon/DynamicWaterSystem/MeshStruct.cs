/*
 * Bundle of mesh arrays; copying this struct copies the array references, not the arrays.
 */
using UnityEngine;

namespace LostPolygon.DynamicWaterSystem {
	internal struct MeshStruct {
		public int[] Triangles;
		public Vector3[] Vertices;
		public Vector3[] Normals;
		public Vector4[] Tangents;
		public Vector2[] UV;
		public Color32[] Colors32;
	}
}

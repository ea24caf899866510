// Stand-in for Unity's renderers, meshes, LOD groups and probes: they keep their values and draw nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LineAlignment { View = 0, TransformZ = 1 }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        Material[] instances;
        MaterialPropertyBlock block;
        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public virtual Bounds localBounds { get; set; }
        /// <summary>
        /// Only offsets by the transform position; Unity's bounds also account for rotation and
        /// scale.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                Bounds b = localBounds;
                if (transform == null) return b;
                return new Bounds(transform.position + b.center, b.size);
            }
            set { localBounds = value; }
        }
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instances = null; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instances = null; } }
        public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } set { sharedMaterial = value; instances = null; } }
        public Material[] materials
        {
            get
            {
                if (instances == null || instances.Length != shared.Length)
                {
                    instances = new Material[shared.Length];
                    for (int i = 0; i < shared.Length; i++) instances[i] = shared[i] == null ? null : new Material(shared[i]);
                    shared = (Material[])instances.Clone();
                }
                return instances;
            }
            set { sharedMaterials = value; }
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (block != null) CopyBlock(block, dest); }
        static void CopyBlock(MaterialPropertyBlock from, MaterialPropertyBlock to) { to.CopyFrom(from); }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public LineAlignment alignment { get; set; }
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, Math.Max(0, value)); } }
        public void SetPositions(Vector3[] values) { positionCount = values.Length; Array.Copy(values, positions, values.Length); }
        public int GetPositions(Vector3[] dest) { int n = Math.Min(dest.Length, positions.Length); Array.Copy(positions, dest, n); return n; }
        /// <summary>
        /// Copies the line points as mesh vertices only; Unity builds the line's triangle mesh with
        /// its widths.
        /// </summary>
        public void BakeMesh(Mesh mesh, bool useTransform = false) { mesh.vertices = (Vector3[])positions.Clone(); }
        public void BakeMesh(Mesh mesh, Camera camera, bool useTransform = false) { BakeMesh(mesh, useTransform); }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;
        public Mesh mesh
        {
            get { if (!instanced && shared != null) { shared = shared.Clone(); instanced = true; } return shared; }
            set { shared = value; instanced = true; }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[][] subMeshes = { new int[0] };
        public Mesh() { name = ""; }
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get { return (int[])subMeshes[0].Clone(); } set { subMeshes = new[] { value == null ? new int[0] : (int[])value.Clone() }; } }
        public Bounds bounds { get; set; }
        /// <summary>
        /// Only resizes normals to zero vectors; Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { if (normals.Length != verts.Length) normals = new Vector3[verts.Length]; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default(Bounds); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, (min.z + max.z) / 2f), new Vector3(max.x - min.x, max.y - min.y, max.z - min.z));
        }
        internal Mesh Clone()
        {
            var m = new Mesh { name = name + " Instance", verts = (Vector3[])verts.Clone(), normals = normals, uv = uv, uv2 = uv2, colors = colors, tangents = tangents, bounds = bounds };
            m.subMeshes = new int[subMeshes.Length][];
            for (int i = 0; i < subMeshes.Length; i++) m.subMeshes[i] = (int[])subMeshes[i].Clone();
            return m;
        }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers; fadeTransitionWidth = 0f;
        }
    }

    public class LODGroup : Component
    {
        LOD[] lods = new LOD[0];
        public int lodCount { get { return lods.Length; } }
        public LOD[] GetLODs() { return (LOD[])lods.Clone(); }
        public void SetLODs(LOD[] value) { lods = value == null ? new LOD[0] : (LOD[])value.Clone(); }
    }

    public sealed class ReflectionProbe : Behaviour
    {
        /// <summary>
        /// Always returns 0 and renders nothing; Unity schedules a render and returns its ID.
        /// </summary>
        public int RenderProbe() { return 0; }
    }
}

// Stand-in for Unity's renderers, meshes, LOD groups, probes and projectors: they keep their values and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LineAlignment { View = 0, TransformZ = 1, Local = 1 }
    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bones2 = 2, Bones4 = 4 }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum LODFadeMode { None, CrossFade, SpeedTree }
    public enum ReflectionProbeMode { Baked, Realtime, Custom }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        Material[] instances;
        MaterialPropertyBlock block;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject != null; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int lightmapIndex { get; set; } = -1;
        public uint renderingLayerMask { get; set; } = 1;
        public LightProbeUsage lightProbeUsage { get; set; }
        public ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public virtual Bounds localBounds { get; set; }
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
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(shared); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }
        public bool HasPropertyBlock() { return block != null; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { block = properties; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (block != null) CopyBlock(block, dest); }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) { GetPropertyBlock(dest); }
        static void CopyBlock(MaterialPropertyBlock from, MaterialPropertyBlock to) { to.CopyFrom(from); }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public bool skinnedMotionVectors { get; set; }
        public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
        public float GetBlendShapeWeight(int index) { return weights.TryGetValue(index, out float v) ? v : 0f; }
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) mesh.vertices = sharedMesh.vertices; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public Gradient colorGradient { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public LineAlignment alignment { get; set; }
        public LineTextureMode textureMode { get; set; }
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, Math.Max(0, value)); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetPositions(Vector3[] values) { positionCount = values.Length; Array.Copy(values, positions, values.Length); }
        public int GetPositions(Vector3[] dest) { int n = Math.Min(dest.Length, positions.Length); Array.Copy(positions, dest, n); return n; }
        public void BakeMesh(Mesh mesh, bool useTransform = false) { mesh.vertices = (Vector3[])positions.Clone(); }
        public void BakeMesh(Mesh mesh, Camera camera, bool useTransform = false) { BakeMesh(mesh, useTransform); }
        public void Simplify(float tolerance) { }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public Gradient colorGradient { get; set; }
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; }
    }

    public class BillboardRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;
        public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }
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
        public int vertexCount { get { return verts.Length; } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int[] triangles { get { return (int[])subMeshes[0].Clone(); } set { subMeshes = new[] { value == null ? new int[0] : (int[])value.Clone() }; } }
        public int subMeshCount { get { return subMeshes.Length; } set { Array.Resize(ref subMeshes, Math.Max(1, value)); for (int i = 0; i < subMeshes.Length; i++) if (subMeshes[i] == null) subMeshes[i] = new int[0]; } }
        public int blendShapeCount { get { return 0; } }
        public bool isReadable { get { return true; } }
        public IndexFormat indexFormat { get; set; }
        public Bounds bounds { get; set; }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = (int[])triangles.Clone(); }
        public void SetTriangles(List<int> triangles, int submesh) { subMeshes[submesh] = triangles.ToArray(); }
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { subMeshes[submesh] = (int[])indices.Clone(); }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void GetVertices(List<Vector3> dest) { dest.Clear(); dest.AddRange(verts); }
        public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) { verts = new Vector3[0]; subMeshes = new[] { new int[0] }; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateNormals() { if (normals.Length != verts.Length) normals = new Vector3[verts.Length]; }
        public void RecalculateTangents() { }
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
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var t = new List<int>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int offset = v.Count;
                v.AddRange(c.mesh.verts);
                foreach (int i in c.mesh.subMeshes[Math.Min(c.subMeshIndex, c.mesh.subMeshes.Length - 1)]) t.Add(i + offset);
            }
            verts = v.ToArray(); subMeshes = new[] { t.ToArray() };
        }
        internal Mesh Clone()
        {
            var m = new Mesh { name = name + " Instance", verts = (Vector3[])verts.Clone(), normals = normals, uv = uv, uv2 = uv2, colors = colors, tangents = tangents, bounds = bounds };
            m.subMeshes = new int[subMeshes.Length][];
            for (int i = 0; i < subMeshes.Length; i++) m.subMeshes[i] = (int[])subMeshes[i].Clone();
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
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
        public bool enabled { get; set; } = true;
        public int lodCount { get { return lods.Length; } }
        public float size { get; set; } = 1f;
        public Vector3 localReferencePoint { get; set; }
        public LODFadeMode fadeMode { get; set; }
        public bool animateCrossFading { get; set; }
        public static float crossFadeAnimationDuration { get; set; } = 0.5f;
        public LOD[] GetLODs() { return (LOD[])lods.Clone(); }
        public void SetLODs(LOD[] value) { lods = value == null ? new LOD[0] : (LOD[])value.Clone(); }
        public void RecalculateBounds() { }
        public void ForceLOD(int index) { }
    }

    public sealed class ReflectionProbe : Behaviour
    {
        public ReflectionProbeMode mode { get; set; }
        public ReflectionProbeRefreshMode refreshMode { get; set; }
        public ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; }
        public float intensity { get; set; } = 1f;
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int resolution { get; set; } = 128;
        public int cullingMask { get; set; } = -1;
        public bool boxProjection { get; set; }
        public bool hdr { get; set; } = true;
        public Texture bakedTexture { get; set; }
        public Texture customBakedTexture { get; set; }
        public Texture texture { get { return bakedTexture; } }
        public int importance { get; set; } = 1;
        public int RenderProbe() { return 0; }
        public int RenderProbe(RenderTexture targetTexture) { return 0; }
        public bool IsFinishedRendering(int renderId) { return true; }
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 30f;
        public float aspectRatio { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 2f;
        public int ignoreLayers { get; set; }
    }
}

/*
 * Swaps the sharedMesh of a SkinnedMeshRenderer by LOD level, using seven optional mesh slots.
 * Invisibility sets it to null. A level whose slot is empty keeps the mesh already assigned.
 */
using Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.CullingSystem.Behaviours
{
    public class LODSkinnedMeshCullingBehaviour : BaseCullingBehaviour
    {
        [FormerlySerializedAs("renderer")] public SkinnedMeshRenderer Renderer;
        public Mesh veryNearMesh;
        public Mesh nearMesh;
        public Mesh midNearMesh;
        public Mesh midMesh;
        public Mesh midFarMesh;
        public Mesh farMesh;
        public Mesh veryFarMesh;

        protected override void Initialize()
        {
            // Falls back to a SkinnedMeshRenderer on this GameObject when none was assigned in the
            // inspector.
            if (Renderer == null)
                Renderer = GetComponent<SkinnedMeshRenderer>();
        }

        public override void SetInvisibleBehaviour()
        {
            SetMesh(null);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            // Skipping null slots means a level with no mesh keeps the last one. The exception is
            // after invisibility, when the mesh stays null until a level with a mesh is reached.
            if(veryNearMesh != null)
                SetMesh(veryNearMesh);
        }

        public override void SetNearDistanceBehaviour()
        {
            if(nearMesh != null)
                SetMesh(nearMesh);
        }

        public override void SetMidNearDistanceBehaviour()
        {
            if(midNearMesh != null)
                SetMesh(midNearMesh);
        }

        public override void SetMidDistanceBehaviour()
        {
            if(midMesh != null)
                SetMesh(midMesh);
        }

        public override void SetMidFarDistanceBehaviour()
        {
            if(midFarMesh != null)
                SetMesh(midFarMesh);
        }

        public override void SetFarDistanceBehaviour()
        {
            if(farMesh != null)
                SetMesh(farMesh);
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            if(veryFarMesh != null)
                SetMesh(veryFarMesh);
        }

        private void SetMesh(Mesh mesh)
        {
            // sharedMesh takes the mesh asset itself, so renderers given the same slot mesh all
            // share it.
            Renderer.sharedMesh = mesh;
        }
    }
}

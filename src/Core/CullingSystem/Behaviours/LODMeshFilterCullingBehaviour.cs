/*
 * Swaps the mesh on a MeshFilter by LOD level, using seven optional mesh slots. Invisibility
 * clears the mesh. A level whose slot is empty keeps whatever mesh was shown before.
 */
using Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.CullingSystem.Behaviours
{
    public class LODMeshFilterCullingBehaviour : BaseCullingBehaviour
    {
        [FormerlySerializedAs("renderer")] public MeshFilter Renderer;
        public Mesh veryNearMesh;
        public Mesh nearMesh;
        public Mesh midNearMesh;
        public Mesh midMesh;
        public Mesh midFarMesh;
        public Mesh farMesh;
        public Mesh veryFarMesh;

        protected override void Initialize()
        {
            // Falls back to a MeshFilter on this GameObject when none was assigned.
            if (Renderer == null)
                Renderer = GetComponent<MeshFilter>();
        }

        public override void SetInvisibleBehaviour()
        {
            SetMesh(null);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            // Example: with only nearMesh and farMesh set, Mid keeps the previously shown mesh. If
            // the object became invisible and reappears at Mid, the mesh stays null until Near or
            // Far is reached.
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
            // Assigning null leaves the filter with no mesh, which is how invisibility hides the
            // object.
            Renderer.mesh = mesh;
        }
    }
}

/*
 * Keeps at most one of three mesh GameObjects active. The near mesh is used for VeryNear and Near,
 * the mid mesh for MidNear through MidFar, and the far mesh for Far and VeryFar. None is shown
 * when invisible, and Initialize starts with the near mesh.
 */
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    public class LODGameObjectCullingBehaviour : BaseCullingBehaviour
    {
        public GameObject nearMesh;
        public GameObject midMesh;
        public GameObject farMesh;

        protected override void Initialize()
        {
            // The sphere calls SetInvisibleBehaviour right after this, which hides the mesh again
            // until the first visible update.
            SetMesh(nearMesh);
        }

        public override void SetInvisibleBehaviour()
        {
            SetMesh(null);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            SetMesh(nearMesh);
        }

        public override void SetNearDistanceBehaviour()
        {
            SetMesh(nearMesh);
        }

        public override void SetMidNearDistanceBehaviour()
        {
            SetMesh(midMesh);
        }

        public override void SetMidDistanceBehaviour()
        {
            SetMesh(midMesh);
        }

        public override void SetMidFarDistanceBehaviour()
        {
            SetMesh(midMesh);
        }

        public override void SetFarDistanceBehaviour()
        {
            SetMesh(farMesh);
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            SetMesh(farMesh);
        }

        /// <summary>
        /// Every call hides all three first and then shows go. A null go leaves them all hidden,
        /// and null slots are skipped.
        /// </summary>
        private void SetMesh(GameObject go)
        {
            if (nearMesh != null)
                nearMesh.SetActive(false);
            if (midMesh != null)
                midMesh.SetActive(false);
            if (farMesh != null)
                farMesh.SetActive(false);
            if(go != null)
                go.SetActive(true);
        }
    }
}

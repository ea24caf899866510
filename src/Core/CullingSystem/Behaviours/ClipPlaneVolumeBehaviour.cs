/*
 * On entering the volume, records every listed camera's near and far clip planes, then overwrites
 * only the planes flagged by changeNear and changeFar. On leaving, it restores both recorded
 * planes for each camera. With an empty cameras list, neither step changes anything.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Core.CullingSystem.Behaviours{
	public class ClipPlaneVolumeBehaviour: BaseVolumeBehaviour {
        public bool changeNear;
        public float near;

        public bool changeFar;
        public float far;

        private List<Camera> cameras = new List<Camera> ();

        private List<float> nears = new List<float> ();
        private List<float> fars = new List<float> ();

        public override void SetInsideBehaviour () {
            // Capture has to come before SetNewValues; otherwise the snapshot would hold the
            // overridden planes and leaving could not restore the old ones.
            GetCurrentValues ();
            SetNewValues ();
        }

        public override void SetOutsideBehaviour () {
            SetOldValues ();
        }

        private void SetNewValues()
        {
            for (int i = 0; i < this.cameras.Count; i++)
            {
                if (this.changeNear)
                    cameras[i].nearClipPlane = this.near;
                if (this.changeFar)
                    cameras[i].farClipPlane = this.far;
            }
        }

        private void SetOldValues()
        {
            // Both planes are restored even if only one was changed; nears[i] and fars[i] match
            // cameras[i] because GetCurrentValues fills them in the same index order.
            for (int i = 0; i < this.cameras.Count; i++)
            {
                cameras[i].nearClipPlane = this.nears[i];
                cameras[i].farClipPlane = this.fars[i];
            }
        }

        private void GetCurrentValues()
        {
            // New lists replace the previous snapshot, so stale entries from an earlier entry into
            // the volume are never restored.
            this.nears = new List<float> (this.cameras.Count);
            this.fars = new List<float> (this.cameras.Count);

            for (int i = 0; i < this.cameras.Count; i++)
            {
                this.nears.Add(this.cameras[i].nearClipPlane);
                this.fars.Add(this.cameras[i].farClipPlane);
            }
        }

	}
}

/*
 * Shows or hides objectsRoot for one tree cluster based on four inputs: how many culling cameras
 * currently see its sphere, an occlusion result, a forced flag and a cleared flag.
 * TreeSystemController drives the counts and flags. FixedUpdate queues an occlusion check with it
 * whenever the sphere should be active and no check is pending; Checking and Checked mark that
 * pending state.
 */
using UnityEngine;
using UnityEngine.Rendering;


namespace FENVENIA.TreeSystem
{
    public class SphereCullingController : MonoBehaviour
    {
        public GameObject objectsRoot;
        public float Radius;
        public int index;
        public bool drawGizmo;

        private bool checking;
        private bool cleared;
        private bool forced;
        private bool occluded;
        private int nCameras;

        public void SetActive(bool set)
        {
            if (set)
            {
                nCameras++;
            }
            else
            {
                nCameras--;
            }

            SetActive();
        }

        public void SetActive()
        {
            if (ObjectUtil.IsNull(objectsRoot))
            {
                return;
            }

            drawGizmo = ShouldBeActive();
            objectsRoot.SetActive(ShouldRender());
        }

        public void SetOccluded(bool set)
        {
            occluded = set;
            SetActive();
        }

        private bool ShouldRender()
        {
            // Example: no camera sees the sphere, cleared is false and forced is true, so the
            // cluster still renders. Once cleared, it renders regardless of cameras or occlusion.
            if (nCameras <= 0 || occluded)
            {
                if (!cleared)
                {
                    return forced;
                }
            }

            return true;
        }


        private bool ShouldBeActive()
        {
            return nCameras > 0 || cleared || forced;
        }

        private void FixedUpdate()
        {
            if (!checking && ShouldBeActive())
            {
                TreeSystemController.instance.RequestVisibility(this);
                checking = true;
            }
        }

        public void Init()
        {
            cleared = false;
            SetActive();
        }

        public void Clear()
        {
            nCameras = 0;
            cleared = true;
            SetActive();
        }

        public void ForceActive(bool b)
        {
            // Only sets the flag; the new state takes effect at the next SetActive, such as after
            // an occlusion check.
            forced = true;
        }

        public void ReleaseForce(bool b)
        {
            forced = false;
            SetActive();
        }

        public void Checking()
        {
            checking = true;
        }

        public void Checked()
        {
            checking = false;
        }
    }
}

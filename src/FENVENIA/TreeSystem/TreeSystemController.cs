/*
 * Singleton that drives tree cluster visibility. Init gathers every SphereCullingController and
 * builds a BoundingSphere for each at the same array index. Each registered camera then gets a
 * CullingGroup over those spheres; its events raise or lower a controller's camera count, or force
 * and release it for rearview cameras. Controllers queue occlusion checks, which Update drains a
 * few per frame by raycasting from every camera. Init must run before either SetCullingGroupFor
 * method, since both read the sphere and controller arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Linq;

namespace FENVENIA.TreeSystem
{
    public class TreeSystemController : MonoBehaviour
    {
        public static TreeSystemController instance;

        private BoundingSphere[] boundingSpheres;
        private SphereCullingController[] controllers;
        private List<CullingGroup> cullingGroups = new List<CullingGroup>();
        private List<CullingGroup> rearviewGroups = new List<CullingGroup>();
        private Ray ray;
        private RaycastHit hit;
        private Vector3 direction;
        private List<Camera> _cameras = new List<Camera>();
        private List<SphereCullingController> spheresToCheck = new List<SphereCullingController>();
        private bool closed;
        private int layerMask;

        /// <summary>
        /// Upper bound on queued checks handled per Update; Close sets it to 0.
        /// </summary>
        public int SpheresToCheckPerFrame = 3;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
                Destroy(gameObject);

            closed = false;
            // Mask holding only the P_Obstacle layer bit, used by the occlusion raycast.
            layerMask = 1 << LayerMask.NameToLayer("P_Obstacle");
        }

        public void Init()
        {
            controllers = FindObjectsOfType<SphereCullingController>();
            boundingSpheres = new BoundingSphere[controllers.Length];

            for (int i = 0; i < controllers.Length; i++)
            {
                // Positions and radii are sampled once here. Each controller's index is set to its
                // slot so culling events can find it again.
                boundingSpheres[i] = new BoundingSphere(controllers[i].transform.position, controllers[i].Radius);
                controllers[i].index = i;
                controllers[i].SetActive();
            }
        }

        public int GetNumCameras()
        {
            return _cameras.Count;

        }

        public void SetCullingGroupForCamera(Camera camera)
        {
            CullingGroup group = new CullingGroup();
            group.targetCamera = camera;

            // A camera is listed once even if it is set up again, but every call adds another
            // CullingGroup.
            if (!_cameras.Contains(camera))
            {
                _cameras.Add(camera);
            }

            group.SetBoundingSpheres(boundingSpheres);
            group.SetBoundingSphereCount(boundingSpheres.Length);
            group.onStateChanged = OnStateChanged;

            cullingGroups.Add(group);

            // Each controller's Init clears its cleared flag and reapplies its state for the new
            // group.
            foreach (var cont in controllers)
            {
                cont.Init();
            }
        }

        public void SetCullingGroupForRearview(Camera camera)
        {
            CullingGroup group = new CullingGroup();
            group.targetCamera = camera;

            if (!_cameras.Contains(camera))
            {
                _cameras.Add(camera);
            }

            group.SetBoundingSpheres(boundingSpheres);
            group.SetBoundingSphereCount(boundingSpheres.Length);
            group.onStateChanged = OnRearview;

            rearviewGroups.Add(group);

            foreach (var cont in controllers)
            {
                cont.Init();
            }
        }

        void OnDisable()
        {
            ClearSystem();

            StopAllCoroutines();

            foreach (var group in rearviewGroups)
            {
                group.Dispose();
            }

            rearviewGroups.Clear();

            boundingSpheres = null;
            controllers = null;
            cullingGroups = null;
            rearviewGroups = null;

            Destroy(gameObject);
        }

        private void Update()
        {
            if (spheresToCheck.Count == 0 || closed)
            {
                return;
            }

            // Example: with 5 queued and 3 per frame, the first Update checks entries 0 to 2 and
            // removes 3, and the next checks and removes the remaining 2. Checked clears each
            // pending flag so FixedUpdate can queue the controller again.
            for (int i = 0; i < SpheresToCheckPerFrame; i++)
            {
                if (i >= spheresToCheck.Count)
                {
                    break;
                }

                SphereCullingController scc = spheresToCheck[i];
                CheckCamerasVisibility(scc);
                scc.Checked();
            }

            spheresToCheck.RemoveRange(0, Mathf.Min(spheresToCheck.Count, SpheresToCheckPerFrame));
        }

        public void RequestVisibility(SphereCullingController scc)
        {
            // Contains keeps a controller from being queued twice while a check is pending.
            if (!spheresToCheck.Contains(scc))
            {
                spheresToCheck.Add(scc);
                scc.Checking();
            }
        }

        private void CheckCamerasVisibility(SphereCullingController cullingCont)
        {
            if (ObjectUtil.IsNull(cullingCont))
            {
                return;
            }
            
            int nOculedCameras = 0;
            foreach (Camera c in _cameras)
            {
                if (ObjectUtil.IsNull(c))
                {
                    continue;
                }

                // Compares the raw G_Vegetation cull distance, so a camera beyond it counts as
                // occluded without a raycast. A value of 0 makes any nonzero distance count.
                var layerCull = c.layerCullDistances[LayerMask.NameToLayer("G_Vegetation")];
                if (Vector3.Distance(c.transform.position, cullingCont.transform.position) > layerCull)
                {
                    nOculedCameras++;
                }
                else
                {
                    // Aims at a point half the radius above the sphere centre. A P_Obstacle hit
                    // counts as occluding unless its parent is on the G_Vegetation layer; a hit
                    // with no parent always counts.
                    var dirShow = new Vector3(0, cullingCont.Radius / 2, 0);

                    direction = cullingCont.transform.position + dirShow - c.transform.position;
                    ray = new Ray(c.transform.position, direction);
                    if (Physics.Raycast(ray, out hit, direction.magnitude, layerMask))
                    {
                        if (hit.transform.parent == null || hit.transform.parent.gameObject.layer != LayerMask.NameToLayer("G_Vegetation"))
                        {
                            nOculedCameras++;
                        }
                    }
                }
            }
            // The cluster is occluded only when every listed camera counts it. Example: with two
            // cameras, one out of range and one blocked, the count is 2 == 2, so it hides unless
            // it is forced or cleared.
            cullingCont.SetOccluded(nOculedCameras == _cameras.Count);
        }

        private void OnStateChanged(CullingGroupEvent cullingEvent)
        {
            // Maps the event's sphere index back to its controller through the index set in Init.
            SphereCullingController cont = controllers.First(s => s.index == cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)
            {
                cont.SetActive(true);
            }

            if (cullingEvent.hasBecomeInvisible)
            {
                cont.SetActive(false);
            }
        }

        private void OnRearview(CullingGroupEvent cullingEvent)
        {
            SphereCullingController cont = controllers.First(s => s.index == cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)
            {
                cont.ForceActive(true);
            }

            if (cullingEvent.hasBecomeInvisible)
            {
                cont.ReleaseForce(false);
            }
        }

        public void ClearSystem(bool keepTrees = false)
        {
            // keepTrees marks every controller unoccluded and adds one camera to its count, then
            // returns with the cameras and groups still registered.
            if (keepTrees)
            {
                foreach (var cont in controllers)
                {
                    cont.SetOccluded(false);
                    cont.SetActive(true);
                }

                return;
            }
            else
            {
                // Otherwise it clears the controllers and disposes both group lists, and the lists
                // are then emptied so disposed groups are not reused.
                foreach (var cont in controllers)
                {
                    cont.Clear();
                }

                foreach (var group in cullingGroups)
                {
                    group.Dispose();
                }

                foreach (var group in rearviewGroups)
                {
                    group.Dispose();
                }
            }

            _cameras.Clear();
            cullingGroups.Clear();
            rearviewGroups.Clear();
        }

        public void Close()
        {
            // Stops Update from processing. Pending entries are dropped without Checked, so those
            // controllers stay marked as checking.
            closed = true;
            spheresToCheck.Clear();
            SpheresToCheckPerFrame = 0;
        }
    }
}

/*
 * Tracks which deformable water surfaces lie under a cast transform and lets only those deform.
 * InitEnabledDeformableSurfaces starts a coroutine that sphere-casts every 0.1 seconds. Each pass
 * turns off the surfaces found on the previous pass, turns on the current ones and adds them to a
 * deduplicated list of every surface ever enabled. GetCollisionOffset answers point queries by
 * raycasting down onto the same layer and caching the collider-to-surface lookup. The
 * FlattenOffsetMap coroutines enable a surface just long enough to flatten it, and Release stops
 * polling and drops the cache and the modified list.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{

    public class DeformableSurfaceController
    {
        private ICoroutineService _coroutineService;
        private Transform _surfaceCastPosition;

        /// <summary>
        /// Holds only the bit of the layer named Water, so both casts ignore every other layer.
        /// </summary>
        LayerMask _layerMask;
        /// <summary>
        /// Cache for GetCollisionOffset. A collider with no DeformableSurface is stored with a null
        /// value, so later hits on it skip GetComponent and still return 0.
        /// </summary>
        private Dictionary<Collider, DeformableSurface> _correspondency;
        /// <summary>
        /// Surfaces enabled by the latest non-null cast; they are disabled at the start of the next
        /// pass.
        /// </summary>
        private List<DeformableSurface> _activedCurrentSurfaces = new List<DeformableSurface>();
        /// <summary>
        /// Every surface enabled at least once, without duplicates; entries leave only through
        /// RemoveSurfaceInList or Release.
        /// </summary>
        private List<DeformableSurface> _modifiedCurrentSurfaces = new List<DeformableSurface>();

        internal DeformableSurfaceController(ICoroutineService coroutineService, Transform surfaceCastPosition)
        {
            _coroutineService = coroutineService;
            _surfaceCastPosition = surfaceCastPosition;
            _layerMask = 1 << (LayerMask.NameToLayer("Water"));
            _correspondency = new Dictionary<Collider, DeformableSurface>();
        }

        public List<DeformableSurface> ModifiedCurrentSurfaces => _modifiedCurrentSurfaces;
        public List<DeformableSurface> ActivedCurrentSurfaces => _activedCurrentSurfaces;

        public void InitEnabledDeformableSurfaces()
        {
            _coroutineService.StartCoroutine(this, DeformableSurfaceHits());
        }

        /// <summary>
        /// Runs for as long as the coroutine service keeps it, with one cast-and-apply pass every
        /// 0.1 seconds.
        /// </summary>
        IEnumerator<float> DeformableSurfaceHits()
        {
            while (true)
            {
                ActiveDeformableSurface(CastDeformableSurfaces());
                yield return CoroutineUtils.WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Returns null when the cast transform is gone, which tells ActiveDeformableSurface to
        /// keep the current state. Colliders without a DeformableSurface are skipped.
        /// </summary>
        private List<DeformableSurface> CastDeformableSurfaces()
        {
            if (ObjectUtil.IsNull(_surfaceCastPosition))
            {
                return null;
            }

            List<RaycastHit> hits = new List<RaycastHit>();
            List<DeformableSurface> surfaces = new List<DeformableSurface>();

            // Sweeps a sphere of radius 4 straight down for up to 8 units against the Water layer
            // only.
            hits.AddRange(Physics.SphereCastAll(_surfaceCastPosition.position, 4f, -Vector3.up, 8,
                _layerMask));

            foreach (var hit in hits)
            {
                var surface = hit.collider.gameObject.GetComponent<DeformableSurface>();
                if (surface != null)
                {
                    surfaces.Add(surface);
                }
            }

            return surfaces;
        }

        /// <summary>
        /// A null argument keeps the previous state. Otherwise every previously active surface is
        /// disabled first, then the new set replaces the list and each member is enabled, so a
        /// surface found on both passes ends up enabled. An empty list leaves nothing enabled.
        /// </summary>
        private void ActiveDeformableSurface(List<DeformableSurface> deformableSurfaces)
        {
            if (ObjectUtil.IsNull(deformableSurfaces))
                return;

            foreach (var tempSurface in ActivedCurrentSurfaces)
            {
                tempSurface.DeformEnabled = false;
            }
            ActivedCurrentSurfaces.Clear();
            ActivedCurrentSurfaces.AddRange(deformableSurfaces);

            if (ObjectUtil.IsNull(ActivedCurrentSurfaces) || ActivedCurrentSurfaces.Any() == false)
                return;
        

            foreach (var surfaceTemp in deformableSurfaces)
            {
                surfaceTemp.DeformEnabled = true;
                if (_modifiedCurrentSurfaces.Contains(surfaceTemp) == false)
                {
                    _modifiedCurrentSurfaces.Add(surfaceTemp);
                }
            }
        }
        
        /// <summary>
        /// Returns 0 when nothing on the Water layer lies within 100 units below the point, or when
        /// the hit collider has no DeformableSurface; otherwise the surface computes the offset for
        /// the point.
        /// </summary>
        public float GetCollisionOffset(Vector3 point)
        {
            if (!Physics.Raycast(point, -Vector3.up, out var hit, 100, _layerMask))
            {
                return 0;
            }

            if (!_correspondency.TryGetValue(hit.collider, out var deformableSurface))
            {
                deformableSurface = hit.collider.GetComponent<DeformableSurface>();
                _correspondency.Add(hit.collider,deformableSurface);
            }
            
            // Unity's bool conversion also treats a destroyed surface as missing here.
            if (!deformableSurface)
            {
                return 0;
            }
            
            return deformableSurface.GetCollisionOffset(point);
        }

        /// <summary>
        /// Waits two frames before acting, and skips a null or destroyed surface. Deformation is
        /// switched on only for the flatten call and is left off afterwards, even if the polling
        /// loop had enabled it.
        /// </summary>
        public IEnumerator<float> FlattenOffsetMap(float flattenValue, DeformableSurface ds)
        {
            yield return CoroutineUtils.WaitForTheNextFrame();
            yield return CoroutineUtils.WaitForTheNextFrame();

            if (ds)
            {
                ds.DeformEnabled = true;
                ds.FlattenOffsetMap(flattenValue);
                ds.DeformEnabled = false;
            }
        }
        
        /// <summary>
        /// Applies the single-surface steps to each entry in order, and does nothing for a null or
        /// empty list. Each entry must be non-null.
        /// </summary>
        public IEnumerator<float> FlattenOffsetMap(float flattenValue, List<DeformableSurface> ds)
        {
            yield return CoroutineUtils.WaitForTheNextFrame();
            yield return CoroutineUtils.WaitForTheNextFrame();

            if (ObjectUtil.IsNotNull(ds) && ds.Count > 0)
            {
                for (int i = 0; i < ds.Count; i++)
                {
                    ds[i].DeformEnabled = true;
                    ds[i].FlattenOffsetMap(flattenValue);
                    ds[i].DeformEnabled = false;
                }
            }
        }

        public void RemoveSurfaceInList(DeformableSurface deformableSurface)
        {
            _modifiedCurrentSurfaces.Remove(deformableSurface);
        }

        /// <summary>
        /// Afterwards the cache and the modified list are null, so the instance cannot be reused.
        /// </summary>
        public void Release()
        {
            _coroutineService.StopCoroutine(this, DeformableSurfaceHits());
            _correspondency.Clear();
            _correspondency = null;
            _modifiedCurrentSurfaces.Clear();
            _modifiedCurrentSurfaces = null;
        }
    }
}

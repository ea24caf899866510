/*
 * Base for components that change an object when its CullingSphere's state changes. The sphere
 * calls Initialize(queue) once. After that it calls OnSetVisibleBehaviour or
 * OnSetInvisibleBehaviour when the combined visibility flips. On every visible update it then
 * calls one distance hook for the current LOD level. All hooks are empty here, so subclasses
 * override only the ones they need.
 */
using DG.Tweening;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    /// <summary>
    /// Defines the basic behaviour for Culling System
    /// </summary>
    public class BaseCullingBehaviour : MonoBehaviour, ICullingBehaviour
    {
        /// <summary>
        /// Farthest level at which subclasses keep their effect on; they compare each level's enum
        /// value against this one.
        /// </summary>
        public LodLevel maxVisibleDistance = LodLevel.Near;
        public CullingSphere cullingSphere;
        public bool IsSetted;
        public bool IsVisible { get; private set; }
        /// <summary>
        /// Set by Initialize(queue) before the virtual hook runs, so overrides can already use it.
        /// </summary>
        protected CullingQueue Queue { get; private set; }

        /// <summary>
        /// The wrappers update IsVisible before the hook runs. The sphere reads IsVisible so that
        /// it calls each wrapper only on a flip.
        /// </summary>
        public void OnSetVisibleBehaviour()
        {
            IsVisible = true;
            SetVisibleBehaviour();
        }

        public void OnSetInvisibleBehaviour()
        {
            IsVisible = false;
            SetInvisibleBehaviour();
        }

        public void Initialize(CullingQueue queue)
        {
            Queue = queue;
            Initialize();
        }

        protected virtual void Initialize()
        {
            
        }

        #region On State Changed Methods

        public virtual void SetVisibleBehaviour()
        {

        }

        public virtual void SetInvisibleBehaviour()
        {

        }

        public virtual void SetVeryNearDistanceBehaviour()
        {

        }

        public virtual void SetNearDistanceBehaviour()
        {

        }

        public virtual void SetMidNearDistanceBehaviour()
        {

        }

        public virtual void SetMidDistanceBehaviour()
        {

        }

        public virtual void SetMidFarDistanceBehaviour()
        {

        }

        public virtual void SetFarDistanceBehaviour()
        {

        }

        public virtual void SetVeryFarDistanceBehaviour()
        {

        }

        #endregion

        public virtual void Destroy()
        {
            
        }
    }
}

/*
 * Tracks two flags, whether the volume is visible and whether something is inside it, and sends
 * each On... call through a flag update followed by a virtual hook for subclasses.
 * Initialize(CullingQueue) stores the queue before it calls the protected Initialize hook, so
 * subclasses can already use Queue there. Every hook does nothing unless overridden.
 */
using UnityEngine;
namespace Core.CullingSystem.Behaviours{
	public class BaseVolumeBehaviour: MonoBehaviour, IVolumeBehaviour {
        public CullingVolume cullingVolume;

        public bool IsVisible { get; private set; }
        public bool IsInsideVolume { get; private set; }

        protected CullingQueue Queue { get; private set; }

        #region Public
        public virtual void OnSetVisibleBehaviour()
        {
            IsVisible = true;
            // The flag is set before the hook runs, so an override can already read the new
            // IsVisible value; the same order holds in the other three On... methods.
            SetVisibleBehaviour();
        }
        public virtual void OnSetInvisibleBehaviour()
        {
            IsVisible = false;
            SetInvisibleBehaviour();
        }

        public virtual void OnSetInsideBehaviour() {
            IsInsideVolume = true;
            SetInsideBehaviour();
        }

        public virtual void OnSetOutsideBehaviour() {
            IsInsideVolume = false;
            SetOutsideBehaviour();
        }

        public void Initialize(CullingQueue queue)
        {
            Queue = queue;
            Initialize();
        }
        #endregion

        #region Virtual
        protected virtual void Initialize() { }
        public virtual void Destroy() { }

        public virtual void SetVisibleBehaviour() { }
        public virtual void SetInvisibleBehaviour() { }
        public virtual void SetInsideBehaviour() { }
        public virtual void SetOutsideBehaviour() { }
        #endregion
    }
}

/*
 * Base for vehicle components: every lifecycle hook is an empty virtual, so subclasses override
 * only what they need. The IContainer part lets a component answer lookups for itself. It returns
 * itself when it implements T, and null or an empty array otherwise, which is how a container
 * queries each member.
 */
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public abstract class BaseVehicleComponent : MonoBehaviour, IVehicleComponent, IContainer
    {
        public virtual void Init() { }

        public virtual void Shutdown() { }

        public virtual void InjectDependencies(IContainer container) { }

        public virtual void InitWithDependencies() { }

        public virtual void OnUpdate() { }

        public virtual void OnFixedUpdate() { }

        public virtual void RefreshDependencies() { }

        public virtual void OnStartSpawn() { }

        public virtual void OnFinishSpawn() { }

        #region IContainer
        public virtual T GetVehicleComponent<T>() where T : class
        {
            return this as T;
        }

        public virtual T[] GetVehicleComponents<T>() where T : class
        {
            if (this is T)
            {
                return new T[] { this as T };
            }
            else
            {
                return new T[] { };
            }
        }
        #endregion

    }

}

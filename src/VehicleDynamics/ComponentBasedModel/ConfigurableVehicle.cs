/*
 * Builds a vehicle out of the IVehicleComponent objects found under it and drives their lifecycle.
 * Container collects them once and answers type lookups by asking each member in list order.
 * ConfigurableVehicle.Init creates the container and runs three full passes over it. Unity's
 * Update, FixedUpdate and OnDestroy are then forwarded to each member, and GetInteriorComponent
 * filters lookups through an optional BlackList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    [Serializable]
    public class Container : IContainer, IEnumerable<IVehicleComponent>
    {
        [SerializeField] List<IVehicleComponent> list;

        public int Count { get; private set; }

        public Container(Component parent)
        {
            // GetComponentsInChildren also searches the parent's own GameObject; the list and
            // Count are fixed here, so components added later are not seen.
            list = parent.GetComponentsInChildren<IVehicleComponent>().Select(t => t).ToList();

            Count = list.Count;
        }

        #region iterator
        public void ForEach(Action<IVehicleComponent> action)
        {
            list.ForEach(action);
        }
        #endregion

        #region IContainer
        public T GetVehicleComponent<T>() where T : class
        {
            // The first member that returns non-null wins, so when two components implement T, the
            // earlier one in the list is returned.
            foreach (var element in list)
            {
                T i = element.GetVehicleComponent<T>();

                if (i != null)
                {
                    return i;
                }
            }

            return null;
        }

        public T[] GetVehicleComponents<T>() where T : class
        {
            List<T> T_list = new List<T>();

            foreach (var element in list)
            {
                // Each member adds zero or more results, concatenated in list order.
                T_list.AddRange(element.GetVehicleComponents<T>());
            }

            return T_list.ToArray();
        }
        #endregion

        #region foreach
        public System.Collections.Generic.IEnumerator<IVehicleComponent> GetEnumerator() =>
        ((System.Collections.Generic.IEnumerable<IVehicleComponent>)list).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
            GetEnumerator();
        #endregion

        #region []
        public IVehicleComponent this[int index] => list[index];
        #endregion
    }

    public class ConfigurableVehicle : MonoBehaviour, IVehicle, IVehiclePhysicsReliant
    {
        protected Container container;

        [SerializeField] BlackList blackList;

        [Obsolete("Use GetInteriorComponent<IVehicleTransform>()")]
        public virtual IVehicleTransform VehicleTransform => this.GetInteriorComponent<IVehicleTransform>();

        [Obsolete("Use GetInteriorComponent<IVehicleRigidbody>()")]
        public virtual IVehicleRigidbody VehicleRigidbody => this.GetInteriorComponent<IVehicleRigidbody>();

        [Obsolete("Use GetInteriorComponent<IVehicleSizeQuery>()")]
        public virtual IVehicleSizeQuery VehicleSizeQuery => this.GetInteriorComponent<IVehicleSizeQuery>();

        [Obsolete("Use GetInteriorComponent<IWheels>()")]
        public virtual IWheels Wheels => this.GetInteriorComponent<IWheels>();

        public virtual bool IsReady()
        {
            // True only once Init has built the container; lookups and lifecycle calls before that
            // dereference a null container.
            return container != null;
        }

        public virtual void Init()
        {
            container = new Container(this);

            // Each pass finishes for every component before the next starts, so all Init calls
            // precede any InjectDependencies, and all injection precedes InitWithDependencies,
            // which may use what those lookups returned.
            container.ForEach((c) => c.Init());

            container.ForEach((c) => c.InjectDependencies(container));

            container.ForEach((c) => c.InitWithDependencies());
        }

        public virtual void RefreshInternalDependencies()
        {
            container.ForEach((c) => c.RefreshDependencies());
        }

        public virtual void OnStartSpawn()
        {
            container.ForEach((c) => c.OnStartSpawn());
        }

        public virtual void OnFinishSpawn()
        {
            container.ForEach((c) => c.OnFinishSpawn());
        }

        public virtual float TheoricalBrakingDistanceInMeters() => 1f;

        public virtual float MaxSpeedInKilometersPerHour() => 1f;

        public virtual VehicleBase VehicleBase { get; }

        public virtual T GetInteriorComponent<T>() where T : class
        {
            // With no BlackList every type passes, and an assigned BlackList throws on a rejected
            // type, so a null result means no member implements T.
            if (!CheckType<T>())
                return null;

            return container.GetVehicleComponent<T>();
        }
        public virtual bool HasInteriorComponent<T>() where T : class
        {
            return GetInteriorComponent<T>() != null;
        }

        public virtual bool TryGetInteriorComponent<T>(out T component) where T : class
        {
            component = GetInteriorComponent<T>();

            return component != null;
        }

        bool CheckType<T>()
        {
            if (blackList == null)
                return true;
            else
                return blackList.CheckType<T>();
        }

        #region Updates

        private void FixedUpdate()
        {
            if (container == null) return;
            // The guard lets Unity call these hooks before Init without failing; the loop visits
            // exactly the components found at Init.
            for (int i = 0; i < container.Count; i++)
            {
                container[i].OnFixedUpdate();
            }
        }

        protected virtual void Update()
        {
            if (container == null) return;
            for (int i = 0; i < container.Count; i++)
            {
                container[i].OnUpdate();
            }
        }
        #endregion

        private void OnDestroy()
        {
            // Shutdown runs only for vehicles that were initialized.
            if (container == null) return;

            for (int i = 0; i < container.Count; i++)
            {
                container[i].Shutdown();
            }
        }


        public virtual void SetVehiclePhysics(VehicleBase v) { }
    }
}

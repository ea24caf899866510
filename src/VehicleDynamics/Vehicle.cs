/*
 * Keeps a vehicle's interior components in a dictionary keyed by interface type and builds them
 * when the physics base is assigned. SetVehiclePhysics stores the base and calls Init. Init
 * creates the dictionary and list, then runs three overridable stages in order (no dependencies,
 * physics base, this vehicle) before the parent class's Init. Subclasses override the stages, call
 * the base stage first, and register each component under its interface. Lookups try the local
 * dictionary first and fall back to the parent class.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;
using VehiclePhysics;

namespace VehicleDynamics
{
    [DisallowMultipleComponent]
    [PublicAPI]
    public abstract class Vehicle : ConfigurableVehicle
    {
        /// <summary>
        /// Found among active children only and injected as optional, so it may be null; Reposition
        /// and subclasses check for that.
        /// </summary>
        protected CargoManager cargoManager;
        
        protected VehicleSize vehicleSize;
        protected VehicleDragForce dragForce;
        protected VehicleTransform vehicleTransform;
        protected VehicleInput vehicleInput;
        protected VehicleRigidbody vehicleRigidbody;
        protected Wheels wheels;
        /// <summary>
        /// Linked in pairs by SetVehicleBehind, where the vehicle behind gets this vehicle as its
        /// vehicleAhead.
        /// </summary>
        protected Vehicle vehicleBehind;
        protected Vehicle vehicleAhead;
        
        protected VehiclePhysics.VehicleBase vehicleBase;
        
        /// <summary>
        /// One entry per interface type; a second registration of the same type throws from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<Type, object> interiorComponents;
        private List<IInternalObjectReliant> componentsWithInternalDependencies;

        public override bool IsReady()
        {
            // True only after SetVehiclePhysics has assigned the base and Init has created the
            // dictionary.
            return vehicleBase != null && interiorComponents != null;
        }

        public override void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicleBase = v;
            Init();
        }

        public override void Init()
        {
            // Created fresh on each Init, so a repeated call discards previous registrations and
            // rebuilds them.
            interiorComponents = new Dictionary<Type, object>();
            componentsWithInternalDependencies = new List<IInternalObjectReliant>(); 
            InitComponentsWithoutDependencies();
            InitVehiclePhysicsDependencyComponents();
            InitVehicleDependencyComponents();
            base.Init();
        }

        protected virtual void InitComponentsWithoutDependencies()
        {
        }
        protected virtual void InitVehiclePhysicsDependencyComponents()
        {
            VPPIntegration vppIntegration = VehicleBase.GetComponent<VPPIntegration>();
            // Requires a VPPIntegration on the physics base; without it, reading layerChanger
            // throws.
            vehicleSize = new VehicleSize(VehicleBase, vppIntegration.layerChanger.LayerMask);
            AddInteriorComponent(typeof(IVehicleSizeQuery), vehicleSize);

            vehicleTransform = new VehicleTransform();
            InjectVehiclePhysics(vehicleTransform);
            AddInteriorComponent(typeof(IVehicleTransform), vehicleTransform);

            vehicleInput = new VehicleInput();
            InjectVehiclePhysics(vehicleInput);
            AddInteriorComponent(typeof(IVehicleInput), vehicleInput);

            vehicleRigidbody = new VehicleRigidbody();
            InjectVehiclePhysics(vehicleRigidbody);
            AddInteriorComponent(typeof(IVehicleRigidbody), vehicleRigidbody);

            wheels = new Wheels();
            AddInteriorComponent(typeof(IWheels), wheels);
            AddToInternalDependencies(wheels);
            InjectVehiclePhysics(wheels);

            cargoManager = GetComponentInChildren<CargoManager>();
            AddInteriorComponent(typeof(ICargo), cargoManager);
            InjectVehiclePhysics(cargoManager, true);

            VehicleBrakes brakes = new VehicleBrakes();
            AddInteriorComponent(typeof(IVehicleBrakes), brakes);
            InjectVehiclePhysics(brakes);

            VehicleThrotle throttle = new VehicleThrotle();
            AddInteriorComponent(typeof(IVehicleThrotle), throttle);
            InjectVehiclePhysics(throttle);
        }
        protected virtual void InitVehicleDependencyComponents()
        {
            dragForce = GetComponentInChildren<VehicleDragForce>();
            AddInteriorComponent(typeof(IDragForce), dragForce);
            InjectVehicle(dragForce, true);
        }

        public void AddInteriorComponent(Type type, object o)
        {
            // Null components are skipped, so optional lookups can be registered without a check;
            // a duplicate type still throws.
            if (o == null)
            {
                return;
            }
            interiorComponents.Add(type,o);
        }

        protected void AddToInternalDependencies(IInternalObjectReliant o)
        {
            componentsWithInternalDependencies.Add(o);
        }

        public virtual void SetVehicleBehind(Vehicle v)
        {
            vehicleBehind = v;
            // Sets both directions of the link; v must not be null.
            vehicleBehind.vehicleAhead = this;
        }
        
        protected void InjectVehiclePhysics(IVehiclePhysicsReliant component, bool optional = false)
        {
            // A null component throws unless optional is true; when optional, the null-conditional
            // call simply does nothing.
            if (!optional && component == null)
            {
                throw new NullReferenceException("Injecting Vehicle Physics at a null component");
            }
            
            component?.SetVehiclePhysics(vehicleBase);
            
        }
        
        protected void InjectVehicle(IVehicleReliant component, bool optional = false)
        {
            if (!optional && component == null)
            {
                throw new NullReferenceException("Injecting Vehicle at a null component");
            }
            
            component?.SetVehicle(this);
        }

        public override VehiclePhysics.VehicleBase VehicleBase => vehicleBase;

        public virtual void Reposition(Vector3 position, Quaternion rot)
        {
            vehicleBase.Reposition(position, rot);
            if (cargoManager != null)
            {
                cargoManager.Reposition(position, rot);
            }
        }

        public override void RefreshInternalDependencies()
        {
            base.RefreshInternalDependencies();
            // Runs after the parent's refresh and asks each component added through
            // AddToInternalDependencies to fetch its internal object again.
            foreach (IInternalObjectReliant component in componentsWithInternalDependencies)
            {
                component.GetInternalObject();
            }
        }
        [Obsolete("Use GetInteriorComponent<IVehicleSizeQuery>()")]
        public override IVehicleSizeQuery VehicleSizeQuery => vehicleSize;

        [Obsolete("Use GetInteriorComponent<IVehicleTransform>()")]
        public override IVehicleTransform VehicleTransform => vehicleTransform;
        [Obsolete("Use GetInteriorComponent<IVehicleRigidbody>()")]
        public override IVehicleRigidbody VehicleRigidbody => vehicleRigidbody;
        [Obsolete("Use GetInteriorComponent<IWheels>()")]
        public override IWheels Wheels => wheels;

        public override T GetInteriorComponent<T>()
        {
            // Returns the default until IsReady. After that, the local dictionary is checked
            // first, and the parent's lookup is used only when the parent is also ready.
            if (!IsReady())
            {
                return default(T);
            }
            object tmp;
            if (interiorComponents.TryGetValue(typeof(T), out tmp))
            {
                // A direct cast, so an object registered under T that does not implement T throws
                // InvalidCastException here.
                return (T) tmp;
            }

            if (!base.IsReady())
            {
                return default(T);
            }
            tmp = base.GetInteriorComponent<T>();
            return tmp == null ? default(T) : (T)tmp;
        }

        public override bool HasInteriorComponent<T>()
        {
            // Checks the parent first and the local dictionary second, without consulting IsReady;
            // the dictionary exists only after Init.
            return base.HasInteriorComponent<T>() || interiorComponents.ContainsKey(typeof(T));
        }

        public override bool TryGetInteriorComponent<T>(out T component)
        {
            component = GetInteriorComponent<T>();
            // For reference types, false both when nothing is registered and before the vehicle is
            // ready.
            return component != null;                      
        }
        
        protected void SleepWheelPatch()
        {
            if (VehicleBase == null)
            {
                return;
            }
            
            int gravityOn = VehicleBase.data.Get(Channel.Vehicle, 3);
            float engineOn = VehicleBase.data.Get(Channel.Input, 1) / 10000f;
            int handBrakeOff = VehicleBase.data.Get(Channel.Vehicle, 12);
            float brake = VehicleBase.data.Get(Channel.Input, 4) / 10000f;
            // Relaxed only when all four channel readings pass their thresholds, otherwise Strict.
            // Input channel values are divided by 10000 first; a raw 500 on Input 1 gives 0.05,
            // which fails the 0.1 test, so the criteria become Strict.
            if (gravityOn != 0 && engineOn > 0.1f && handBrakeOff != 0 && brake < 0.9)
            {
                VehicleBase.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Relaxed;
            }
            else
            {
                VehicleBase.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Strict;
            }
        }        
    }
}

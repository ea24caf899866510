/*
 * Counts how many wheels stand on ground whose physic material is not in the configured allowed
 * list, and raises events when that count changes. InjectDependencies builds one OffroadWheelState
 * per wheel, named after its collider. Each OnUpdate then rechecks every wheel, updates IsOffroad,
 * and fires OnOffroad with the new count, or OnOnroad when the count falls to zero.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using System;
    using TellaDor.Services;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;
    using TellaDor.Configuration;
    using TellaDor.Services.SceneryService;

    public class OffroadComponent : BaseVehicleComponent, IOffroad
    {
        private IVehicle _vehicle;
        private PhysicMaterial[] _allowedSceneMaterials;

        private bool _initialized;

        /// <summary>
        /// CheckOffroad indexes this with the current wheel-state array, so that array must not
        /// grow after InjectDependencies.
        /// </summary>
        public OffroadController.OffroadWheelState[] WheelsStateList;

        /// <summary>
        /// Count at the last reported change; it starts at 0, so no event fires until some wheel is
        /// first counted offroad.
        /// </summary>
        private int _numWheelsOffroad;
        private int _currentNumWheelsOffroad;
        public bool IsOffroad { get; private set; }

        [Inject]
        void Resolve(IConfiguration configuration)
        {
            _allowedSceneMaterials = configuration.GetSetting<BasicScenerySetting>().allowedGrounds;
        }

        public event Action<int> OnOffroad;

        public event Action OnOnroad;

        public override void InjectDependencies(IContainer container)
        {
            _vehicle = container.GetVehicleComponent<Vehicle>();

            VehicleDynamics.Components.IWheelState[] wheelStateList = _vehicle.Wheels.WheelStates();
            WheelsStateList = new OffroadController.OffroadWheelState[wheelStateList.Length];

            for (int i = 0; i < WheelsStateList.Length; i++)
            {
                WheelsStateList[i] = new OffroadController.OffroadWheelState(wheelStateList[i].wheelColName);
            }
            
            _initialized = true;
        }

        public override void OnUpdate()
        {
            if (!_initialized)
            {
                return;
            }
            
            CheckOffroad();
        }

        private void OnDetectedChange()
        {
            if (IsOffroad)
            {
                OnOffroad?.Invoke(_numWheelsOffroad);
            }
            else
            {
                OnOnroad?.Invoke();
            }
        }

        private void CheckOffroad()
        {
            _currentNumWheelsOffroad = 0;
            VehicleDynamics.Components.IWheelState[] wheelStateList = _vehicle.Wheels.WheelStates();
            for (int i = 0; i < wheelStateList.Length; i++)
            {
                VehicleDynamics.Components.IWheelState wheelState = wheelStateList[i];
                
                // With no ground material, the previous Allowed value is kept; a new entry starts
                // false, so a wheel that has never reported ground counts as offroad.
                if(wheelState.groundMaterial != null)
                {
                    WheelsStateList[i].Allowed = false;
                    // Matches by PhysicMaterial object identity, not by name.
                    foreach (PhysicMaterial allowedSceneMaterial in _allowedSceneMaterials)
                    {
                        if (allowedSceneMaterial == wheelState.groundMaterial.physicMaterial) 
                        {
                            WheelsStateList[i].Allowed = true;
                            break;
                        }
                    }
                }
                
                if(!WheelsStateList[i].Allowed)
                {
                    _currentNumWheelsOffroad++;
                }

                WheelsStateList[i].PhysicMaterial = wheelState.groundMaterial?.physicMaterial;
            }

            IsOffroad = _currentNumWheelsOffroad > 0;
            // Example: counts of 2, then 1, then 0 on successive updates fire OnOffroad(2),
            // OnOffroad(1), then OnOnroad.
            if (_numWheelsOffroad != _currentNumWheelsOffroad)
            {
                _numWheelsOffroad = _currentNumWheelsOffroad;
                OnDetectedChange();
            }
        }

        /// <summary>
        /// Per-wheel record in WheelsStateList: the collider name, whether the last known ground
        /// was allowed, and that ground's material, which is null when the wheel reports no ground
        /// material.
        /// </summary>
        public class OffroadWheelState
        {
            public string Name;
            public bool Allowed;
            public PhysicMaterial PhysicMaterial;

            public OffroadWheelState(string name)
            {
                Name = name;
            }
        }
    }
}

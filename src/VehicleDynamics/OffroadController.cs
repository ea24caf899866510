/*
 * Decides each frame whether the vehicle is off the allowed ground by checking, per wheel, whether
 * the physic material under it is in the scenery's allowed list. That list arrives through Zenject
 * injection. SetVehicle builds one OffroadWheelState per wheel and enables the per-frame check.
 * Listeners get OnOffroad with the offroad wheel count, or OnOnroad, only when that count changes
 * between checks.
 */
using TellaDor.Services.SceneryService;
using TellaDor.Configuration;
using TellaDor.Vehicles;
using System;
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics
{
    /// <summary>
    /// This class control the offroad state of the scene when the vehicle goes out from the road
    /// Implements IVehicleReliant for be used in prefabs as a component
    /// </summary>
    public class OffroadController : MonoBehaviour, IOffroad, IVehicleReliant
    {
        public event Action<int> OnOffroad;
        public event Action OnOnroad;

        private IVehicle query;
        private PhysicMaterial[] _allowedSceneMaterials;
        public bool IsOffroad { get; private set; }
        private bool _initialized;

        public OffroadController.OffroadWheelState[] WheelsStateList;
        /// <summary>
        /// _numWheelsOffroad is the count last reported through the events;
        /// _currentNumWheelsOffroad is recounted on every check.
        /// </summary>
        private int _numWheelsOffroad, _currentNumWheelsOffroad;

        [Inject]
        private void Resolve(IConfiguration configuration)
        {
            _allowedSceneMaterials = configuration.GetSetting<BasicScenerySetting>().allowedGrounds;
        }

        #region IVehicleReliant

        public void SetVehicle(Vehicle vehicle)
        {
            query = vehicle;
            var wheels = query.Wheels.WheelStates();
            // Entries are matched to wheels by index in CheckOffroad, so this order must match the
            // order WheelStates returns there.
            WheelsStateList = new OffroadWheelState[wheels.Length];

            for (int i = 0; i < WheelsStateList.Length; i++)
            {
                WheelsStateList[i] = new OffroadWheelState(wheels[i].wheelColName);
            }
            _initialized = true;
        }

        #endregion IVehicleReliant

        private void Update()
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
                return;
            }

            OnOnroad?.Invoke();
        }

        private void CheckOffroad()
        {
            _currentNumWheelsOffroad = 0;
            VehicleDynamics.Components.IWheelState[] wheels = query.Wheels.WheelStates();
            for (int i = 0; i < wheels.Length; ++i)
            {
                //for each wheel, we check if it is on an allowed terrain (paved) or not
                VehicleDynamics.Components.IWheelState wheelState = wheels[i];
                // A wheel with no ground material keeps its verdict from the last check where it
                // touched something. One that never has stays offroad, because Allowed starts
                // false.
                if (wheelState.groundMaterial != null)
                {
                    WheelsStateList[i].Allowed = false;
                    // Materials are matched with ==, so the ground must use the same
                    // PhysicMaterial instances listed in the setting.
                    foreach (PhysicMaterial physicMaterial in _allowedSceneMaterials)
                    {
                        if (physicMaterial == wheelState.groundMaterial.physicMaterial)
                        {
                            WheelsStateList[i].Allowed = true;
                            break;
                        }
                    }
                }

                if (!WheelsStateList[i].Allowed)
                {
                    _currentNumWheelsOffroad++;
                }

                WheelsStateList[i].PhysicMaterial = wheelState.groundMaterial?.physicMaterial;
            }

            IsOffroad = _currentNumWheelsOffroad > 0;

            // Any change of count fires an event. Going from 1 to 2 offroad wheels raises
            // OnOffroad again with 2, and dropping to 0 raises OnOnroad. IsOffroad is already
            // updated when the handlers run.
            if (_numWheelsOffroad != _currentNumWheelsOffroad)
            {
                _numWheelsOffroad = _currentNumWheelsOffroad;
                OnDetectedChange();
            }
        }

        [Serializable]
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

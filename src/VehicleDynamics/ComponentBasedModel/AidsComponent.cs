/*
 * Exposes a vehicle's driving aids (ABS, ASR, ESP and differential lock) by forwarding to an
 * AidsController bound to the vehicle's VehicleBase. The lifecycle order matters: Init creates the
 * controller, InjectDependencies fetches VehicleBase from the container, and InitWithDependencies
 * connects the two. ABS has an extra layer: the last requested state is remembered, so a temporary
 * block can be lifted and the requested state restored.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel {
    public class AidsComponent : BaseVehicleComponent, IAids {
        [SerializeField] AidsController _aidsController;
        VehicleBase _vehicleBase;

        /// <summary>
        /// Last ABS state asked for through SetAbsInput, which SetBlockedAbs(false) restores. It
        /// starts true, so unblocking before any input turns ABS on.
        /// </summary>
        bool _activeStateBackup = true;
        public bool hasAbs;
        public bool hasAsr;
        public bool hasEsp;

        public bool IsAbsActive => _aidsController.IsAbsActive;
        public bool IsAbsEnabled => _aidsController.IsAbsEnabled;
        public bool IsAbsEngaged => _aidsController.IsAbsEngaged;

        public bool IsDifferentialLockActive => _aidsController.IsDifferentialLockActive;

        public bool IsEspActive => _aidsController.IsEspActive;
        public bool IsEspEnabled => _aidsController.IsEspEnabled;
        public bool IsEspEngaged => _aidsController.IsEspEngaged;

        public bool IsAsrActive => _aidsController.IsAsrActive;
        public bool IsAsrEnabled => _aidsController.IsAsrEnabled;
        public bool IsAsrEngaged => _aidsController.IsAsrEngaged;
        public bool AbsInput { get; private set; }

        // Methods
        public void SetAbsInput(bool input)
        {
            AbsInput = !input;
            _activeStateBackup = input;
			
			// While blocked, the request is only recorded. Example: SetAbsInput(true) then
			// SetBlockedAbs(true) turns ABS off; SetAbsInput(false) is stored but not applied;
			// SetBlockedAbs(false) then applies false.
			if (_isAbsBlocked) return;

			_aidsController.SetAbsActive(input);
		}
		
        /// <summary>
        /// Goes straight to the controller, bypassing the block and leaving _activeStateBackup
        /// unchanged.
        /// </summary>
        public void SetAbsActive(bool active) => _aidsController.SetAbsActive(active);
        public void SetAbsEnabled(bool enable) => _aidsController.SetAbsEnabled(enable);

        bool _isAbsBlocked = false;
        public void SetBlockedAbs(bool isBlocked)
        {
            _isAbsBlocked = isBlocked;

            if (isBlocked)
            {
                SetAbsActive(false);
                return;
            }
            SetAbsActive(_activeStateBackup);
        }

        public bool ToggleAbs()
        {
            return _aidsController.ToggleAbs();
        }

        public void SetDifferentialLockActive(bool active)
        {
            _aidsController.SetDifferentialLockActive(active);
        }

        public bool ToggleDifferentialLock()
        {
            return _aidsController.ToggleDifferentialLock();
        }

        public void SetEspActive(bool active)
        {
            _aidsController.SetEspActive(active);
        }

        public void SetEspEnabled(bool enabled)
        {
            _aidsController.SetEspEnabled(enabled);
        }

        public bool ToggleEsp()
        {
            return _aidsController.ToggleEsp();
        }

        public void SetAsrActive(bool active)
        {
            _aidsController.SetAsrActive(active);
        }

        public void SetAsrEnabled(bool enabled)
        {
            _aidsController.SetAsrEnabled(enabled);
        }

        public bool ToggleAsr()
        {
            return _aidsController.ToggleAsr();
        }

        public void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings)
        {
            // Settings only reach the aids this vehicle is flagged as having, and each one is both
            // enabled and activated from the same parsed value.
            if (hasAbs)
            {
                SetAbsEnabled(parsedSettings.abs);
                SetAbsActive(parsedSettings.abs);
            }

            if (hasAsr)
            {
                SetAsrEnabled(parsedSettings.asr);
                SetAsrActive(parsedSettings.asr);
            }

            if (hasEsp)
            {
                SetEspEnabled(parsedSettings.esp);
                SetEspActive(parsedSettings.esp);
            }
        }

        public override void Init()
        {
            // Replaces any serialized controller, so this must run before InitWithDependencies
            // uses it.
            _aidsController = new AidsController();
        }

        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
        }

        public override void InitWithDependencies()
        {
            _aidsController.SetVehiclePhysics(_vehicleBase);
        }
    }
}

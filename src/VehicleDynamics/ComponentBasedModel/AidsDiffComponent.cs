/*
 * Forwards driving aids like the plain aids component, but also ties ABS to a value the physics
 * data reports at channel 2, id 2, held as _rearDifferentialLockState. While that value is 1, ABS
 * is kept inactive: SetAbsInput and SetBlockedAbs record their arguments but do not apply them.
 * OnUpdate polls the value each frame. Only when it changes does it recompute ABS from the lock
 * value, the remembered input and the block flag.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    public class AidsDiffComponent:BaseVehicleComponent, IAids
    {
        [SerializeField]
        AidsController _aidsController;

        VehicleBase _vehicleBase;

        bool _activeStateBackup = true;
        public bool hasAbs;
        public bool hasAsr;
        public bool hasEsp;

        [SerializeField]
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

        /// <summary>
        /// Starts at 0, so a first reading of 0 causes no write in OnUpdate.
        /// </summary>
        int _rearDifferentialLockState;

        // Methods
        public void SetAbsInput(bool input)
        {
            AbsInput = !input;
            _activeStateBackup = input;

            // Either condition stops the controller call, but the input is still stored in
            // _activeStateBackup for later.
            if (_isAbsBlocked || _rearDifferentialLockState == 1) return;
            
            _aidsController.SetAbsActive(input);
        }

        public void SetAbsActive(bool active) => _aidsController.SetAbsActive(active);

        /// <summary>
        /// ABS can only be enabled when hasAbs is set; passing true while hasAbs is false disables
        /// it.
        /// </summary>
        public void SetAbsEnabled(bool enable) => _aidsController.SetAbsEnabled(enable && hasAbs);

        bool _isAbsBlocked = false;
        public void SetBlockedAbs(bool isBlocked)
        {
            _isAbsBlocked = isBlocked;
            // The block flag is still updated here, so OnUpdate takes it into account once the
            // lock value leaves 1.
            if (_rearDifferentialLockState == 1) return;
            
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

        public override void OnUpdate()
        {
            base.OnUpdate();
            int rearDifferentialLockState = _vehicleBase.data.Get(2, 2);
            // Because it writes only on change, SetAbsActive calls made by other code persist
            // until the lock value changes again.
            if (rearDifferentialLockState != _rearDifferentialLockState)
            {
                _rearDifferentialLockState = rearDifferentialLockState;
                // Example: the lock goes from 0 to 1 and ABS is set inactive; it goes back to 0
                // with the backup true and no block, and ABS is set active again; if blocked
                // meanwhile, ABS stays inactive.
                _aidsController.SetAbsActive(_rearDifferentialLockState != 1 && _activeStateBackup && (!_isAbsBlocked));
            }
        }

    }


}

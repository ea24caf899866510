/*
 * Switches the center differential ratio to a requested transfer box setting, only while the
 * vehicle is slow and the gearbox is in automatic neutral. SetGearsRatio stores the requested
 * ratio and input type. On a fixed update where those conditions hold, the request differs from
 * the engaged type and nothing is pending, a coroutine waits two to five seconds and rechecks the
 * conditions. It then records the engaged type, raises OnTransferBoxEngaged, applies the ratio and
 * writes an output shaft value to the controls channel. Disabling the component stops any pending
 * engagement.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using System.Collections;
    using Input;
    using UnityEngine;
    using Zenject;
    using System;
    using VehicleDynamics;

    public class TransferBoxComponent : BaseVehicleComponent, ITransferBox
    {
        [SerializeField] protected VehicleDynamics.Input.TransferBoxInput.InputType _currentInputType;
        [SerializeField] protected VehicleDynamics.Input.TransferBoxInput.InputType _currentEngagedType;

        public int TransferBoxInput { get; protected set; }
        public int TransferBoxEngaged { get; protected set; }
        
        public event Action OnTransferBoxEngaged;
        
        protected float _gearsRatioInput;

        protected VehiclePhysics.VehicleBase _vehicleBase;
        protected VehiclePhysics.VPVehicleController _vehicleController;
        protected IGearbox _gearbox;
        protected bool _inEngageProcess;

        protected const float SpeedLimit = 0.8333f;
        protected const int ControlsChannel = 0;
        protected const int OutputShaftSpeedRatioId = 4;

        
        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
            // Direct cast, so InjectDependencies throws if the vehicle base is not a
            // VPVehicleController.
            _vehicleController = (VehiclePhysics.VPVehicleController) _vehicleBase;
            _gearbox = container.GetVehicleComponent<IGearbox>();
        }
        
        public override void InitWithDependencies()
        {
            // The ratio starts at 1 until an input is set and engaged.
            _gearsRatioInput = 1;
            _vehicleController.centerDifferential.gearRatio = _gearsRatioInput;
        }

        public void SetGearsRatio(float gearsRatio, VehicleDynamics.Input.TransferBoxInput.InputType inputType)
        {
            _gearsRatioInput = gearsRatio;
            _currentInputType = inputType;
            TransferBoxInput = (int)_currentInputType;
        }

        public override void OnFixedUpdate()
        {
            if (IsMovingOrOutOfNeutral())
            {
                return;
            }
            
            // The pending flag keeps a second coroutine from starting while one is still waiting.
            if (_currentInputType == _currentEngagedType || _inEngageProcess)
            {
                return;
            }
            
            _inEngageProcess = true;
            StartCoroutine(EngageGearsRatio());
        }

        private bool IsMovingOrOutOfNeutral()
        {
            return ObjectUtil.IsNull(_vehicleController) || _vehicleController.speed > SpeedLimit ||
                   ObjectUtil.IsNull(_gearbox) || _gearbox.GetAutomaticMode() != GearboxAutomaticGear.N;
        }

        private IEnumerator EngageGearsRatio()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
            // If the vehicle moved or left neutral during the wait, the request is dropped; the
            // next fixed update that finds the conditions met again starts a new wait.
            if (IsMovingOrOutOfNeutral())
            {
                _inEngageProcess = false;
                yield break;
            }
            // The ratio applied is whatever SetGearsRatio stored last, which may be newer than the
            // request that started the wait.
            _currentEngagedType = _currentInputType;
            TransferBoxEngaged = (int)_currentEngagedType;
            OnTransferBoxEngaged?.Invoke();
            _inEngageProcess = false;
            _vehicleController.centerDifferential.gearRatio = _gearsRatioInput;

            // Writes the value converted from 1 when the engaged type is NEUTRAL, and from 0
            // otherwise.
            if (_currentEngagedType.Equals(VehicleDynamics.Input.TransferBoxInput.InputType.NEUTRAL))
            {
                int value = Utils.Float2ODBII(1, 10000);
                _vehicleBase.data.Set(ControlsChannel, OutputShaftSpeedRatioId, value);
            }
            else
            {
                int value = Utils.Float2ODBII(0, 10000);
                _vehicleBase.data.Set(ControlsChannel, OutputShaftSpeedRatioId, value);
            }
        }

        private void OnDisable()
        {
            // Clears the pending flag, since the stopped coroutine can no longer reset it;
            // otherwise no engagement could start after re-enabling.
            StopAllCoroutines();
            _inEngageProcess = false;
        }
    }
}

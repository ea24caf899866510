/*
 * Detects a yaw change larger than MaxTurnAngle while the lifter's LiftValue is above ForkHeigh.
 * While the forks are raised and no check or cooldown is running, Update records the heading and
 * starts CheckInfraction. CheckInfraction compares the yaw at each end of frame against that
 * heading; a breach fires the event and starts a realtime cooldown. It also starts CheckTurning,
 * which samples yaw once per real second for as long as the check runs. Lowering the forks clears
 * the cooldown, infringing and turning flags.
 */
using System.Collections;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DirectionChangeWithElevatedForks : InfractionMonobehaviour
    {
        public float ForkHeigh = 0.2f;
        public float MaxTurnAngle = 30f;
        public float CooldownTimeInSeconds = 5f;

        private VehicleDynamics.IVehicleService _vehicleService;
        private WaitForEndOfFrame _waitEndOfFrame;
        private bool _isInfringing = false;
        private bool _isCoolingDown = false;
        private bool _isChecking = false;
        private ISteer _steer;
        private ILifter _lifter;
        private GameObject _vehicleModel;
        /// <summary>
        /// Public fields, so they show in the inspector; written by Update and CheckTurning.
        /// </summary>
        public float _initialCheckRotation;
        public float _initialCheckTurn;
        public float _actualCheckRotation;
        private bool _isTurning;

        [Inject]
        private void Construct(VehicleDynamics.IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            _vehicleModel = _vehicleService.MainVehicle.Model3D;
            _lifter = vehicle.GetInteriorComponent<ILifter>();
            _steer = vehicle.GetInteriorComponent<ISteer>();
            _waitEndOfFrame = new WaitForEndOfFrame();
            enabled = true;
            _initialized = true;
        }

        /// <summary>
        /// Variant that resets the reference heading whenever the steer input is zero, so only
        /// rotation built up during continuous steering counts.
        /// </summary>
        private IEnumerator CheckInfractionOriginal()
        {
            _isChecking = true;
            while (_isInfringing == false && _lifter.LiftValue > ForkHeigh)
            {
                yield return _waitEndOfFrame;
                if (_steer.NormalizedSteer != 0)
                {
                    if (Mathf.Abs(_initialCheckRotation - _vehicleModel.transform.rotation.eulerAngles.y) > MaxTurnAngle)
                    {
                        _isInfringing = true;
                        FireInfractionEvent();
                        StartCoroutine(StartCoolingDown());
                    }
                }
                else
                {
                    _initialCheckRotation = _vehicleModel.transform.rotation.eulerAngles.y;
                }
            }

            _isChecking = false;
        }

        private IEnumerator CheckInfraction()
        {
            _isChecking = true;

            StartCoroutine(CheckTurning(1));

            while (_isInfringing == false && _lifter.LiftValue > ForkHeigh)
            {
                yield return _waitEndOfFrame;

                
                // DeltaAngle wraps around: from 10° to 335° is 35°, which exceeds the default 30°.
                if (Mathf.Abs(Mathf.DeltaAngle(_initialCheckRotation, _vehicleModel.transform.rotation.eulerAngles.y)) > MaxTurnAngle)
                {
                    _isInfringing = true;
                    FireInfractionEvent();
                    StartCoroutine(StartCoolingDown());
                }
            }

            _isChecking = false;
        }

        /// <summary>
        /// Every real second, compares the current yaw with the reference heading and sets
        /// _isTurning when they differ by more than _degreesPerSecond (1, as passed from
        /// CheckInfraction). The loop exits once _isChecking is false, which is tested after each
        /// wait.
        /// </summary>
        private IEnumerator CheckTurning(float _degreesPerSecond)
        {
            _isTurning = false;

            while (_isChecking)
            {
                yield return new WaitForSecondsRealtime(1);
                _actualCheckRotation = _vehicleModel.transform.rotation.eulerAngles.y;
                
                // Compared against _initialCheckRotation, which keeps the heading recorded when
                // the check began. Example: a heading of 90° that reads 92.5° after one second
                // differs by 2.5, so _isTurning becomes true.
                if (Mathf.Abs(Mathf.DeltaAngle(_initialCheckRotation, _actualCheckRotation)) > _degreesPerSecond)
                {
                    _isTurning = true;
                }
                else
                {
                    _isTurning = false;
                }

                // Keeps the latest sample in _initialCheckTurn.
                _initialCheckTurn = _actualCheckRotation;

            }

        }

        private IEnumerator StartCoolingDown()
        {
            _isCoolingDown = true;
            // Realtime wait, unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(CooldownTimeInSeconds);
            _isCoolingDown = false;
            _isInfringing = false;
        }
        private void Update()
        {
            if (_isChecking)
            {
                return;
            }

            // With the default threshold of 0.2, a LiftValue of 0.25 starts a check and 0.2 does
            // not.
            if (_lifter.LiftValue > ForkHeigh)
            {
                if (_isCoolingDown)
                {
                    return;
                }
                _initialCheckRotation = _vehicleModel.transform.rotation.eulerAngles.y;
                _initialCheckTurn = _initialCheckRotation;
                StartCoroutine(CheckInfraction());
            }
            else
            {
                _isCoolingDown = false;
                _isInfringing = false;
                _isTurning = false;
            }
        }


        public override bool IsInfringing()
        {
            return _isInfringing;
        }
    }
}

/*
 * Detects a change in yaw of more than MaxTurnAngle degrees while the inclinometer's pitch
 * magnitude exceeds SlopeDegrees. When a slope is seen, Update records the heading and starts a
 * coroutine that compares the yaw at each end of frame against it, until the slope ends or an
 * infraction fires. Firing starts a realtime cooldown. _isChecking stops Update from starting a
 * second checker, and leaving the slope clears both the cooldown and infringing flags.
 */
using System.Collections;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DirectionChangeOnSlopeInfraction : InfractionMonobehaviour
    {
        public float SlopeDegrees = 5f;
        public float MaxTurnAngle = 30f;
        public float CooldownTimeInSeconds = 5f;

        private VehicleDynamics.IVehicleService _vehicleService;
        private WaitForEndOfFrame _waitEndOfFrame;
        private bool _isInfringing = false;
        private bool _isCoolingDown = false;
        private bool _isChecking = false;
        private IInclinometer _inclinometer;
        private ISteer _steer;
        private GameObject _vehicleModel;
        private float _initialCheckRotation;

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
            _inclinometer = vehicle.GetInteriorComponent<IInclinometer>();
            _steer = vehicle.GetInteriorComponent<ISteer>();
            _waitEndOfFrame = new WaitForEndOfFrame();
            enabled = true;
            _initialized = true;
        }

        private IEnumerator CheckInfraction()
        {
            _isChecking = true;
            // The loop ends once the pitch magnitude drops to SlopeDegrees or below, or when an
            // infraction fires.
            while (_isInfringing == false && Mathf.Abs(_inclinometer.Pitching) > SlopeDegrees)
            {
                yield return _waitEndOfFrame;
                // DeltaAngle handles wrap-around: turning from 350° to 25° gives 35°, which
                // exceeds the default 30°.
                if (Mathf.Abs(Mathf.DeltaAngle(_initialCheckRotation, _vehicleModel.transform.rotation.eulerAngles.y)) > MaxTurnAngle)
                {
                    _isInfringing = true;
                    FireInfractionEvent();
                    StartCoroutine(StartCoolingDown());
                }
            }

            _isChecking = false;
        }

        private IEnumerator StartCoolingDown()
        {
            _isCoolingDown = true;
            // Realtime wait, so the cooldown keeps counting even when Time.timeScale is zero.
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

            // After a fire the checker exits. While still on the slope, no new check starts until
            // the cooldown (5 s by default) ends; then the heading is recorded again.
            if (Mathf.Abs(_inclinometer.Pitching) > SlopeDegrees)
            {
                if (_isCoolingDown)
                {
                    return;
                }
                _initialCheckRotation = _vehicleModel.transform.rotation.eulerAngles.y;
                StartCoroutine(CheckInfraction());
            }
            else
            {
                // Leaving the slope ends the cooldown early; a StartCoolingDown run still in
                // progress clears the same flags again when it finishes.
                _isCoolingDown = false;
                _isInfringing = false;
            }
        }


        public override bool IsInfringing()
        {
            return _isInfringing;
        }
    }
}

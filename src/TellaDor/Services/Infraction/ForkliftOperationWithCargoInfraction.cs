/*
 * Flags driving while the lifter is actively lifting a load clear of the ground, using the same
 * coroutine pattern as the overturn check. Update starts CheckInfraction once LiftValue exceeds
 * GroundClearance. The check loops once per frame end while lift and load stay above their
 * thresholds. When the lifter is lifting and the vehicle moves faster than 0.1 m/s, it fires the
 * infraction once and starts a realtime cooldown. Lowering the lifter to the clearance clears both
 * flags.
 */
using System.Collections;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class ForkliftOperationWithCargoInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Realtime seconds after a report before _isInfringing is cleared and a new check may
        /// start.
        /// </summary>
        public float CooldownTimeInSeconds = 5;

        /// <summary>
        /// Compared with MassLoaded using a strict greater-than, so a load of 25 exactly does not
        /// count.
        /// </summary>
        public float MassThreshold = 25;

        /// <summary>
        /// Compared with the raw LiftValue, not the normalized value the overturn check uses.
        /// </summary>
        public float GroundClearance = 0.5f;

        private ILifter _lifter;
        private IVehicleService _vehicleService;
        private bool _isInfringing;
        private WaitForEndOfFrame _waitEndOfFrame;
        private IVehicleRigidbody _vehicleRigidbody;
        private bool _isCoolingDown;
        private bool _isChecking;

        [Inject]
        void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            enabled = false;
        }
        public override void Init()
        {
            IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            _lifter = vehicle.GetInteriorComponent<ILifter>();
            _vehicleRigidbody = vehicle.GetInteriorComponent<IVehicleRigidbody>();
            _waitEndOfFrame = new WaitForEndOfFrame();
            enabled = true;
            _initialized = true;
        }

        private IEnumerator CheckInfraction()
        {
            _isChecking = true;
            // The loop ends once an infraction is recorded or the lift or load falls to its
            // threshold. Without a load, it exits before its first wait.
            while (!_isInfringing && (_lifter.LiftValue > GroundClearance && _lifter.MassLoaded > MassThreshold))
            {
                yield return _waitEndOfFrame;

                // Both conditions are needed, so moving with the load held still, or lifting while
                // stationary, is not flagged. The 0.1 m/s limit equals 0.36 km/h.
                if (_lifter.IsLifting && _vehicleRigidbody.SpeedInMeterPerSecond() > 0.1)
                {
                    _isInfringing = true;
                    FireInfractionEvent();
                    // Setting _isInfringing above ends the loop, so the event fires once per
                    // check.
                    StartCoroutine(StartCoolingDown());
                }
            }
            _isChecking = false;
        }

        private IEnumerator StartCoolingDown()
        {
            _isCoolingDown = true;
            yield return new WaitForSecondsRealtime(CooldownTimeInSeconds);
            _isCoolingDown = false;
            // Clearing this after the delay lets the next Update start a fresh check if the lift
            // is still above clearance.
            _isInfringing = false;
        }

        void Update()
        {
            if (_isChecking)
                return;
            
            // A check starts on lift alone, and the load is tested inside the coroutine.
            if (_lifter.LiftValue > GroundClearance)
            {
                // While cooling down, no check starts until the cooldown ends or the lift drops.
                if (_isCoolingDown) return;
                StartCoroutine(CheckInfraction());
            }
            else
            {
                // A running StartCoolingDown coroutine still ends later and sets both flags false
                // again.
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

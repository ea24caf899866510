/*
 * Flags driving faster than MaxSpeedThreshold while the lifter is high and carrying a load, using
 * coroutines instead of an edge filter. Update starts CheckInfraction when the normalized lift
 * passes HeightThreshold. The check loops once per frame end while lift and load stay above their
 * thresholds. On excess speed it fires the infraction once and starts a realtime cooldown.
 * _isChecking stops Update from starting a second check, and lowering the lifter clears both the
 * cooldown and infringing flags.
 */
using System.Collections;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithOverturnRiskInfraction : InfractionMonobehaviour
    {
        private ILifter _lifter;
        private IVehicleService _vehicleService;
        private bool _isInfringing;
        private WaitForEndOfFrame _waitEndOfFrame;
        private IVehicleRigidbody _vehicleRigidbody;
        private bool _isCoolingDown;
        private bool _isChecking;

        /// <summary>
        /// Realtime seconds, so unaffected by Time.timeScale, before _isInfringing is cleared and a
        /// new check may start.
        /// </summary>
        public float CooldownTimeInSeconds = 5;

        /// <summary>
        /// Compared with the lifter's MassLoaded using a strict greater-than.
        /// </summary>
        public float MassThreshold = 25;

        /// <summary>
        /// Compared with NormalizedLiftValue, and the Range attribute keeps it between 0 and 1 in
        /// the inspector.
        /// </summary>
        [Range(0, 1)] public float HeightThreshold = 0.8f;

        /// <summary>
        /// In km/h, compared with SpeedInKilometersPerHour using a strict greater-than.
        /// </summary>
        public float MaxSpeedThreshold = 4;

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
            // The loop ends as soon as an infraction is recorded or the lift or load drops to its
            // threshold. With the defaults, a lift of 0.85 and a load of 30 keep it running, while
            // a load of 20 ends it.
            while (!_isInfringing && (_lifter.NormalizedLiftValue > HeightThreshold && _lifter.MassLoaded > MassThreshold))
            {
                // Yielding first means speed is read after the frame, and the loop condition is
                // rechecked before each wait.
                yield return _waitEndOfFrame;

                if (_vehicleRigidbody.SpeedInKilometersPerHour() > MaxSpeedThreshold)
                {
                    // Setting this ends the loop, so the event fires once per check.
                    _isInfringing = true;
                    FireInfractionEvent();
                    StartCoroutine(StartCoolingDown());
                }
            }
            // Clearing this lets Update start a new check on a later frame.
            _isChecking = false;
        }

        private IEnumerator StartCoolingDown()
        {
            _isCoolingDown = true;
            yield return new WaitForSecondsRealtime(CooldownTimeInSeconds);
            _isCoolingDown = false;
            // Clearing _isInfringing after the delay lets Update start a fresh check if the lift
            // is still high.
            _isInfringing = false;
        }

        void Update()
        {
            if (_isChecking)
                return;
            
            // A check starts on lift alone, and the load is tested in the loop condition. With no
            // load, the coroutine exits at once and Update starts another on the next frame.
            if (_lifter.NormalizedLiftValue > HeightThreshold)
            {
                // While cooling down, no check starts until the cooldown ends or the lift drops.
                if (_isCoolingDown) return;
                StartCoroutine(CheckInfraction());
            }
            else
            {
                // Lowering the lift resets both flags. A running StartCoolingDown coroutine still
                // ends later and sets them false again.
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

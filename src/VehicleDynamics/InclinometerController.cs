/*
 * Measures the vehicle's fore-aft slope from wheel contact points and reports roll and pitch from
 * its rotation. After injection it waits for the vehicle-ready callback, then listens to spawn
 * start and completion so that readings are zeroed during a respawn. SetVehiclePhysics picks one
 * wheel on the first axle and one on the last. Each FixedUpdate projects their ground hit points
 * into the vehicle's vertical fore-aft plane and derives Slope in degrees and Grade in percent.
 * The Rolling and Pitching getters also update MaxRolling and MaxPitching, so those maxima only
 * advance when the getters are read.
 */
using NorvoVia;
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics
{
    public class InclinometerController : MonoBehaviour, IInclinometer, IVehiclePhysicsReliant
    {
        private IVehicleService _vehicleService;
        private bool _initialized;
        private VehicleBase _vehicleBase;
        private int _wheelIndexFront;
        private int _wheelIndexRear;
        private bool _isRespawnVehicle;

        public float Slope { get; private set; } 
        public float Grade { get; private set; } 
        public float MaxRolling { get; private set; } 
        public float MaxPitching { get; private set; } 
        
        public bool IsInclinometerEnabled { get; private set; }

        [Inject]
        private void Inject(
            IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            _vehicleService.OnStartSpawn += OnStartSpawn;
            _vehicleService.OnCompletedSpawn += OnCompletedSpawn;
        }

        private void OnStartSpawn()
        {
            _isRespawnVehicle = true;
        }

        private void OnCompletedSpawn()
        {
            _isRespawnVehicle = false;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            _vehicleBase = vehiclebase;

            _wheelIndexFront = GetWheelIndex(0);
            // With a single axle, both indices point at the same wheel.
            _wheelIndexRear = GetWheelIndex(_vehicleBase.GetAxleCount() - 1);

            _initialized = true;
        }

        public void ApplyParsedSettings(bool parsedSettingsInclinometer)
        {
            IsInclinometerEnabled = parsedSettingsInclinometer;
        }

        /// <summary>
        /// Returns the default-position wheel on the axle, else the right-position wheel, else -1
        /// when the lookup fails or no wheel state exists; a -1 makes FixedUpdate report zero.
        /// </summary>
        private int GetWheelIndex(int axle)
        {
            int wheelIndex = _vehicleBase.GetWheelIndex(axle, VehicleBase.WheelPos.Default);

            if (wheelIndex < 0)
                return -1;

            if (_vehicleBase.wheelState[wheelIndex] != null)
                return wheelIndex;

            // No wheel in left/default, but might have something in "default+right" (like tracks, or
            // nondirectional wheels) Try searching for a right wheel.

            wheelIndex = _vehicleBase.GetWheelIndex(axle, VehicleBase.WheelPos.Right);

            if (_vehicleBase.wheelState[wheelIndex] == null)
                return -1;

            return wheelIndex;
        }

        private void FixedUpdate()
        {
            // Missing setup, an empty wheel array, a respawn in progress or an axle without a
            // usable wheel resets Slope and Grade to 0 rather than keeping stale values.
            if (!_initialized || _vehicleBase.wheelState == null || _vehicleBase.wheelState.Length == 0 || _isRespawnVehicle
                || _wheelIndexFront < 0 || _wheelIndexRear < 0)
            {
                Slope = 0;
                Grade = 0;
                return;
            }

            Vector3 front = _vehicleBase.wheelState[_wheelIndexFront].hit.point;
            Vector3 rear = _vehicleBase.wheelState[_wheelIndexRear].hit.point;
            // The plane passes through the vehicle with its right axis as normal, which removes
            // the sideways offset between the two wheels so only the fore-aft rise is measured.
            front = MathUtility.ClosestPointOnPlane(_vehicleBase.cachedTransform.position, _vehicleBase.cachedTransform.right, front);
            rear = MathUtility.ClosestPointOnPlane(_vehicleBase.cachedTransform.position, _vehicleBase.cachedTransform.right, rear);

            // On level ground the angle to vertical is 90, giving 0; with the front 10 degrees
            // higher the angle is 80 and Slope is 10, and downhill gives negative values.
            Slope = 90 - Vector3.Angle(front - rear, Vector3.up);
            // Grade is the tangent as a percentage, so 10 degrees gives about 17.6; from roughly
            // 31 degrees the tangent exceeds 0.6 and the result is clamped to 60 or -60.
            Grade = Mathf.Clamp(Mathf.Tan(Slope * Mathf.Deg2Rad) * 100, -60, 60);
        }

        public float Rolling 
        {
            get
            {
                // Euler z comes in the range 0 to 360; for example 350 becomes -10, is recorded as
                // a maximum roll of 10 and is returned as 10 because the sign is flipped.
                float rolling = _vehicleBase.transform.rotation.eulerAngles.z;
                // convert to always have [-180,180] values
                if (rolling > 180) rolling -= 360;
                float rollingAbs = rolling;
                if (rollingAbs < 0) rollingAbs *= -1;
                if (rollingAbs > MaxRolling) MaxRolling = rollingAbs;
                // cap max rolling
                if (MaxRolling > 180) MaxRolling = 180;

                return -1 * rolling;
            }
        }
        
        public float Pitching 
        {
            get
            {
                // Uses the same conversion as Rolling on the x angle: 20 stays 20, is offered as a
                // new maximum and is returned as -20.
                float pitching = _vehicleBase.transform.rotation.eulerAngles.x;
                // convert to always have [-180,180] values
                if (pitching > 180) pitching -= 360;
                float pitchingAbs = pitching;
                if (pitchingAbs < 0) pitchingAbs *= -1;
                if (pitchingAbs > MaxPitching) MaxPitching = pitchingAbs;
                // cap max pitching
                if (MaxPitching > 180) MaxPitching = 180;
            
                return -1 * pitching;
            }
        }
    }
}

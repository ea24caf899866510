/*
 * Measures the road slope along the vehicle from the ground contact points of one front and one
 * rear wheel, and reports roll and pitch from the body rotation while tracking their largest
 * magnitudes. InjectDependencies picks the wheel indices and sets the initialized flag.
 * OnFixedUpdate then recomputes Slope and Grade, or zeroes them while uninitialized, without wheel
 * states, during a respawn, or when no usable wheel was found. Spawn start and completion events
 * toggle the respawn flag; they are subscribed only after the vehicle-ready callback fires.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using UnityEngine;
    using Zenject;
    using VehicleDynamics;
    using VehicleDynamics.Components;
    using NorvoVia;

    public class InclinometerComponent : BaseVehicleComponent, IInclinometer
    {
        private IVehicleService _vehicleService;

        private bool _initialized;
        private VehiclePhysics.VehicleBase _vehicleBase;
        private int _wheelIndexFront;
        private int _wheelIndexRear;
        /// <summary>
        /// True between the service's spawn start and spawn completion events; slope updates are
        /// suppressed in that window.
        /// </summary>
        private bool _isRespawnVehicle;
        
        public float Slope { get; private set; }
        public float Grade { get; private set; }
        public float MaxRolling { get; private set; }
        public float MaxPitching { get; private set; }
        public bool IsInclinometerEnabled { get; private set; }
        
        [Inject]
        void Inject(IVehicleService vehicleService)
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

        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
            _wheelIndexFront = GetWheelIndex(0); 
            // Uses the last axle for the rear wheel; with a single axle both indices name the same
            // wheel.
            _wheelIndexRear = GetWheelIndex(_vehicleBase.GetAxleCount() - 1);
            _initialized = true;
        }

        public void ApplyParsedSettings(bool parsedSettingsInclinometer)
        {
            IsInclinometerEnabled = parsedSettingsInclinometer;
        }

        /// <summary>
        /// Returns the default-position wheel of the axle if it has a state, else the right wheel
        /// if that has one, else -1; -1 also comes back when the axle has no default wheel index.
        /// </summary>
        private int GetWheelIndex(int axle)
        {
            int leftIndex = _vehicleBase.GetWheelIndex(axle, VehiclePhysics.VehicleBase.WheelPos.Default);
            if (leftIndex < 0)
            {
                return -1;
            }
            
            if (_vehicleBase.wheelState[leftIndex] != null)
            {
                return leftIndex;
            }

            int rightIndex = _vehicleBase.GetWheelIndex(axle, VehiclePhysics.VehicleBase.WheelPos.Right);
            if (_vehicleBase.wheelState[rightIndex] == null)
            {
                return -1;
            }
            
            return rightIndex;
        }

        public override void OnFixedUpdate()
        {
            if (!_initialized || _vehicleBase.wheelState == null || _vehicleBase.wheelState.Length == 0 || _isRespawnVehicle
                || _wheelIndexFront < 0 || _wheelIndexRear < 0)
            {
                Slope = 0;
                Grade = 0;
                return;
            }
                        
            Vector3 frontPoint = _vehicleBase.wheelState[_wheelIndexFront].hit.point;
            Vector3 rearPoint = _vehicleBase.wheelState[_wheelIndexRear].hit.point;
            
            // Projects both contact points onto the plane through the vehicle position whose
            // normal is the vehicle's right vector, so sideways offset between the wheels drops
            // out and only the longitudinal rise counts.
            frontPoint = MathUtility.ClosestPointOnPlane(_vehicleBase.cachedTransform.position, _vehicleBase.cachedTransform.right, frontPoint);
            rearPoint = MathUtility.ClosestPointOnPlane(_vehicleBase.cachedTransform.position, _vehicleBase.cachedTransform.right, rearPoint);
            
            // Subtracting the angle from vertical from 90 gives the elevation above horizontal: a
            // rear-to-front vector 10 degrees from up gives Slope 80, a level one gives 0, and a
            // lower front gives a negative value.
            Slope = 90f - Vector3.Angle(frontPoint - rearPoint, Vector3.up);
            // Grade is percent rise: Slope 5 gives tan times 100, about 8.7, while Slope 45 gives
            // 100 and is clamped to 60.
            Grade = Mathf.Clamp(Mathf.Tan(Slope * Mathf.Deg2Rad) * 100, -60f, 60f);
        }

        public float Rolling
        {
            get
            {
                // Maps the 0 to 360 Euler angle into -180 to 180, so 350 becomes -10, then returns
                // it sign-flipped, so that example reads 10. Each read also raises MaxRolling to
                // the absolute angle when larger.
                float value = _vehicleBase.transform.rotation.eulerAngles.z;
                if (value > 180) value -= 360;
                float absoluteAngle = value;
                if (absoluteAngle < 0)
                    absoluteAngle = absoluteAngle * (-1);
                if (absoluteAngle > MaxRolling)
                    MaxRolling = absoluteAngle;
                if (MaxRolling > 180)
                    MaxRolling = 180;
                return -1 * value;
            }
        }

        public float Pitching
        {
            get
            {
                // Same mapping as Rolling, on the x angle; each read may also raise MaxPitching.
                float value = _vehicleBase.transform.rotation.eulerAngles.x;
                if (value > 180) value -= 360;
                float absoluteAngle = value;
                if (absoluteAngle < 0) absoluteAngle = absoluteAngle * (-1);
                if (absoluteAngle > MaxPitching)
                    MaxPitching = absoluteAngle;
                if (MaxPitching > 180)
                    MaxPitching = 180;
                return -1 * value;
            }
        }
    }
}

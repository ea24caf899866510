/*
 * Measures the distance to obstacles behind a vehicle while the main vehicle is in reverse with
 * the engine running, splitting hits into left and right of the vehicle's centre. Init subscribes
 * to the vehicle-ready notification, which captures the main vehicle's gearbox and engine plus the
 * transform and size of the service's last vehicle to shape a box cast. Each Update sets
 * isActivated, casts only when active, and feeds the activation state to a FilteredSignalEdge
 * whose pulses raise onActivation.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    [System.Serializable]
    public class ParkingSensor : SensorBase
    {
        [Range(0.0f, 15.0f)]
        public float distance = 3.0f;
        [Range(0.0f, 1.0f)]
        public float leftRightDiffResolution;

        // Capacitación de marchas atrás
        public LayerMask layerMask = 0;
        public Vector3 offsetLocalBackPoint = Vector3.zero;

        /// <summary>
        /// Fixed buffer for BoxCastNonAlloc; hits beyond its five slots are not returned.
        /// </summary>
        private RaycastHit[] results = new RaycastHit[5];


        [HideInInspector] public int leftRightComparer;
        [HideInInspector] public bool isActivated;
        [HideInInspector] public float minDistanceLeft;
        [HideInInspector] public float minDistanceRight;
        [HideInInspector] public float minDistance;
        [HideInInspector] public bool isEntity;
        [HideInInspector] public float relativeDistance;

        private IVehicleService vehicleService;
        private IVehicle motorVehicle;
        private IGearbox gearbox;
        private IEngine engine;

        //Comprobación cuando el vehículo ha salido del parking
        [HideInInspector] public Transform lastVehicle;
        [HideInInspector] public Vector3 localBackPoint;
        [HideInInspector] public Vector3 boxcastSize;

        private Vector3 boxcastHalfExtends;
        private FilteredSignalEdge activationAnalysis;

        public event System.Action<bool> onActivation;

        public void Init(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            activationAnalysis = new FilteredSignalEdge(0.1f, 0.1f);
        }



        private void OnVehicleReady()
        {
            motorVehicle = vehicleService.MainVehicle.Dynamics;
            IUserVehicle lastVehicle = vehicleService.LastVehicle;
            gearbox = motorVehicle.GetInteriorComponent<IGearbox>();
            engine = motorVehicle.GetInteriorComponent<IEngine>();
            this.lastVehicle = lastVehicle.GetComponentInVehicle<VehiclePhysics.VehicleBase>().transform;

            CalculateLocalBackPointAndSize(lastVehicle.Dynamics.VehicleSizeQuery);
        }

        private void CalculateLocalBackPointAndSize(IVehicleSizeQuery vehicleSize)
        {
            localBackPoint = vehicleSize.LocalBackPosition;
            localBackPoint += offsetLocalBackPoint;          
            boxcastSize = vehicleSize.Size;
            boxcastSize.z = distance;
            // Example: a size of (2, 1.5, 4.5) with distance 3 gives boxcastSize (2, 1.5, 3) and
            // half extents (1, 0.75, 0.09), a thin slab as wide and tall as the vehicle swept
            // backwards.
            boxcastHalfExtends = boxcastSize / 2;
            boxcastHalfExtends.z = 0.09f;  // 0.09f Ya está calibrado, no se toca
        }

        public override void Update()
        {
            if (!enabled) return;

            isActivated = CalculateActivated();

            // Distance fields are refreshed only while activated; otherwise they keep the values
            // from the last cast.
            if (isActivated)
            {
                BoxCast();
                leftRightComparer = MathUtils.ComparerWithResolution(minDistanceLeft, minDistanceRight, leftRightDiffResolution);
            }

            // Runs every frame, active or not, so the edge filter also sees the drop back to
            // inactive.
            CalculateActivationAnalysis();
        }

        private void BoxCast()
        {
            Vector3 direction = -lastVehicle.forward;
            Vector3 center = lastVehicle.TransformPoint(localBackPoint);
            Quaternion rot = lastVehicle.rotation;

            int numFound = Physics.BoxCastNonAlloc(center, boxcastHalfExtends, direction, results, rot, distance, layerMask, QueryTriggerInteraction.Ignore);

            minDistanceLeft = Mathf.Infinity;
            minDistanceRight = Mathf.Infinity;
            for (int i = 0; i < numFound; i++)
            {
                RaycastHit hit = results[i];

                // The hit point is taken into the vehicle's local space; x at or above zero counts
                // as right, so a hit exactly on the centre line goes right.
                if(lastVehicle.InverseTransformPoint(hit.point).x >= 0.0f)
                {
                    if (hit.distance < minDistanceRight) minDistanceRight = hit.distance;
                }
                else
                {
                    if (hit.distance < minDistanceLeft) minDistanceLeft = hit.distance;
                }
            }

            minDistance = minDistanceLeft < minDistanceRight ? minDistanceLeft : minDistanceRight; 
            // With no hits both sides stay infinite, isEntity is false and relativeDistance is
            // infinite. Example: a nearest hit at 1.5 with distance 3 gives relativeDistance 0.5.
            isEntity = minDistance < Mathf.Infinity;
            relativeDistance = minDistance / distance;
        }


        private void CalculateActivationAnalysis()
        {
            activationAnalysis.Update(isActivated);

            if (activationAnalysis.HighPulse && onActivation != null)
            {
                onActivation(true);
            }
            else if (activationAnalysis.LowPulse && onActivation != null)
            {
                onActivation(false);
            }
        }

        private bool CalculateActivated()
        {
            // Reverse is detected as a negative gear number.
            return motorVehicle != null &&
            gearbox.Gear() < 0 &&
            engine.IsWorking();
        }

        public override void FinalizeInScene()
        {

        }
    }
}

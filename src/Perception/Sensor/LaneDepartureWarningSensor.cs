/*
 * Flags when the left or right wheel of the main vehicle's first axle is more than a fixed
 * half-width from a lane line and times how long each has been out. Init subscribes to the
 * vehicle-ready notification, which resolves the two wheel transforms; each Update clears the
 * outputs, stops until the controller exists and is initialized, then projects both wheels into a
 * lane frame.
 */
using Perception.Sensor;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    public class LaneDepartureWarningSensor : SensorBase
    {
        public bool isReliable;

        private bool isReady;
        public bool leftOut;
        public bool rightOut;
        public bool wheelOut;
        public float leftOutTime;
        public float rightOutTime;

        private IVehicleService vehicleService;

        private VehiclePhysics.VPVehicleController vehicleController;

        private Wheel leftWheel;
        private Wheel rightWheel;

        public void Init(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            vehicleController = vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.VPVehicleController>();
            // Axle 0 is used for both lookups: WheelPos.Default is taken as the left wheel and
            // WheelPos.Right as the right one.
            int leftWheelIndex = vehicleController.GetWheelIndex(0, VehiclePhysics.VehicleBase.WheelPos.Default);
            Transform leftWheelTrasform = vehicleController.wheelState[leftWheelIndex].wheelCol.transform;
            int rightWheelIndex = vehicleController.GetWheelIndex(0, VehiclePhysics.VehicleBase.WheelPos.Right);
            Transform rightWheelTransform = vehicleController.wheelState[rightWheelIndex].wheelCol.transform;
            leftWheel = new Wheel(leftWheelTrasform);
            rightWheel = new Wheel(rightWheelTransform);
        }

        public override void Update()
        {
            if (!enabled) return;

            // Outputs are cleared every frame so a frame that returns early reports no departure;
            // the Wheel objects keep their own timers.
            Reset();


            isReady = CalculateIsReady();
            if (!isReady) return;

            isReliable = CalculateIsReliable();
            if (!isReliable) return;

            // The lane is fixed: it runs along world +Z through (1, 1, 1), with the vehicle's up
            // as its up axis and a half-width of 2.
            float laneMaxDistance = 2.0f;
            Vector3 laneForward = Vector3.forward;
            Vector3 lanePosition = Vector3.one;
            Vector3 laneUp = vehicleController.transform.up;
            Matrix4x4 toLaneCoordinates = CalculateMatrixToMakePositionLocalToLane(laneForward, laneUp, lanePosition);

            leftWheel.Update(toLaneCoordinates, laneMaxDistance);
            rightWheel.Update(toLaneCoordinates, laneMaxDistance);

            leftOut = leftWheel.isWheelOut;
            rightOut = rightWheel.isWheelOut;
            wheelOut = leftOut || rightOut;

            leftOutTime = leftWheel.timeWheelOut;
            rightOutTime = rightWheel.timeWheelOut;
        }

        private Matrix4x4 CalculateMatrixToMakePositionLocalToLane(Vector3 laneForward, Vector3 laneUp, Vector3 lanePosition)
        {
            Quaternion rotation = Quaternion.LookRotation(laneForward, laneUp);
            // Inverting the lane's TRS matrix turns world positions into lane-local ones, whose x
            // is the lateral offset from the lane's centre line.
            return Matrix4x4.TRS(lanePosition, rotation, Vector3.one).inverse;
        }

        private bool CalculateIsReliable()
        {
            return true;
        }

        private bool CalculateIsReady()
        {
            return vehicleController != null && vehicleController.initialized;
        }

        private void Reset()
        {
            leftOut = false;
            rightOut = false;
            wheelOut = false;
            leftOutTime = 0.0f;
            rightOutTime = 0.0f;
        }
        public override void FinalizeInScene()
        {
        }

        private class Wheel
        {
            private readonly Transform wheel; 

            public bool isWheelOut = false;
            public float timeWheelOut;

            private Vector3 wheelPositionInLaneCoordinates;
            private float distance;

            public Wheel(Transform wheel)
            {
                this.wheel = wheel;
            }

            public void Update(Matrix4x4 toLaneCoordinates, float halfWidth)
            {
                wheelPositionInLaneCoordinates = toLaneCoordinates.MultiplyPoint3x4(wheel.position);
                // Example: with the lane through x = 1 and vehicle up equal to world up, a wheel
                // at world x = 3.5 has local x 2.5, which exceeds 2, so it is out.
                distance = Mathf.Abs(wheelPositionInLaneCoordinates.x);
                isWheelOut = distance > halfWidth;
                // Time out accumulates frame time while the wheel stays out and drops to zero as
                // soon as it is back in.
                timeWheelOut = isWheelOut ? timeWheelOut + Time.deltaTime : 0f;
            }
        }
    }
}

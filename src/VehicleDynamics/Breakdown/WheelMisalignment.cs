/*
 * Breakdown that moves and turns one wheel's collider. Setup records the wheel's local yaw and
 * height as the normal values. Break writes the broken yaw and raises the height by
 * brokenDeltaPosition, and Repair writes the recorded values back.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class WheelMisalignment : WheelBreakdown
    {
        /// <summary>
        /// Absolute local yaw in degrees applied on Break, not an offset from the normal yaw.
        /// </summary>
        [SerializeField] float brokenRotation = -20;
        [SerializeField] float brokenDeltaPosition = 0.1f;

        VPWheelCollider wheel;
        float normalRotation;
        float normalPosition;

        public override Id Id => Id.WheelMisalignment;
        public override string Locution => "Locution_0046";

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            wheel = GetWheel();
            GetNormalValues();
        }

        public override void Repair()
        {
            SetNormalValues();
            base.Repair();
        }

        public override void Break()
        {
            SetBrokenValues();
            base.Break();
        }

        void SetNormalValues()
        {
            SetValues(normalRotation, normalPosition);
        }

        void SetBrokenValues()
        {
            // The height is relative: with a normal local y of 0.35 and the default delta of 0.1,
            // the wheel goes to 0.45.
            SetValues(brokenRotation, brokenDeltaPosition + normalPosition);
        }

        private void SetValues(float rotation, float position)
        {
            // Only the y components change; the x and z parts of rotation and position keep their
            // current values.
            Vector3 localEulerAngles = wheel.transform.localEulerAngles;
            localEulerAngles.y = rotation;
            wheel.transform.localEulerAngles = localEulerAngles;

            Vector3 localPosition = wheel.transform.localPosition;
            localPosition.y = position;
            wheel.transform.localPosition = localPosition;
        }

        void GetNormalValues()
        {
            normalRotation = wheel.transform.localRotation.eulerAngles.y;
            normalPosition = wheel.transform.localPosition.y;
        }

    }

}

/*
 * Turns a wheel from an analog axis polled every frame; SubscribeToInput is emptied, so no input
 * events are used.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public class VehicleMovableWheelContinous : VehicleMovable
    {
        public float bottomAxisValue = -0.9f;
        public float topAxisValue = 0.9f;
        public float center = 180;
        public float side = 570;
        public Axis buttonAxis = Axis.Z;

        protected override void SubscribeToInput()
        {
        }

        void Update()
        {
            OnValueChanged(signal, inputService.GetAxis(signal), true);
        }

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, GetScaledValue(value));
        }

        private float GetScaledValue(float value)
        {
            // With the defaults the reading is clamped to -0.9..0.9, and the output ends are 750
            // for the bottom and -390 for the top, 570 on either side of the centre 180, so the
            // top input has the lower angle.
            return MathUtils.Scale(Mathf.Clamp(value, bottomAxisValue, topAxisValue), bottomAxisValue, topAxisValue,
                center + side, center - side);
        }
    }
}

/*
 * Slides a part along one local axis between two positions: pressing sets that component of
 * localPosition to pressedPosition, releasing sets it to initialPosition, and the other components
 * stay unchanged.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public class VehicleMovablePressButton : VehicleMovable
    {
        public Axis buttonAxis = Axis.Y;
        public float initialPosition;
        public float pressedPosition;
        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            if (pressedValue)
            {
                Apply(pressedPosition);
            }
            else
            {
                Apply(initialPosition);
            }
        }

        private void Apply(float value)
        {
            transformToMove.localPosition = ApplyValueOnAxis(buttonAxis, transformToMove.localPosition, value);
        }
    }
}

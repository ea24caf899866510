/*
 * Rotates a part between two angles on one axis: pressing sets the chosen Euler component to
 * pressedPosition, releasing sets it back to initialPosition, and the other two components keep
 * their values.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public class VehicleMovableAxisButton : VehicleMovable
    {
        public float initialPosition;
        public float pressedPosition;
        public Axis buttonAxis = Axis.Y;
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
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, value);
        }
    }
}

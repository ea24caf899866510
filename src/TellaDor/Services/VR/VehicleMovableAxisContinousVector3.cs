/*
 * Maps an axis reading onto a full Euler-angle vector between the bottom and top graphic values.
 * It has no Update, so it changes only on press and release events of signal.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public class VehicleMovableAxisContinousVector3 : VehicleMovable
    {
        [SerializeField] public FloatVector3Pair topValue = new FloatVector3Pair(0f, Vector3.zero);
        [SerializeField] public FloatVector3Pair bottomValue = new FloatVector3Pair(0f, Vector3.zero);

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            transformToMove.localEulerAngles = GetScaledValue(value);
        }

        private Vector3 GetScaledValue(float value)
        {
            var val = MathUtils.Scale(value, bottomValue.inputValue, topValue.inputValue, 0, 1);
            // Vector3.Lerp clamps its fraction to 0..1, so readings past either input end give
            // exactly that end's vector.
            return Vector3.Lerp(bottomValue.graphicValue, topValue.graphicValue, val);
        }
    }
}

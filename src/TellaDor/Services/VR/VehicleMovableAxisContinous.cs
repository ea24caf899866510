/*
 * Rotates a part in proportion to an analog axis, which Update polls every frame instead of
 * listening for input events, and tints a feedback renderer while the axis is above a small
 * threshold.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public class VehicleMovableAxisContinous : VehicleMovable
    {
        public Axis buttonAxis = Axis.Y;
        [SerializeField] public FloatPair topValue = new FloatPair(0f, 0f);
        [SerializeField] public FloatPair bottomValue = new FloatPair(0f, 0f);
        [SerializeField] public Renderer feedbackRenderer;
        [SerializeField] public Color feedbackColor;
        Color initialColor;
        protected override void SubscribeToInput()
        {
            if (feedbackRenderer == null)
            {
                return;
            }
            initialColor = feedbackRenderer.sharedMaterial.color;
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
            ApplyColor(value);
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, GetScaledValue(value));
        }

        private void ApplyColor(float value)
        {
            if (ObjectUtil.IsNull(feedbackRenderer))
            {
                return;
            }

            // Values up to 0.05 restore the starting color and higher values use feedbackColor;
            // the change goes to the shared material, so every renderer using it changes too.
            feedbackRenderer.sharedMaterial.color = value <= 0.05f ? initialColor : feedbackColor;
        }

        private float GetScaledValue(float value)
        {
            // The axis is first clamped to the bottom..top input range, so with inputs 0 and 1 a
            // reading of 1.4 is treated as 1 before it is mapped onto the graphic range.
            return MathUtils.Scale(Mathf.Clamp(value, bottomValue.inputValue, topValue.inputValue), bottomValue.inputValue, topValue.inputValue, bottomValue.graphicValue, topValue.graphicValue);
        }
    }
}

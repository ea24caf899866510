/*
 * Draws one input bar. It sets the fill from a 0–1 value and, while a target range is shown,
 * colours the fill by whether the value lies inside that range. SetObjetive places the target band
 * and stores the range that FillUpdate checks against.
 */
using static TellaDor.Services.DriverTargetService;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class PedalHandler
    {
        protected HDES_PedalDescriptor _pedalDescriptor;
        private float _height;
        private float _valueMaxNormalized;
        private float _valueMinNormalized;

        /// <summary>
        /// The parent's height is measured once, here, and only when the descriptor has a target;
        /// SetObjetive scales by it.
        /// </summary>
        public PedalHandler(HDES_PedalDescriptor pedalDescriptor)
        {
            _pedalDescriptor = pedalDescriptor;
            if (pedalDescriptor.HasTarget)
            {
                _height = _pedalDescriptor.TargetTransform.parent.GetComponent<RectTransform>().rect.height;
            }
        }

        /// <summary>
        /// min and max are fractions of that height. For example, height 200 with min 0.2 and max
        /// 0.6 gives a bottom offset of 40 and a top offset of -80, so the band covers 40–120. Then
        /// y = (200 - 40 - 80) / 2 = 40, half the band's height, and the up and down markers are
        /// placed there.
        /// </summary>
        public void SetObjetive(TargetKey targetRange, float minValue, float maxValue)
        {
            _pedalDescriptor.TargetTransform.gameObject.SetActive(true);

            _valueMinNormalized = minValue;
            _valueMaxNormalized = maxValue;

            RectTransform rect = _pedalDescriptor.TargetTransform.GetComponent<RectTransform>();

            var offsetLeft = _height * minValue;
            var offsetRight = -_height * (1.0f - maxValue);

            rect.offsetMin = new Vector2(rect.offsetMin.x, offsetLeft);
            rect.offsetMax = new Vector2(rect.offsetMax.x, offsetRight);

            var y = (_height - offsetLeft + offsetRight) / 2.0f;

            _pedalDescriptor.UpTargetTransform.localPosition = new Vector2(_pedalDescriptor.UpTargetTransform.localPosition.x, y);
            _pedalDescriptor.DownTargetTransform.localPosition = new Vector2(_pedalDescriptor.DownTargetTransform.localPosition.x, -y);

            _pedalDescriptor.TargetTransform.GetComponent<Image>().color = _pedalDescriptor.TargetColor;

        }

        internal virtual void FillUpdate(float value)
        {
            _pedalDescriptor.FillImage.fillAmount = value;
            if (_pedalDescriptor.HasTarget)
            {
                UpdateTarget(value);
            }
        }

        /// <summary>
        /// Bounds are strict: with min 0.2 and max 0.6, a value of 0.3 is right but 0.2 and 0.6 are
        /// wrong. Nothing changes while the target is hidden.
        /// </summary>
        protected void UpdateTarget(float value)
        {
            if (!_pedalDescriptor.TargetTransform.gameObject.activeSelf)
            {
                return;
            }
            if (value > _valueMinNormalized && value < _valueMaxNormalized)
            {
                _pedalDescriptor.FillImage.color = _pedalDescriptor.RightColor;
            }
            else
            {
                _pedalDescriptor.FillImage.color = _pedalDescriptor.WrongColor;
            }
        }
    }
}

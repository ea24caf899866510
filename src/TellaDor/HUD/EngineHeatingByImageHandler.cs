/*
 * Lights one image in a row of heat indicators white and turns the rest dark grey, choosing the
 * index by splitting a 0–150 temperature range into equal bands, one band per image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class EngineHeatingByImageHandler
    {
        private HDES_GP_EngineHeatingByImage _descriptor;
        private Image[] _images;
        private float maxEngineTempValue = 150f;
        private Color darkGrey = new Color(0.2f, 0.2f, 0.2f);

        public EngineHeatingByImageHandler(HDES_GP_EngineHeatingByImage descriptor, Image[] images)
        {
            _descriptor = descriptor;
            _images = images;
        }

        internal void SetInitialValues()
        {
            foreach (var image in _descriptor.engineHeatingImages.totalImages)
            {
                image.color = darkGrey;
            }
        }

        internal void SetSetEngineHeatingValue(float value)
        {
            foreach (var image in _descriptor.engineHeatingImages.totalImages)
            {
                image.color = darkGrey;
            }

            _descriptor.engineHeatingImages.totalImages[CalculatePercentage(value)].color = Color.white;
        }

        private int CalculatePercentage(float value)
        {
            float imageAmount = maxEngineTempValue / (_descriptor.engineHeatingImages.totalImages.Length);
            // Each image covers maxEngineTempValue divided by the image count; with 10 images a
            // band is 15, so 72 gives 4.8, rounds to 5, minus 1 is index 4, while 0 clamps to 0
            // and 200 clamps to 9. The callers shown check that the array is not empty first.
            return Mathf.Clamp(Mathf.RoundToInt(value / imageAmount) - 1, 0, (_descriptor.engineHeatingImages.totalImages.Length - 1));
        }
    }
}

/*
 * Shows frames per second in a UI Text, recomputed every 0.1 s of real time from a frame counter
 * and coloured by threshold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class FPSWindow : MonoBehaviour
    {
        /// <summary>
        /// Measurement window in real-time seconds.
        /// </summary>
        private const float fpsMeasurePeriod = 0.1f;
        private int fpsAccumulator = 0;
        private float fpsNextPeriod = 0;
        private int currentFps;

        public Text text;

        private void Start()
        {
            fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        }

        void Update()
        {
            fpsAccumulator++;

			if (Time.realtimeSinceStartup > fpsNextPeriod)
            {
                Calculate();
            }

            PrintWindow();
        }

        void Calculate()
        {
            // Frames in one window divided by its length: 9 frames give 9 / 0.1, about 90,
            // truncated to an int.
            currentFps = (int)(fpsAccumulator / fpsMeasurePeriod);
            fpsAccumulator = 0;
            // The deadline moves by a fixed step rather than from the current time, so after a
            // long stall Calculate runs on several consecutive frames until it catches up.
            fpsNextPeriod += fpsMeasurePeriod;
        }

        protected void PrintWindow()
        {
            string currentFpsStr = string.Format(" {0} FPS \n", currentFps);
            text.text = currentFpsStr;
            text.color = GetColor();
        }

        /// <summary>
        /// Below 60 is red, 60 to 74 is yellow, and 75 or more is green.
        /// </summary>
        Color GetColor()
        {
            if(currentFps < 60)
            {
                return Color.red;
            }

            if(currentFps < 75)
            {
                return Color.yellow;
            }

            return Color.green;
        }
    }

}

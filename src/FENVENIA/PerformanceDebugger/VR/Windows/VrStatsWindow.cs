/*
 * Each frame writes the XR GPU time of the last frame, the presented frame count and the dropped
 * frame count into a UI Text.
 */
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class VrStatsWindow : MonoBehaviour
    {
        public Text text;

        private void Update()
        {
            PrintWindow();
        }

        protected void PrintWindow()
        {
            int dropFrameCount;
            int presents;
            float gpuTime;

            // The TryGet results are not checked, so the text shows whatever each out value holds
            // even when a stat is unavailable.
            XRStats.TryGetDroppedFrameCount(out dropFrameCount);
            XRStats.TryGetFramePresentCount(out presents);
            XRStats.TryGetGPUTimeLastFrame(out gpuTime);

            string gpuTimeStr = string.Format(" {0} GPU Last Frame \n {1} Frame Count \n {2} Dropped Count \n", gpuTime, presents, dropFrameCount);
            text.text = gpuTimeStr;
        }
    }
}

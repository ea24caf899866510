/*
 * Debug window that edits an injected frame-rate service while it runs. Two buttons switch the
 * service's cameras on or off. Text rows show its refresh wait time and the high, mid-high,
 * mid-low and low frame rates and update intervals of its rate setting. Every draw pass passes
 * each row's text and current value to ParseOr and assigns the result back to the service, so
 * there is no separate apply step and no start-up work.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class FrameRateWindow : BaseWindow
    {
        /// <summary>
        /// Injected; PrintWindow handles the case where it was never filled.
        /// </summary>
        [Inject]
        private IFrameRateService frameRateService;
        private Vector2 size = new Vector2(400f, 700f);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        /// <summary>
        /// Nothing to prepare, since every value is read from the service on each draw.
        /// </summary>
        protected override void DoStart()
        {
        }


        protected override void PrintWindow()
        {
            // Returns before any layout group opens, so no Begin call is left without its End.
            if (frameRateService == null)
            {
                GUILayout.Label($"Services Not Found");
                return;
            }
            
            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Enable FrameRateService"))
            {
                // The two buttons differ only in the flag passed to EnableCameras.
                frameRateService.EnableCameras(true);
            }

            if (GUILayout.Button($"Disable FrameRateService"))
            {
                frameRateService.EnableCameras(false);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"WaitingTimeToRefresh");
            // The box is rebuilt from the stored value every pass, and the current value goes to
            // ParseOr as its second argument; the result is always written back, even when
            // unchanged.
            frameRateService.WaitingTimeToRefresh = ParseOr(GUILayout.TextField($"{frameRateService.WaitingTimeToRefresh}"), frameRateService.WaitingTimeToRefresh);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"HighFrameRate");
            // The eight rate-setting rows below repeat the same read, parse and write-back
            // pattern.
            frameRateService.RateSetting.HighFrameRate = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.HighFrameRate}"), frameRateService.RateSetting.HighFrameRate);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"MidHighFrameRate");
            frameRateService.RateSetting.MidHighFrameRate = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.MidHighFrameRate}"), frameRateService.RateSetting.MidHighFrameRate);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"MidLowFrameRate");
            frameRateService.RateSetting.MidLowFrameRate = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.MidLowFrameRate}"), frameRateService.RateSetting.MidLowFrameRate);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"LowFrameRate");
            frameRateService.RateSetting.LowFrameRate = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.LowFrameRate}"), frameRateService.RateSetting.LowFrameRate);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"HighUpdateInterval");
            frameRateService.RateSetting.HighUpdateInterval = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.HighUpdateInterval}"), frameRateService.RateSetting.HighUpdateInterval);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"MidHighUpdateInterval");
            frameRateService.RateSetting.MidHighUpdateInterval = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.MidHighUpdateInterval}"), frameRateService.RateSetting.MidHighUpdateInterval);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"MidLowUpdateInterval");
            frameRateService.RateSetting.MidLowUpdateInterval = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.MidLowUpdateInterval}"), frameRateService.RateSetting.MidLowUpdateInterval);
            GUILayout.EndHorizontal();
        
            GUILayout.BeginHorizontal();
            GUILayout.Label($"LowUpdateInterval");
            frameRateService.RateSetting.LowUpdateInterval = ParseOr(GUILayout.TextField($"{frameRateService.RateSetting.LowUpdateInterval}"), frameRateService.RateSetting.LowUpdateInterval);
            GUILayout.EndHorizontal();

            // Closes the vertical group opened after the null check.
            GUILayout.EndVertical();
            
        }
    }
}

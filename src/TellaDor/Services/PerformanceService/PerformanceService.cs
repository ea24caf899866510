/*
 * Sets the application frame rate from configuration: a lower rate in menus and a higher one
 * during a simulation. When tuning is enabled, it turns off vertical sync, listens for the
 * workflow's load and exit events and starts at the menu rate. Each later workflow change then
 * recomputes the rate. The service reports ready whether or not tuning is enabled.
 */
using TellaDor.Configuration;
using TellaDor.Services.WorkFlow;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.PerformanceService
{
    public class PerformanceService : IPerformanceService
    {
        #region ZENJECT

        [Inject] IConfiguration configuration;
        [Inject] IWorkflowService workFlow;

        #endregion

        #region VARIABLES
        private int menuRate;
        private int ingameRate;
        private string performanceEnabled;
        private const string LogTag = "PerformanceService";
        #endregion


        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        #region ENTRY POINT

        public void GlobalInitialization()
        {
            GetConfigVariables();

            // Performance tuning runs only when the value is exactly "1". A missing key leaves
            // performanceEnabled null, which counts as disabled.
            if ("1".Equals(performanceEnabled))
            {
                SetQualitySettings();
                SubscribeFlowEvents();
                SetFPSRate(false);
            }

            FinishInitialization();
        }

        private void FinishInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        #endregion

        #region MAIN METHODS
        void SubscribeFlowEvents()
        {
            workFlow.OnLoadSimulation += OnChangeFlowStatus;
            workFlow.OnExitSimulation += OnChangeFlowStatus;
        }

        /// <summary>
        /// Both subscribed events land here. The rate comes from the workflow's current status, not
        /// from which event fired: LoadSimulation picks ingameRate, and any other status picks
        /// menuRate.
        /// </summary>
        void OnChangeFlowStatus()
        {
            SetFPSRate(workFlow.CurrentFlowStatus.Equals(WorkflowStatus.LoadSimulation));
        }
        #endregion

        #region HELPERS

        void GetConfigVariables()
        {
            configuration.TryGetValue("Configuration_PerformanceEnabled", out performanceEnabled);

            // These defaults apply only when a key is missing: 30 frames per second in menus and
            // 60 in the simulation.
            if (!configuration.TryGetValue("Configuration_FPS_MenuRate", out menuRate)) { menuRate = 30; }

            if (!configuration.TryGetValue("Configuration_FPS_IngameRate", out ingameRate)) { ingameRate = 60; }
        }
        #endregion
        void SetQualitySettings()
        {
            // Unity ignores Application.targetFrameRate while vSyncCount is nonzero, so it must be
            // 0 for the configured rates to take effect.
            QualitySettings.vSyncCount = 0;
        }

        void SetFPSRate(bool simulation)
        {
            Application.targetFrameRate = simulation? ingameRate : menuRate;
        }
    }
}

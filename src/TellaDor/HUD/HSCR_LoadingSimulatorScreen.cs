/*
 * Loading screen that shows the name of each bundle being loaded. When shown with a
 * GlobalOrchestratorScreenData, it also shows the orchestrator's progress and message. OnDisable
 * removes the subscriptions made at injection and in ShowScreen. InterludeData is also declared
 * here as a PopUpData subtype with no members of its own.
 */
using UnityEngine;
using TellaDor.Services;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class InterludeData : PopUpData
    {
    }


	public class HSCR_LoadingSimulatorScreen : AbstractHScreen {
        
        public Scrollbar progressBar;
        public Text labelInformation;

        private GlobalOrchestratorFromList _orchestrator;
        private IBundleService _bundleService;

        public bool ShowMonitorBackground;

        /// <summary>
        /// Zenject calls this after field injection, so the bundle listener is active from
        /// creation.
        /// </summary>
        [Inject]
        void PostInject(ILocalizationService localization, IBundleService bundleService)
        {
            _bundleService = bundleService;
            _bundleService.OnLoadingBundle += _bundleService_OnLoadingBundle;
        }

        private void _bundleService_OnLoadingBundle(string bundleName)
        {
            labelInformation.text = "Bundle : " + bundleName; 
        }

        void HandleOnLoadProgress(string message, float progress)
        {
            if (progressBar.IsNotNull())
            {
                // size is the handle's fraction of the bar, e.g. a progress of 0.5 fills half.
                progressBar.size = progress;
                labelInformation.text = message;
            }
        }

        private void OnDisable()
        {
            if (_orchestrator.IsNotNull())
            {
                _orchestrator.OnLoadProgress -= HandleOnLoadProgress;
            }

            if (_bundleService.IsNotNull())
            {
                _bundleService.OnLoadingBundle -= _bundleService_OnLoadingBundle; 
            }

        }

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);

            // Other data types, or null, leave no orchestrator attached.
            var data = screenData as GlobalOrchestratorScreenData;

            if (data.IsNotNull())
            {
                _orchestrator = data.GlobalOrchestrator; 
                _orchestrator.OnLoadProgress += HandleOnLoadProgress;
            }
        }

        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }

}

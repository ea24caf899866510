/*
 * Writes the text for an update popup into an FSM object variable by comparing the bundle
 * service's latest version with the user environment variable latestVersion. The current version
 * is read at injection if the bundle service is ready; otherwise the first OnBundleVersionResult
 * callback fills it in and then unsubscribes. On entering, equal versions select the
 * contents-update title and message, and different versions select text that embeds both. The
 * result is stored in PopupDataContainer and the action finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.HUD;
using Zenject;
using UnityEngine;
using TellaDor.Services;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GUI)]
    [Tooltip("Send update information to a variable")]
    public class HUDUpdatePopupData : FsmStateAction
    {
        public FsmObject PopupDataContainer;
        [Inject] private ILocalizationService _localization;
		[Inject] private IBundleService bundleservice;
        /// <summary>
        /// Stays empty until a version is read, so before then it matches only an empty env.
        /// </summary>
        private string currentVersion = string.Empty;

        [Inject]
        protected void Initialize()
		{
			if(bundleservice.IsServiceReady)
			{
                currentVersion = bundleservice.ReadLatestVersion();
			}
			else
			{
				bundleservice.OnBundleVersionResult += HandleLabelversion;
			}

        }

        public override void OnEnter()
        {
			string env = string.Empty;
			try
			{
				// A missing variable returns null, which never equals currentVersion, so the
				// version-update text is chosen. A thrown exception is logged, and env stays
				// empty.
				env = System.Environment.GetEnvironmentVariable("latestVersion", System.EnvironmentVariableTarget.User);
			}
			catch
			{
				Debug.Log("Error: Environment.GetEnvironmentVariable(latestVersion, EnvironmentVariableTarget.User);");
			}

            PopUpData updatePopupData = ScriptableObject.CreateInstance<PopUpData>();

            if (currentVersion.Equals(env))
            {
                updatePopupData.title = _localization.Get("update_contents_popup_title");
                updatePopupData.message = _localization.Get("update_contents_popup_description");
            }
            else
            {
                updatePopupData.title = _localization.Get("update_popup_title");
                // With current version A and env B, the message reads description_1, " A ",
                // description_2, " B", then description_3, with no space before the last part.
                updatePopupData.message = _localization.Get("update_popup_description_1") + " " + currentVersion + " " + _localization.Get("update_popup_description_2") + " " + env + _localization.Get("update_popup_description_3");
            }
			
			PopupDataContainer.Value = updatePopupData;

            Finish();
        }
		
		private void HandleLabelversion(string result)
		{
			currentVersion = result;
			bundleservice.OnBundleVersionResult -= HandleLabelversion;
		}
    }
}

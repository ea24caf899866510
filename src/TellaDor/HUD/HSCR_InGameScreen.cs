/*
 * In-game HUD screen that, after the base build, adds the vehicle's extra panel and each vehicle
 * panel flagged for this screen, and builds the components inside each one. It also routes HUD
 * messages by their type to the indication or pedal panel found under it. The serialized _VRScreen
 * flag feeds IsVRScreen, which the base InitializeScreen uses to attach the canvas to the VR HUD
 * camera.
 */
using VehicleDynamics;
using VehicleDynamics.Components;
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services.VR;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_InGameScreen : AbstractHScreen, ICanShowMessages
    {
        /// <summary>
        /// Bit flags, 1 for 2D and 2 for VR, combined with | and tested with &amp;.
        /// </summary>
        private const int ONLY_2D = 1;
        private const int ONLY_VR = 2;

        [SerializeField] private bool _VRScreen;

        [Inject] private IVehicleService vehicleService;
        [Inject] private IGlobalVRService _globalVrService;

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }

        public override bool IsVRScreen { get { return _VRScreen; } }

        public override void InitializeScreen()
        {
            base.InitializeScreen();
        }

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);

            var additionalIGPanelObject = vehicleService.StaticInfo.HudData.AdditionalIGPanel;

            if (additionalIGPanelObject != null)
            {
                // InstantiatePrefabResource loads by the prefab's name from Resources, so the
                // asset must be reachable there under that name; SetParent with false keeps the
                // prefab's local position, rotation and scale.
                var instance = container.InstantiatePrefabResource(additionalIGPanelObject.name); 
                instance.transform.SetParent(transform, false);
                ShowScreenChildInstance(instance); 
            }


            foreach (KeyValuePair<HUDVehicleData.PanelType, HUDVehicleData.PanelClass> panelKvp in vehicleService.StaticInfo.HudData.Panels)
            {	
				// Panels marked OverrideAutomaticSystem are skipped even when ShowInGameScreen is
				// set.
				if(panelKvp.Value.ShowInGameScreen && !panelKvp.Value.OverrideAutomaticSystem) {

					GameObject instance = container.InstantiatePrefabResource(panelKvp.Value.Panel.name);			
                    // Setting parent keeps world values, so local position and scale are then set
                    // from the panel data.
                    instance.transform.parent = this.transform;

                    instance.transform.localPosition = panelKvp.Value.LocalPosition;
                    instance.transform.localScale = panelKvp.Value.LocalScale;
					
					ShowScreenChildInstance (instance);
				}
            }
        }

        private void SpawnInGameScreens(out GameObject inGameScreen, out GameObject inGameScreenVR)
        {
            inGameScreen = null;
            inGameScreenVR = null;

            var inGameScreenMode = SelectInGameScreensToInstantiate();

            // With mode 3 from SelectInGameScreensToInstantiate, 3 & 1 is 1, so the "InGameScreen"
            // resource is created; inGameScreenVR stays null.
            if ((inGameScreenMode & ONLY_2D) == ONLY_2D)
            {
                inGameScreen = container.InstantiatePrefabResource("InGameScreen");
            }
        }

        private int SelectInGameScreensToInstantiate()
        {
            return ONLY_VR | ONLY_2D;
        }

        public void ShowMessage()
        {
            ShowMessage(string.Empty);
        }

        public void ShowMessage(string message)
        {
            ShowMessage(new IndicationMessageData(message, string.Empty));
        }

        public void ShowMessage(IHUDMessage message)
        {
            // Indication messages go to the first active indications panel; message types other
            // than the two checked are ignored.
            if (message is IndicationMessageData)
            {
                GetComponentInChildren<HCOM_IG_IndicationsPanel>().ShowMessage(message);
            }
            else if (message is PedalIndicationMessageData)
            {
                // Passing true also finds the pedal panel while it is inactive.
                GetComponentInChildren<HCOM_PedalIndicationPanel>(true).ShowMessage(message);
            }
        }

        public void HideMessage()
        {
            // Expects an active HCOM_IG_IndicationsPanel under the screen.
            GetComponentInChildren<HCOM_IG_IndicationsPanel>().HideMessage();
        }

        public void HideMessage(IHUDMessage message)
        {
            if (message is IndicationMessageData)
            {
                GetComponentInChildren<HCOM_IG_IndicationsPanel>().HideMessage(message);
            }
            else if (message is PedalIndicationMessageData)
            {
                GetComponentInChildren<HCOM_PedalIndicationPanel>(true).HideMessage(message);
            }
        }
    }
}

/*
 * Screen on monitor 2 that spawns the remote vehicle's instructor events panel once a remote
 * vehicle exists, either at once in InitializeScreen or later when OnRemoteVehicle fires.
 * ShowScreen only stores the data, so nothing is built from the screen's own descriptors.
 */
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_InstructorScreen : AbstractHScreen
    {
        [Inject] protected IVehicleService vehicleService;

        /// <summary>
        /// Set after the panel spawns, so ShowPanel builds it at most once.
        /// </summary>
        private bool enabledPanel;

        public override int GetMonitorIndexForThisScreen()
        {
            return 2;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }

        public override void InitializeScreen()
        {
            base.InitializeScreen();

            if (vehicleService.RemoteMotorVehicle == null)
            {
                vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            }
            else
            {
                ShowPanel();
            }
        }

        private void OnRemoteVehicle()
        {
            // Unsubscribes first so the handler runs once; Unity's == reports a destroyed screen
            // as null, and then nothing spawns.
            vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            if (this == null)
            {
                return;
            }
            ShowPanel();
        }

        public override void ShowScreen(object screenData)
        {
            this.screenData = screenData;
        }

        private void ShowPanel()
        {
            if (!enabledPanel && ObjectUtil.IsNotNull(vehicleService) && ObjectUtil.IsNotNull(vehicleService.RemoteMotorVehicle))
            {
                var instructorPanel = vehicleService.RemoteStaticInfo.HudData.instructorEventsPanel;

                var instance = container.InstantiatePrefabResource(instructorPanel.name); 

                instance.transform.parent = transform;

                RectTransform rectTransform = instance.GetComponent<RectTransform>();

                // Anchors from 0 to 1 with a zero size delta stretch the panel over its parent's
                // full rect.
                rectTransform.anchorMax = Vector2.one;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.sizeDelta = Vector2.zero;
                rectTransform.localPosition = Vector3.zero;
                rectTransform.localScale = Vector3.one;
                rectTransform.anchoredPosition = Vector2.zero;

                // The panel's components receive the stored screenData, so a panel spawned during
                // InitializeScreen, before any ShowScreen, gets null.
                ShowScreenChildInstance(instance); 

                enabledPanel = true;
            }
        }
    }
}

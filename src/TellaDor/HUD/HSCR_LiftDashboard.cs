/*
 * Dashboard screen on monitor 0 that spawns the vehicle's dashboard panel and builds the panel's
 * components. The VR service decides whether the VR or the non-VR entry is used. In VR the panel
 * goes under a pivot prefab attached to the main vehicle; otherwise it goes under this screen.
 */
using VehicleDynamics;
using UnityEngine;
using TellaDor.Services.VR;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_LiftDashboard : AbstractHScreen
    {
        [Inject] protected IVehicleService vehicleService;
        [Inject] protected IGlobalVRService globalVrService;

        public override int GetMonitorIndexForThisScreen()
        {
            return 0;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        public override void InitializeScreen()
        {
            base.InitializeScreen();
        }

        public override void ShowScreen(object screenData)
        {
            // The dashboard entry matching the current VR mode is checked. Descriptors are not
            // built by the base here.
            HUDVehicleData.PanelType panelType = globalVrService.IsVR() ? HUDVehicleData.PanelType.DASHBOARD_VR : HUDVehicleData.PanelType.DASHBOARD;
            // A missing panel for the current mode ends the call with nothing spawned.
            if (vehicleService.StaticInfo.HudData.Panels[panelType].Panel == null)
            {
                return; 
            }

            GameObject hudPanel = SpawnDashboard();

            ShowScreenChildInstance(hudPanel);
        }

        private GameObject SpawnDashboard()
        {
            // The pivot is spawned and attached to the main vehicle in both modes, but only in VR
            // is the panel parented to it.
            GameObject pivot = SpawnPivot();

            GameObject panelSource = globalVrService.IsVR() ? vehicleService.StaticInfo.HudData.Panels[HUDVehicleData.PanelType.DASHBOARD_VR].Panel : vehicleService.StaticInfo.HudData.Panels[HUDVehicleData.PanelType.DASHBOARD].Panel; 

            GameObject instance = container.InstantiatePrefab(panelSource);

            if (!globalVrService.IsVR())
            {
                instance.transform.parent = this.transform;
            }
            else
            {
                SetVRPivot(pivot, instance);
            }

            return instance;
        }

        private GameObject SpawnPivot()
        {
            GameObject pivotPrefab = vehicleService.StaticInfo.HudData.pivotDashboardVR;

            GameObject instance = container.InstantiatePrefab(pivotPrefab); 

            vehicleService.MainVehicle.AddChild(instance.transform);

            return instance;
        }

        private void SetVRPivot(GameObject vrPivot, GameObject instance)
        {


            // Setting parent keeps the world pose, so the prefab's local values are saved and put
            // back to place the panel relative to the pivot instead.
            Vector3 localPosition = instance.transform.localPosition;
            Quaternion localRotation = instance.transform.localRotation;
            Vector3 localScale = instance.transform.localScale;

            instance.transform.parent = vrPivot.transform;

            instance.transform.localPosition = localPosition;
            instance.transform.localRotation = localRotation;
            instance.transform.localScale = localScale;

        }

        public override void HideScreen()
        {
            base.HideScreen();
        }
    }
}

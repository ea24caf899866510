/*
 * Screen that, outside VR, spawns a panel prefab under itself and builds that panel's components;
 * its monitor index comes from the vehicle's HUD data.
 */
using TellaDor.Services;
using UnityEngine; 
using Zenject;
using VehicleDynamics;
namespace TellaDor.HUD
{
    public class HSCR_ForkMiniCameraDashboard : AbstractHScreen
    {
        [Inject] private IVehicleService _vehicleService; 

        [SerializeField] private bool _isVrScreen;
        [SerializeField] private GameObject _forkPanelPrefab; 

        public override bool IsVRScreen
        {
            get { return _isVrScreen; }
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        public override int GetMonitorIndexForThisScreen()
        {
            return _vehicleService.StaticInfo.HudData.ForkMiniCameraMonitorIndex;
        }

        public override void ShowScreen(object screenData)
        {
            if (_GUIService.IsVRActive)
            {
                // Destroy on this removes only this component, at the end of the frame; the early
                // return means nothing is spawned.
                Destroy(this);
                return;
            }

            // The base ShowScreen is not called, so only descriptors inside the spawned prefab are
            // built; setting parent keeps the instance's world pose.
            var instance = container.InstantiatePrefab(_forkPanelPrefab); 
            instance.transform.parent = this.transform; 
            ShowScreenChildInstance(instance); 
        }
    }
}

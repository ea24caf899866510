/*
 * Builds the panel title from two looked-up names: the remote vehicle's type and the exercise
 * scenario. Each is found in the parameter database by matching a stored value and localized
 * before display. Initialize runs through injection and either resolves the vehicle name at once
 * or waits for the remote vehicle event. InitializeComponent resolves the scenario name.
 * ShowComponent writes the title only once a remote vehicle exists, so OnRemoteVehicle calls it
 * again when the vehicle arrives late.
 */
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_GeneralPanel : AbstractHComponent
    {
        private HDES_PI_GeneralPanel generalPanelDescriptor;
        IContextService _contextService;
        IConfiguration _configuration =null;
        VehicleDynamics.IVehicleService _vehicleService;

        ParamDB _paramDB;

        string scene;
        string vehicle;

        [Inject]
        private void Initialize(IContextService contextService, IConfiguration configuration, VehicleDynamics.IVehicleService vehicleService)
        {  
            _contextService = contextService;
            _configuration = configuration;
            _vehicleService = vehicleService;

            // The parameter database is read once here and serves both the vehicle-type and the
            // scenario lookups.
            _paramDB = _configuration.OriginalSimParametersDB;

            

            // With no remote vehicle yet, the title is resolved later by OnRemoteVehicle, which
            // also redraws the panel.
            if (_vehicleService.RemoteMotorVehicle == null)
                _vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            else
                GetVehicleTitle();
        }

        private void GetVehicleTitle()
        {
            vehicle = string.Empty;
            if (!ObjectUtil.IsNull(_vehicleService.RemoteStaticInfo.MenuKey) && !_vehicleService.RemoteStaticInfo.MenuKey.Equals(string.Empty))
            {
                // Expects a VEHICLE_TYPE value equal to the menu key, because First throws when no
                // entry matches.
                vehicle = _paramDB.GetParamByID("VEHICLE_TYPE").Values.First(x => x.Value.Equals(_vehicleService.RemoteStaticInfo.MenuKey)).Title;

            }
        }


        public override void ShowComponent(object screenData)
        {
            _screenData = screenData;

            if (!ObjectUtil.IsNull(_vehicleService) && !ObjectUtil.IsNull(_vehicleService.RemoteMotorVehicle))
            {
                
                // Example: vehicle title "Truck" and scene "City" give "TRUCK - CITY" after
                // localization and upper-casing; with either one empty, the separator is dropped
                // and only the other appears.
                generalPanelDescriptor.Title.text = (!ObjectUtil.IsNull(vehicle) && !vehicle.Equals(string.Empty) ? Localization.Get(vehicle).ToUpper() : string.Empty)
                    + (ObjectUtil.IsNull(vehicle) || vehicle.Equals(string.Empty) || ObjectUtil.IsNull(scene) || scene.Equals(string.Empty) ? string.Empty : " - ")
                    + (!ObjectUtil.IsNull(scene) && !scene.Equals(string.Empty) ?  Localization.Get(scene).ToUpper() : string.Empty);
            }

        }

        /// <summary>
        /// Besides casting the descriptor, this resolves the scenario title from the SCENARIO
        /// exercise parameter, using the same First-match rule as the vehicle lookup; the scene
        /// stays empty when the parameter is absent.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);


            this.generalPanelDescriptor = (HDES_PI_GeneralPanel)descriptor;

            scene = string.Empty;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
            {
                scene = _paramDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scene)).Title;

            }
        }

        private void OnRemoteVehicle()
        {
            // Unsubscribing first makes the handler run once, even if the event fires again.
            _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            GetVehicleTitle();
            ShowComponent(_screenData);
        }

    }
}

/*
 * Drives a ControlPanel from the local vehicle service, the data bus and configuration. The
 * central panel is chosen at once when the vehicle service is ready, or later by an OnServiceReady
 * handler that removes itself after one call; changes on the three light keys refresh the
 * day/night background.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_ControlPanel : GenericPanelHandler
    {
        [Inject]
        private IConfiguration _configuration;

        private HDES_ControlPanel _descriptor;
        private ControlPanel _controlPanel;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_ControlPanel)descriptor;
            _controlPanel = new ControlPanel(_descriptor);

            base.InitializeComponent(screen, descriptor);

            if (vehicleService.IsServiceReady)
            {
                _controlPanel.ChooseCentralPanel(vehicleService.StaticInfo);
            }
            else
            {
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }
            ChooseBackgroundPanel();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // All three keys share one handler that ignores the payload and re-reads IsAnyLightOn,
            // so every light change gives the same refresh.
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, SetBackground);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, SetBackground);
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, SetBackground);
        }

        void VehicleServiceOnServiceReady(IService service)
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _controlPanel.ChooseCentralPanel(vehicleService.StaticInfo);
        }

        public override void ShowComponent(object screenData)
        {
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, SetBackground);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, SetBackground);
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, SetBackground);
        }

        private void SetBackground(DataBusObject obj)
        {
            _controlPanel.SetBackground(IsAnyLightOn());
        }

        private void ChooseBackgroundPanel()
        {
            float isDashboardScreen;
            // Only a value of exactly 1 turns the full background on; when the key is missing
            // nothing is set, not even the day/night pair.
            if (_configuration.TryGetValue("Configuration_HasDashboardScreen", out isDashboardScreen))
            {
                _controlPanel.ChooseBackgroundPanel(IsAnyLightOn(), isDashboardScreen == 1);
            }
        }
    }
}

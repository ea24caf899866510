/*
 * Shows engine water temperature and fuel level as HUD fill bars with warning-coloured icons,
 * active only while the ignition key is not Off. HandleIgnition toggles the icons and labels. When
 * the key leaves Off, it reads the current values from the bus so the bars catch up on changes
 * ignored while Off. The two bar callbacks keep no state of their own and return early while Off.
 */
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_LSP_WaterHeatAndFuel : GenericPanelHandler
    {
        private HDES_LSP_WaterHeatAndFuel _descriptor;
        private static readonly Color WarningColor = Color.HSVToRGB(0, 76f, 100);

        private IgnitionState _keyState;
        
        #region ICOMService_Methods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_LSP_WaterHeatAndFuel)ComponentDescriptor;
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnChangeValue(DataBusKey.MotorWTem, ChangeTemperatureBar);
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, ChangeFuelBar);
        }


        private void HandleIgnition(DataBusObject obj)
        { 
            var idKeyState = (int)obj.Value;
            _keyState = (IgnitionState)idKeyState;
            var isActiveOnIgnited = _keyState != IgnitionState.Off;

            SetActive(_descriptor.FuelIcon, isActiveOnIgnited);
            SetActive(_descriptor.WaterIcon, isActiveOnIgnited);
            
            SetImagesActive(_descriptor.LabelImages, isActiveOnIgnited);
            
            // With the key Off both bars are set to fillAmount 1, the same value a zero
            // temperature or a zero fuel level produces below, because the bars are drawn
            // inverted.
            if (_keyState == IgnitionState.Off)
            {
                _descriptor.WaterTemperatureBar.fillAmount = 1;
                _descriptor.FuelBar.fillAmount = 1;
            }
            else
            {
                ChangeFuelBar(databus.Read(DataBusKey.FillRate));
                ChangeTemperatureBar(databus.Read(DataBusKey.MotorWTem));
            }
        }

        protected override void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorWTem, ChangeTemperatureBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, ChangeFuelBar);
        }

        #endregion

        #region Private_Methods

        private void ChangeTemperatureBar(DataBusObject obj)
        {
            // Values arriving while Off are dropped; HandleIgnition reads them again when the key
            // turns on.
            if (_keyState == IgnitionState.Off)
                return;

            if (obj.Value != null)
            {
                var temperature = (float) obj.Value;
                // The fraction is inverted before use: with MaxWaterTemperature 120 and a
                // temperature of 90, bar is 0.75 and fillAmount 0.25. Above the maximum, 1 - bar
                // goes below 0, which Image.fillAmount clamps to 0.
                var bar = temperature / _descriptor.MaxWaterTemperature;

                _descriptor.WaterTemperatureBar.fillAmount = 1 - bar;
                var color = temperature > _descriptor.WaterWarningTemperature ? WarningColor : Color.white;

                _descriptor.WaterIcon.color = color;
            }
        }

        private void ChangeFuelBar(DataBusObject obj)
        {
            if (_keyState == IgnitionState.Off)
                return;

            if (obj.Value != null)
            {
                var fuelLevel = (float) obj.Value;
                // Fuel level is treated as a 0..1 fraction, so 0.3 gives fillAmount 0.7. The icon
                // takes the warning colour only when the level is strictly below FuelWarningLevel.
                _descriptor.FuelBar.fillAmount = 1 - fuelLevel;

                var color = fuelLevel < _descriptor.FuelWarningLevel ? WarningColor : Color.white;
                _descriptor.FuelIcon.color = color;
            }
        }

        #endregion
    }
}

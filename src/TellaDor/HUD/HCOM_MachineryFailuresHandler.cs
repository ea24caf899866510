/*
 * Shows machinery failure warning images on a HUD panel from data bus values. InitDict pairs each
 * image the descriptor sets with its bus key, and SubscribeToBus routes each of those keys to the
 * base ApplyOnPanel, so no per-key logic lives here. A null image is neither registered nor
 * subscribed, so a panel can carry any subset of the warnings. UnsubscribeToBus repeats the same
 * checks to remove those handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_MachineryFailuresHandler : GenericPanelHandler
    {
        /// <summary>
        /// The overridden InitDict and subscription methods read this, so it is set before the base
        /// initialization runs.
        /// </summary>
        private HDES_MachineryFailures _descriptor;

        /// <summary>
        /// The descriptor is cast and stored before the base call so that overridden members
        /// reached from that call can read it. A descriptor of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_MachineryFailures)descriptor;
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        /// <summary>
        /// Descriptor field names and bus keys differ in several pairs, for example FuelLevel shows
        /// on NoFuel and Warning on EngineFailure. This mapping is the place to check which signal
        /// drives which image.
        /// </summary>
        protected override void InitDict()
        {
            if(_descriptor.CoolingLiquidOverheating != null)
                AddSprite(DataBusKey.HighCoolingLiquidTemperature,_descriptor.CoolingLiquidOverheating);
            
            if(_descriptor.TransmissionOilTemperature != null)
                AddSprite(DataBusKey.LowTransmissionOilTemperature,_descriptor.TransmissionOilTemperature);
            
            if(_descriptor.EngineOilPressure != null)
                AddSprite(DataBusKey.LowMotorOilPressure,_descriptor.EngineOilPressure);
            
            if(_descriptor.EngineOilTemperature != null)
                AddSprite(DataBusKey.HighMotorOilTemperature,_descriptor.EngineOilTemperature);
            
            if(_descriptor.FuelLevel != null)
                AddSprite(DataBusKey.NoFuel,_descriptor.FuelLevel);
            
            if(_descriptor.EngineOverHeating != null)
                AddSprite(DataBusKey.Overheating,_descriptor.EngineOverHeating);
            
            if(_descriptor.HydraulicOilTemp != null)
                AddSprite(DataBusKey.HighHydraulicOilTemperature,_descriptor.HydraulicOilTemp);
            
            if(_descriptor.Battery != null)
                AddSprite(DataBusKey.BatteryFailure,_descriptor.Battery);
            
            if(_descriptor.TransmissionFailure != null)
                AddSprite(DataBusKey.TransmissionBroken,_descriptor.TransmissionFailure);
           
            if(_descriptor.Warning != null)
                AddSprite(DataBusKey.EngineFailure,_descriptor.Warning);
        }

        /// <summary>
        /// Each key must match the one its image was registered under in InitDict. The order of the
        /// checks differs from InitDict and does not matter.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            
            if(_descriptor.CoolingLiquidOverheating != null)
                databus.SubscribeOnChangeValue(DataBusKey.HighCoolingLiquidTemperature, ApplyOnPanel);

            if(_descriptor.TransmissionOilTemperature != null)
                databus.SubscribeOnChangeValue(DataBusKey.LowTransmissionOilTemperature, ApplyOnPanel);

            if(_descriptor.EngineOilPressure != null)
                databus.SubscribeOnChangeValue(DataBusKey.LowMotorOilPressure, ApplyOnPanel);
            
            if(_descriptor.EngineOilTemperature != null)
                databus.SubscribeOnChangeValue(DataBusKey.HighMotorOilTemperature, ApplyOnPanel);

            if(_descriptor.FuelLevel != null)
                databus.SubscribeOnChangeValue(DataBusKey.NoFuel, ApplyOnPanel);

            if(_descriptor.HydraulicOilTemp != null)
                databus.SubscribeOnChangeValue(DataBusKey.HighHydraulicOilTemperature, ApplyOnPanel);

            if(_descriptor.Battery != null)
                databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);

            if(_descriptor.TransmissionFailure != null)
                databus.SubscribeOnChangeValue(DataBusKey.TransmissionBroken, ApplyOnPanel);

            if(_descriptor.EngineOverHeating != null)
                databus.SubscribeOnChangeValue(DataBusKey.Overheating, ApplyOnPanel);

            if(_descriptor.Warning != null)
                databus.SubscribeOnChangeValue(DataBusKey.EngineFailure, ApplyOnPanel);

        }

        /// <summary>
        /// Must mirror SubscribeToBus key by key; a key left out here keeps the handler this panel
        /// attached to it.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            
            if(_descriptor.CoolingLiquidOverheating != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.HighCoolingLiquidTemperature, ApplyOnPanel);

            if(_descriptor.TransmissionOilTemperature != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.LowTransmissionOilTemperature, ApplyOnPanel);

            if(_descriptor.EngineOilPressure != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.LowMotorOilPressure, ApplyOnPanel);
            
            if(_descriptor.EngineOilTemperature != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.HighMotorOilTemperature, ApplyOnPanel);

            if(_descriptor.FuelLevel != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.NoFuel, ApplyOnPanel);

            if(_descriptor.HydraulicOilTemp != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.HighHydraulicOilTemperature, ApplyOnPanel);

            if(_descriptor.Battery != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);

            if(_descriptor.TransmissionFailure != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.TransmissionBroken, ApplyOnPanel);

            if(_descriptor.EngineOverHeating != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.Overheating, ApplyOnPanel);

            if(_descriptor.Warning != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineFailure, ApplyOnPanel);
        }
    }
}

/*
 * Drives the single hand accelerator LED image of a HUD panel from the HandAcceleratorLED bus key.
 * The image is registered and subscribed only when the descriptor sets it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_MachineryHandAcceleratorHandler : GenericPanelHandler
    {
        private HDES_MachineryHandAccelerator _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_MachineryHandAccelerator)descriptor;
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void InitDict()
        {
            if(_descriptor.HandAccelerator != null)
                AddSprite(DataBusKey.HandAcceleratorLED,_descriptor.HandAccelerator);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            
            if(_descriptor.HandAccelerator != null)
                databus.SubscribeOnChangeValue(DataBusKey.HandAcceleratorLED, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            
            if(_descriptor.HandAccelerator != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.HandAcceleratorLED, ApplyOnPanel);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // After the base setup the LED is forced hidden, whatever the bus holds, until a later
            // display or bus update.
            ForceDisplayIndicators(false);
        }

        protected override void DisplayIndicators(bool state)
        {
            // Replaces the base behaviour: the LED follows the bus value, and state is passed to
            // GetValue as its second argument.
            SetActive(_descriptor.HandAccelerator,this.GetValue<bool>(DataBusKey.HandAcceleratorLED , state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // Bypasses the bus and shows or hides the LED directly.
            SetActive(_descriptor.HandAccelerator,state);
        }
    }
}

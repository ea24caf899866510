/*
 * Drives a heating slider on a generic panel from the engine temperature on the data bus.
 * Subscribing, setting the initial value and unsubscribing each act only when the descriptor holds
 * a slider. Temperature changes reach the slider only while the engine runs and the ignition key
 * state is zero or above. A key state of -1 resets the slider to 0, and starting the engine
 * replays the current ignition key value so the slider catches up at once.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public class HCOM_GP_HeatingSlider : GenericPanelHandler
	{
		private HDES_GP_HeatingSlider _descriptor;

		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			// A direct cast, so a descriptor of another type throws InvalidCastException here
			// instead of leaving the field null.
			_descriptor = (HDES_GP_HeatingSlider)descriptor;
			base.InitializeComponent (screen, descriptor);


			Initialized = true;
		}

		protected override void SubscribeToBus ()
		{

			base.SubscribeToBus ();
			if (_descriptor.heatingSlider != null) {
				databus.SubscribeOnChangeValue (DataBusKey.EngineTemperature, OnEngineTemperature);
			}
		}

		protected override void SetInitialValues ()
		{
			base.SetInitialValues ();
			if (_descriptor.heatingSlider != null) {
				_descriptor.heatingSlider.value = 0;
			}
		}

		protected override void UnsubscribeToBus ()
		{

			base.UnsubscribeToBus ();
			if (_descriptor.heatingSlider != null) {
				databus.UnsubscribeOnChangeValue (DataBusKey.EngineTemperature, OnEngineTemperature);
			}
		}

		private void OnEngineTemperature (DataBusObject obj)
		{
			if (_descriptor.heatingSlider == null)
				return;

			// Both conditions must hold, so a temperature change while the engine is stopped or
			// the key is negative leaves the slider where it is.
			if (IsEngineRunning && KeyState >= 0) {
				SetEngineHeatingValue (databus.Read<float> (DataBusKey.EngineTemperature));
			}
		}

		private void SetEngineHeatingValue (float value)
		{
			_descriptor.heatingSlider.value = value;
		}

		protected override void OnIgnitionKey (DataBusObject dataBusObject)
		{


			// Key states of 0 or above show the current temperature at once, -1 resets the slider
			// to 0, and any other negative value changes nothing.
			KeyState = (int)dataBusObject.Value;
			if (KeyState >= 0) {
				if (_descriptor.heatingSlider != null) {
					SetEngineHeatingValue (databus.Read<float> (DataBusKey.EngineTemperature));
				}
			} else if (KeyState == -1) {
				SetInitialValues ();
			}
		}

		protected override void OnEngineRunning (DataBusObject dataBusObject)
		{
			
			IsEngineRunning = (bool)dataBusObject.Value;
			if (IsEngineRunning) {
				// Builds an ignition key event from the last value on the bus, defaulting to 0, so
				// the temperature shows as soon as the engine starts instead of waiting for the
				// next temperature change.
				OnIgnitionKey (new DataBusObject (DataBusKey.IgnitionKey, this.GetValue<int> (DataBusKey.IgnitionKey, 0)));
			}
		}
	}
}

/*
 * Drives a steering-wheel indicator from the SteerPosition telemetry value through a
 * SteeringWheelHandler, which rotates the wheel graphic and writes the degrees text. Display
 * refreshes read the value once through GetValue, with a default of 0. Update polls the telemetry
 * service every frame and redraws only when the value differs from the cached one.
 */
using TellaDor.Services.Telemetry;
using UnityEngine.UI;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_SteeringWheel : GenericPanelHandlerPI
    {
		private HDES_PI_SteeringWheel _descriptor;
		private SteeringWheelHandler _steeringWheelHandler;

		private float _position;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
			_descriptor = (HDES_PI_SteeringWheel)descriptor;
			
			_steeringWheelHandler = new SteeringWheelHandler(_descriptor);
			base.InitializeComponent(screen, descriptor);
			Initialized = true;
		}

		protected override void DisplayIndicators(bool state)
		{
			SetValues();
		}

		protected override void ForceDisplayIndicators(bool state)
		{
			SetValues();
		}


		private void SetValues()
		{
			OnSteerPosition(GetValue<float>(TelemetryId.SteerPosition, 0f));
		}

		private void OnSteerPosition(float data)
        {
			if (ObjectUtil.IsNotNull(_descriptor.WheelImage))
			{
				_steeringWheelHandler.SetWheelPosition(data);
			}

			if (ObjectUtil.IsNotNull(_descriptor.DegreesText))
			{
				_steeringWheelHandler.SetDegreesText(data);
			}

		}

		protected override void Update()
		{
			if (!Initialized)
			{
				return;
			}

			float newValue;

			// _position starts at 0, so a first reading of exactly 0 causes no redraw until the
			// value changes.
			if (_telemetryService.TryGetValue(TelemetryId.SteerPosition, out newValue) && _position != newValue)
			{
				_position = newValue;
				OnSteerPosition(_position);
			}
		}

	}
}

/*
 * Shows current speed, RPM, average speed and the highest speed seen, all taken from telemetry.
 * Update runs the base update and then CheckValues, which polls the telemetry service and redraws
 * only the values that changed. The maximum is tracked here as the highest velocity ever read.
 * Display refreshes call SetValues, which reads speed and RPM with a default of 0 and redraws the
 * cached average and maximum.
 */
using TellaDor.Services.Telemetry;
using UnityEngine.UI;
using UnityEngine;
using System.Globalization;

namespace TellaDor.HUD
{
    public class HCOM_PI_VelocityRPM : GenericPanelHandlerPI
    {
		private HDES_PI_VelocityRPM _descriptor;

		private float _speed;
		private float _avgSpeed;
		private float _maxSpeed;
		private float _rpm;

		/// <summary>
		/// Average and maximum speeds below 20 show "---" instead of a number; for example, an
		/// average of 15.3 appears as dashes.
		/// </summary>
		private const float MIN_SPEED_TO_SHOW = 20f;
		private const float DEFAULT_ZERO = 0f;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
			_descriptor = (HDES_PI_VelocityRPM)descriptor;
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

		protected void SetValues()
		{
			OnVelocity(GetValue<float>(TelemetryId.Velocity, DEFAULT_ZERO));
            OnRPM(GetValue<float>(TelemetryId.RPM, DEFAULT_ZERO));
			OnAverageVelocity(_avgSpeed);
			OnMaxVelocity(_maxSpeed);
		}

		private void OnVelocity(float data)
		{
			if (ObjectUtil.IsNotNull(_descriptor.CurrentSpeedText))
			{
				SetText(_descriptor.CurrentSpeedText, data);
			}
		}

		private void OnRPM(float data)
		{
			if (ObjectUtil.IsNotNull(_descriptor.RPMValueText))
			{
				SetText(_descriptor.RPMValueText, data);
			}
		}

		private void OnMaxVelocity(float data)
		{
			if (ObjectUtil.IsNotNull(_descriptor.MaxSpeedText))
			{
				if (data < MIN_SPEED_TO_SHOW)
				{
					SetEmptyText(_descriptor.MaxSpeedText);
					return;
				}

				SetTextValue(_descriptor.MaxSpeedText, data);
			}
		}

		private void OnAverageVelocity(float data)
		{
			if (ObjectUtil.IsNotNull(_descriptor.AVGSpeedText))
			{
				if (data < MIN_SPEED_TO_SHOW)
				{
					SetEmptyText(_descriptor.AVGSpeedText);
					return;
				}

				SetTextValue(_descriptor.AVGSpeedText, data);
			}
		}

		private void SetText(Text text, float value)
		{
			// Live speed and RPM are shown when the engine runs, during the initial animation, or
			// when the key state is 0 with the engine off. A nonzero key state with the engine off
			// blanks the text.
			if (IsEngineRunning || IsInitialAnimation || (KeyState == 0 && !IsEngineRunning))
			{
				SetTextValue(text, value);
			}
			else
			{
				ShutOffDisplay(text);
			}
		}

		internal void SetTextValue(Text text, float value)
		{
			// Both formats print the absolute value rounded to no decimals with at least one
			// digit, so -12.6 becomes "13" and 0.4 becomes "0".
			if (text == _descriptor.RPMValueText)
			{
				text.text = Mathf.Abs(value).ToString("###0", CultureInfo.InvariantCulture);
			}
			else
			{
				text.text = Mathf.Abs(value).ToString("##0", CultureInfo.InvariantCulture);
			}
		}

		internal void ShutOffDisplay(Text text)
		{
			text.text = string.Empty;
		}

		internal void SetEmptyText(Text text)
		{
			text.text = "---";
		}

		private void CheckValues()
		{
			float newValue;

			if (_telemetryService.TryGetValue(TelemetryId.AverageVelocity, out newValue) && _avgSpeed != newValue)
			{
				_avgSpeed = newValue;
				OnAverageVelocity(_avgSpeed);
			}
			if (_telemetryService.TryGetValue(TelemetryId.RPM, out newValue) && _rpm != newValue)
			{
				_rpm = newValue;
				OnRPM(_rpm);
			}
			if (_telemetryService.TryGetValue(TelemetryId.Velocity, out newValue))
			{
				if (_speed != newValue)
				{
					_speed = newValue;
					OnVelocity(_speed);
				}

				// _maxSpeed starts at 0 and only rises, so a negative velocity never becomes the
				// maximum, and nothing in this class resets it.
				if (newValue > _maxSpeed)
				{
					_maxSpeed = newValue;
					OnMaxVelocity(_maxSpeed);
				}
			}

		}

		protected override void Update()
        {
			if (!Initialized)
            {
				return;
            }
            
            base.Update();
			CheckValues();
        }

	}
}

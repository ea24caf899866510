/*
 * Writes the speed as plain text every frame once initialized, and clears it while the engine is
 * stopped, recording that state in a shutoff flag.
 */
using System;
using Zenject;
using TellaDor.Configuration;

namespace TellaDor.HUD
{
	public class HCOM_GP_SpeedNumbers : GenericPanelHandler
	{
		HDES_GP_SpeedNumbers speedNumbersDescr;
		bool _initialized = false;
		bool _isShutoff;

		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);

			speedNumbersDescr = descriptor as HDES_GP_SpeedNumbers;

			_initialized = true;
		}

		void Update ()
		{
			if (_initialized) {
				SetValues ();
			}
		}

		void SetValues ()
		{
			if (IsEngineRunning) {
				// The int cast truncates before Abs, so -12.6 becomes -12 and is shown as "12",
				// with no padding.
				speedNumbersDescr.speedNumbers.text = (Math.Abs ((int)databus.Read<float> (DataBusKey.Velocity))).ToString ();
				_isShutoff = false;
			} else {
				speedNumbersDescr.speedNumbers.text = String.Empty;
				_isShutoff = true;
			}
		}
	}
}

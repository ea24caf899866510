/*
 * Shows the vehicle speed as a three-digit km/h readout, refreshed every frame. During
 * initialization the object destroys itself when the configuration sets the speed display to 0,
 * reports a dashboard screen, or the simulator is not in simulation mode. Otherwise a flag lets
 * Update write the speed, and the readout is blanked while the engine is stopped.
 */
using System;
using Zenject;
using TellaDor.Configuration;

namespace TellaDor.HUD
{
	public class HCOM_GP_SpeedDisplay : GenericPanelHandler
	{
		[Inject]
		protected IConfiguration _configuration;

		private HDES_GP_SpeedDisplay speedDisplayDescriptor;
		bool _initialized;

		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);
			speedDisplayDescriptor = descriptor as HDES_GP_SpeedDisplay;

			float igSpeedDisplay;
			// && binds tighter than ||, so each clause is tested on its own, and a key that is
			// missing makes its clause false.
			if ((_configuration.TryGetValue ("Configuration_SpeedDisplay", out igSpeedDisplay) && igSpeedDisplay == 0) || 
				_configuration.TryGetValue ("Configuration_HasDashboardScreen", out float hasDashboard) && hasDashboard == 1 ||
				!simulatorModes.IsSimulationMode()) {

				UnityEngine.Object.Destroy (gameObject);
			} else {
				_initialized = true;
			}
		}

		void Update ()
		{
			if (_initialized) {
				SetSpeed ();
			}
		}

		void SetSpeed ()
		{
			if (IsEngineRunning) {
				// The speed is truncated toward zero, its sign is dropped and it is padded to
				// three digits in a monospace tag, so -7.9 is shown as "007".
				speedDisplayDescriptor.velocity.ValueText.text = String.Format ("<mspace=0.47em>{0:000}</mspace>", Math.Abs ((int)databus.Read<float> (DataBusKey.Velocity)));
				speedDisplayDescriptor.velocity.UnitsText.text = "KM/H";
			} else {
				speedDisplayDescriptor.velocity.ValueText.text = String.Empty;
				speedDisplayDescriptor.velocity.UnitsText.text = String.Empty;
			}
		}
	}
}

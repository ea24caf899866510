/*
 * Fills a basic dashboard each frame with the automatic gear, the manual gear, the retarder level,
 * RPM and speed, all read from the data bus. Drawing is delegated to a BasicDashboardHandler built
 * on the descriptor. Initialization takes the HUD data from the vehicle service and the controller
 * of the main vehicle, then removes the component through the handler when the configuration value
 * is 0. While the engine is off, the handler's shutoff flag lets ShutOffDisplay run once, until
 * the engine runs again and clears it.
 */
using System.Globalization;
using TellaDor.Configuration;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_IG_BasicDashboard : GenericPanelHandler
	{
		[Inject]
		IConfiguration _configuration;
		[Inject]
		IVehicleService vehicleService;

		private VPVehicleController vehicle;
		private HDES_IG_BasicDashboard basicDashboardDescriptor;
		private BasicDashboardHandler basicDashboardHandler;
		private HUDVehicleData vehicleInfo;

		bool _initialized;

		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			this.basicDashboardDescriptor = descriptor as HDES_IG_BasicDashboard;
			basicDashboardHandler = new BasicDashboardHandler(basicDashboardDescriptor);
			vehicleInfo = vehicleService.StaticInfo.HudData;
			vehicle = vehicleService.MainVehicle.GetComponentInVehicle<VPVehicleController>();

			// The configuration value must hold an integer string, because GetFloatValue parses it
			// as an int.
			if (GetFloatValue ("Configuration_BasicDashboard") == 0) {
				basicDashboardHandler.RemoveController (false, gameObject);
			} else {
				_initialized = true;
			}
		}

		public int GetFloatValue (string key)
		{
			string valueStr;
			_configuration.TryGetValue (key, out valueStr);
			// Parentheses are accepted as a negative sign, so "(1)" parses to -1. The invariant
			// culture makes parsing the same on every system locale.
			return int.Parse (valueStr, NumberStyles.Integer | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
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
				basicDashboardHandler.SetAutomaticGear (basicDashboardDescriptor.gears, databus.Read<int> (DataBusKey.AutomaticGear));
				SetGear ();
				// The retarder and RPM are updated only when their text fields exist. The retarder
				// counts as present when the vehicle's retarder has more than zero levels.
				if (ObjectUtil.IsNotNull (basicDashboardDescriptor.RetarderText)) {
					basicDashboardHandler.SetRetarder (vehicle.retarder.levels > 0, databus.Read<int>(DataBusKey.Retarder).ToString ());
				}
				if (ObjectUtil.IsNotNull (basicDashboardDescriptor.rpm.ValueText)) {
					basicDashboardHandler.SetRPM(databus.Read<float> (DataBusKey.RPM));
				}
				basicDashboardHandler.SetVelocity (databus.Read<float> (DataBusKey.Velocity));

				// Cleared while the engine runs, so the next engine stop shuts the display off
				// again.
				basicDashboardHandler._isShutoff = false;
			} else {
				if (!basicDashboardHandler._isShutoff) {
					basicDashboardHandler.ShutOffDisplay ();
				}
			}
		}

		void SetGear ()
		{
			if (ObjectUtil.IsNotNull (vehicleInfo)) {
				// In this branch the third argument is always true. The other branch passes false,
				// 0 and false instead of values from the vehicle data.
				basicDashboardHandler.SetGear (basicDashboardDescriptor.littleGear, databus.Read<int> (DataBusKey.Gear), ObjectUtil.IsNotNull (vehicleInfo), vehicleInfo.multiplier, vehicleInfo.logear, vehicleInfo.loPreviousGear);
			} else {
				basicDashboardHandler.SetGear (basicDashboardDescriptor.littleGear, databus.Read<int> (DataBusKey.Gear), false, 0, false, false);
			}
		}
	}
}

/*
 * Fuel tank for an engine-driven vehicle. Fuel rate, consumption, speed and on/off state come from
 * Utils helpers over the physics vehicle, and the engine's fuel supply is cut completely once the
 * tank is empty. SetVehicle must run before FixedUpdate does its work, since every hook reads the
 * stored vehicle or engine.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class FuelTank : BaseFuelTank, IVehicleReliant
    {
		private VehiclePhysics.VehicleBase vehicle;

		private IEngine engine;

		protected override void Init()
		{
		}

		protected override float GetMinSpeed()
		{
			return 3;
		}

		protected override float GetFuelRateFromVehicle() => Utils.GetEngineFuelRate(vehicle);

		protected override float GetFuelRateFromVehicleL100km() => Utils.GetEngineFuelRateL100km(vehicle);

		protected override void SetFuelFlowToVehicle()
		{
			// All or nothing: any level not approximately zero gives full supply.
			var ratio = Mathf.Approximately(FillRate, 0) ? 0 : 1;
			engine.SetFuelRatio(ratio);
		}

		protected override float GetVehicleSpeed() => Utils.SpeedInMeterPerSecond(vehicle);

		protected override float GetVehicleSpeedInKmPerHour() => Utils.SpeedInMeterPerSecond(vehicle) * Utils.MeterPerSecond2KilometerPerHour;

		protected override bool IsVehicleOn() => !Utils.IsOff(vehicle);

		#region IVehicleReliant
		public void SetVehicle(Vehicle v)
		{
			vehicle = v.VehicleBase;
			engine = v.GetInteriorComponent<IEngine>();
		}
		#endregion		

    }
}

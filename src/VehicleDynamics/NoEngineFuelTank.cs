/*
 * Fuel tank whose fuel rate comes from configured rates chosen by engine and ignition state, with
 * Perlin noise added, rather than from an engine model. It counts as on whenever ignition is not
 * Off. The engine's fuel ratio follows the fill rate proportionally. SetVehicle must supply the
 * ignition controller and engine before the base class's FixedUpdate runs its hooks.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class NoEngineFuelTank : BaseFuelTank, IVehicleReliant
	{
        private IIgnitionController ignitionController;
        private IEngine engine;
        private VehiclePhysics.VehicleBase vehicle;

        [SerializeField] private float offFuelRate;
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("driveFuelRate")] private float accesoryFuelRate;
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("igniteFuelRate")] private float workingFuelRate;

        [SerializeField] private ComplexNoise.Perlin noiseGenerator;

		protected override float GetMinSpeed()
		{
			return 0.5f;
		}

		protected override void Init()
		{
		}

		/// <summary>
		/// A working engine wins, then ignition On or Ignite; every other ignition state uses
		/// offFuelRate.
		/// </summary>
		protected override float GetFuelRateFromVehicle()
		{
            var fuelRate = 0f;
            if (engine.IsWorking())
            {
                fuelRate = workingFuelRate;
            }
            else if (ignitionController.Status == IgnitionState.On || ignitionController.Status == IgnitionState.Ignite)
            {
                fuelRate = accesoryFuelRate;
            }
            else
            {
                fuelRate = offFuelRate;
            }

            fuelRate = AddNoise(fuelRate);
            return fuelRate;
        }

        private float AddNoise(float fuelRate)
        {
            // The amplitude is 10% of the base rate and half of it is subtracted: with a rate of
            // 2, amplitude 0.2 and a generator value of 0.15 give 2.05.
            noiseGenerator.amplitude = fuelRate * 0.1f;
            noiseGenerator.Update(Time.time);
            var noise = noiseGenerator.value - 0.5f * noiseGenerator.amplitude;
            fuelRate += noise;
            return fuelRate;
        }

        protected override void SetFuelFlowToVehicle()
		{
            // Proportional, unlike FuelTank: half a tank gives ratio 0.5.
            engine.SetFuelRatio(FillRate);
        }

        protected override float GetFuelRateFromVehicleL100km() => Utils.GetEngineFuelRateL100km(vehicle);

        protected override float GetVehicleSpeed() => Utils.SpeedInMeterPerSecond(vehicle);

        protected override float GetVehicleSpeedInKmPerHour() => Utils.SpeedInMeterPerSecond(vehicle) * Utils.MeterPerSecond2KilometerPerHour;

        protected override bool IsVehicleOn() => ignitionController.Status != IgnitionState.Off;

        #region IVehicleReliant
        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            ignitionController = v.GetInteriorComponent<IIgnitionController>();
            engine = v.GetInteriorComponent<IEngine>();
        }
        #endregion
    }
}

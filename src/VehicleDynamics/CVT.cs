/*
 * Emulates a continuously variable transmission on the physics gearbox by giving it a single
 * forward ratio and rewriting that ratio on every Update call. SetVehiclePhysics must run first.
 * It takes the gearbox, forces the manual gear input to 1, and caches the wheel radius, the
 * engine's max-power speed and the controller's combined transmission ratio, all of which GetRatio
 * needs. The IGearbox members report a fixed one-gear manual box and ignore shift requests.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	[System.Serializable]
	public class CVT : IGearbox, IVehiclePhysicsReliant, IInternalObjectReliant
	{
		[SerializeField] private float maxRatio;
		[SerializeField] private float minRatio;

		private VehicleBase vehicle;
		private Gearbox gearbox;

		private float wheelRadius;
		private float maxPowerEngineSpeed;
		private float differential;

		[SerializeField] private float minSpeed = 5;

		#region IVehiclePhysicsReliant
		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicle = vehiclebase;
			GetGearboxAndConfigure();
			GetWheelRadius();
			GetMaxPowerEngineSpeed();

			GetDifferential();
		}
		#endregion

		#region IInternalObjectReliant
		public void GetInternalObject()
		{
			GetGearboxAndConfigure();
		}
		#endregion

		private void GetGearboxAndConfigure()
		{
			gearbox = (Gearbox)vehicle.GetInternalObject(typeof(Gearbox));
			// A one-entry table lets Update overwrite index 0; calling this again through
			// GetInternalObject resets it to maxRatio.
			gearbox.settings.forwardGearRatios = new float[] { maxRatio };
			vehicle.data.Set(Channel.Input, InputData.ManualGear, 1);
		}

		private void GetDifferential()
		{
			// Requires a VPTwoWheelController; the cast throws otherwise.
			var vpcontroller = (VPTwoWheelController)vehicle;
			differential = vpcontroller.primaryTransmissionRatio * vpcontroller.finalTransmissionRatio;
		}

		private void GetMaxPowerEngineSpeed()
		{
			VehiclePhysics.Engine.EngineSpecs specs = new VehiclePhysics.Engine.EngineSpecs();
			(vehicle.GetInternalObject(typeof(VehiclePhysics.Engine)) as VehiclePhysics.Engine).GetEngineSpecifications(ref specs);

			// Scales specs.maxPowerRpm by a fixed factor; GetRatio treats the result as the engine
			// speed to hold.
			maxPowerEngineSpeed = specs.maxPowerRpm * 0.10471976f;
		}

		private void GetWheelRadius()
		{
			var wheelIndex = vehicle.GetWheelIndex(1, VehicleBase.WheelPos.Default);
			wheelRadius = vehicle.GetWheelRadius(wheelIndex);
		}

		public void Update()
		{
			float ratio = GetRatio();
			gearbox.settings.forwardGearRatios[0] = ratio;
		}

		private float GetRatio()
		{
			var speed = vehicle.speed;
			// At low speed the largest ratio is used, which also avoids dividing by a speed near
			// zero.
			if (speed < minSpeed)
			{
				return maxRatio;
			}

			// Solves speed / wheelRadius * differential * ratio = maxPowerEngineSpeed for ratio,
			// then clamps it. For radius 0.3, engine speed 600, speed 20 and differential 4.5,
			// this gives 180 / 90 = 2.
			return Mathf.Clamp(wheelRadius * maxPowerEngineSpeed / (speed * differential), minRatio, maxRatio);
		}

		#region IGearbox
		/// <summary>
		/// Reports one forward gear and no reverse; the setters below do nothing.
		/// </summary>
		public bool IsManual()
		{
			return true;
		}

		public bool IsAutomatic()
		{
			return false;
		}

		public int Gear()
		{
			return 1;
		}

		public bool IsShifting()
		{
			return false;
		}

		public GearboxType Type()
		{
			return GearboxType.Manual;
		}

		public GearboxAutomaticGear GetAutomaticMode()
		{
			return GearboxAutomaticGear.M;
		}

		public bool IsBlocked => false;

		public int ForwardGearCount => 1;

		public int ReverseGearCount => 0;

		public bool IsTemporalMode => false;

		public bool AutomaticGearUpRequiresThrottle { get; set; }
		public bool SetManualGear(int gear)
		{
			return false;
		}

		public void ShiftManualGear(int shift)
		{
		}

		public void SetAutomaticMode(int mode)
		{
		}

		public void ShiftAutomaticMode(int shift)
		{
		}

		public void ShiftSecuencialGear(int shift)
		{
		}

		public void SetHandBrakeParking(int mode)
		{
		}

		public void SetBlocked(bool isBlocked)
		{
		}
		#endregion

		public void SetAutoManualButton()
		{
			
		}
	}
}

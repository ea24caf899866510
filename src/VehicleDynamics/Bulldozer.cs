/*
 * Stores the bulldozer's idle and decelerator inputs and writes each, converted by Float2ODBII,
 * into controller data channel 0 at ids 1 and 4.
 */
using VehiclePhysics.Specialized;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class Bulldozer : IBulldozer, IVehiclePhysicsReliant
	{
		private VPBulldozerController bulldozerController;

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			// Other controller types leave the field null.
			bulldozerController = vehiclebase as VPBulldozerController;
		}

		public bool IsContraRotating { get; set; }

		public float IdleControlInput { get; private set; }

		public float DeceleratorControlInput { get; private set; }

		public void SetIdleControlInput(float input)
		{
			IdleControlInput = input;
			bulldozerController.data.Set(0, 1, Utils.Float2ODBII(input));
		}

		public void SetDeceleratorInput(float input)
		{
			DeceleratorControlInput = input;
			bulldozerController.data.Set(0, 4, Utils.Float2ODBII(input));
		}
	}
}

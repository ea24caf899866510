using NorvoVia;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;

namespace VehicleDynamics
{
	/// <summary>
	/// Steering from a wheel axis: the axis inside the dead zone reads 0, beyond it (scaled back to the full range when
	/// scale is set) it is bent by the bias (0.5 linear) and handed to the vehicle's wheel device input, which writes the
	/// steering input of the physics.
	/// </summary>
	public class SteeringWheelComponent : BaseVehicleComponent, ISteeringWheelComponent
	{
		private JALTALOR_VPWheelDeviceInput wheelDevice;
		private float deadZone;
		private float bias = 0.5f;
		private bool scale;

		public override void InjectDependencies(IContainer container)
		{
			Vehicle vehicle = container.GetVehicleComponent<Vehicle>();
			wheelDevice = vehicle.VehicleBase.GetComponentInChildren<JALTALOR_VPWheelDeviceInput>();
		}

		public void Init(float deadZone, float bias, bool scale)
		{
			this.deadZone = deadZone;
			this.bias = bias;
			this.scale = scale;
		}

		public void SetInput(float input)
		{
			float magnitude = Mathf.Abs(input) <= deadZone ? 0f : Mathf.Abs(input);
			if (scale && magnitude > 0f)
			{
				magnitude = (magnitude - deadZone) / (1f - deadZone);
			}

			wheelDevice?.SetInput(BiasedRatio.BiasedLerpRaw(magnitude, bias) * Mathf.Sign(input));
		}
	}
}

/*
 * When the vehicle is enabled, gives both wheels of each front-brake-circuit axle one tire
 * friction setting and both wheels of each rear-circuit axle the other. Axles on any other circuit
 * keep their tires.
 */
using UnityEngine;
using VehiclePhysics;


public class FrontRearTires : VehiclePhysics.VehicleBehaviour
{
	public TireFriction frontTires = new TireFriction();
	public TireFriction rearTires = new TireFriction();

	private VPVehicleController m_vehicle;


	public override void OnEnableVehicle ()
	{
		m_vehicle = vehicle.GetComponent<VPVehicleController>();

		// Each axle's two wheels come from its Default and Right positions on the controller.
		for (int i=0; i<m_vehicle.axles.Length; i++)
		{
			int wheel1 = m_vehicle.GetWheelIndex (i, VehiclePhysics.VehicleBase.WheelPos.Default);
			int wheel2 = m_vehicle.GetWheelIndex (i, VehiclePhysics.VehicleBase.WheelPos.Right);

			if (m_vehicle.axles [i].brakeCircuit == Brakes.BrakeCircuit.Front)
			{
				m_vehicle.SetWheelTireFriction (wheel1, frontTires);
				m_vehicle.SetWheelTireFriction (wheel2, frontTires);
			}
			else if (m_vehicle.axles [i].brakeCircuit == Brakes.BrakeCircuit.Rear)
			{
				m_vehicle.SetWheelTireFriction (wheel1, rearTires);
				m_vehicle.SetWheelTireFriction (wheel2, rearTires);
			}
		}

	}

}

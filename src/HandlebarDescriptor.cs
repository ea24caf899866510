/*
 * Holds a handlebar transform and a maximum angle that defaults to 45.
 */
#pragma warning disable 649 

using UnityEngine;
using VehicleDynamics;

[DisallowMultipleComponent]
public class HandlebarDescriptor : BaseVehicleDescriptor
{
	public Transform handlebar;
	public float maxAngle = 45f;

	private IVehicleService vehicleService;
	private IVehicleInput vehicleInput;
} // END of HandlebarDescriptor class

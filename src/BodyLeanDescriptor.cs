/*
 * Holds the leaning body transform and its maximum lean, which defaults to 17.
 */
#pragma warning disable 649 

using VehicleDynamics;
using UnityEngine;

public class BodyLeanDescriptor : BaseVehicleDescriptor
{
	[NotNull] public Transform body;
	public float bodyMaxLean = 17;
}

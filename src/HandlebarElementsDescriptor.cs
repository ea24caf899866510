using UnityEngine.Serialization;

#pragma warning disable 649 

using UnityEngine;
using VehicleDynamics;

/// <summary>
/// This Descriptor is not like the others. Is attached to a GameObject with a Vehicle component.
/// </summary>
[DisallowMultipleComponent]
public class HandlebarElementsDescriptor : BaseVehicleDescriptor
{
	[FormerlySerializedAs("handlebarLights")]
	public Transform[] handlebarElements;
} // END of HandlebarElementsDescriptor class

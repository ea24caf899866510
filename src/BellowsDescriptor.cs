/*
 * Holds the platform and bellows transforms that a rear bellows descriptor tracks.
 */
using UnityEngine;

public class BellowsDescriptor : BaseVehicleDescriptor
{
	public Transform platform;
	public Transform bellows;
}

/*
 * Holds the hitch transform that a rear hitch descriptor follows.
 */
using UnityEngine;

#pragma warning disable 649 // 649 is never assigned

public class HitchDescriptor : BaseVehicleDescriptor
{
	public Transform hitch;
}

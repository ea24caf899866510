/*
 * Holds a single lights prefab parent transform reference.
 */
using UnityEngine;

internal class LightsPrefabParentDescriptor : BaseVehicleDescriptor
{
	public Transform LightsPrefabParent;
}

/*
 * Holds a single camera pivot parent transform reference.
 */
using UnityEngine;

internal class CameraParentDescriptor : BaseVehicleDescriptor
{
	public Transform CameraPivotParent;
}

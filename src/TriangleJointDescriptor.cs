/*
 * Descriptor holding one NotNull triangle transform and no logic of its own.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class TriangleJointDescriptor : BaseVehicleDescriptor
{
    [NotNull] public Transform triangle;
}

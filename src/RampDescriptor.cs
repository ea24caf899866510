/*
 * Descriptor exposing a single ramp transform, marked NotNull, without extra validation.
 */
using UnityEngine;

public class RampDescriptor : BaseVehicleDescriptor
{
    [NotNull]
    public Transform ramp;
}

/*
 * Adds nothing to WheelsDescriptor except allowing only one per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class MotorbikeWheelDescriptor : WheelsDescriptor
{

}

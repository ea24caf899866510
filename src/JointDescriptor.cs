/*
 * Holds a joint position transform and whether the joint is Front or Behind.
 */
using UnityEngine;

#pragma warning disable 649 // 649 is never assigned

public class JointDescriptor : BaseVehicleDescriptor
{
	public enum Position { Front, Behind }

	[NotNull] public Transform jointPosition;
	public Position pos;
}

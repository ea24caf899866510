/*
 * Links a rear bellows to a front one. Solve aims the middle rotation tracker between both
 * bellows, and points the bellows and platform trackers at the front's transforms.
 */
using UnityEngine;

public class BackBellowsDescriptor : BellowsDescriptor
{
	public SkinnedMeshRenderer mesh;
	public InterpolatedRotationTracking middle;
	public DirectTransformTracking bellowsTracking;
	public DirectTransformTracking platformTracking;

    public void Solve(BellowsDescriptor front)
	{
        middle.target1 = front.bellows;
        middle.target2 = bellows;
        bellowsTracking.target = front.bellows;
        platformTracking.target = front.platform;
	}

}

/*
 * Solve makes the rear hitch tracker follow the given front hitch.
 */
using UnityEngine;

public class BackHitchDescriptor : HitchDescriptor
{
	public DirectTransformTracking hitchTracking;
	
    public void Solve(HitchDescriptor front)
    {
        hitchTracking.target = front.hitch;
	}
}

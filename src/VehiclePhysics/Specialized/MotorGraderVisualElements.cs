/*
 * Keeps a motor grader's visual parts aligned with the transforms that drive them. Each LateUpdate
 * copies world rotation from every base transform onto its visual counterpart. For the moldboard
 * it copies rotation onto the tip visual and position onto the side-shift visual. LateUpdate runs
 * after the frame's other updates, so the visuals show this frame's pose. Pairs with either end
 * unassigned are skipped, so any part can be left empty.
 */
using UnityEngine;

namespace VehiclePhysics.Specialized
{
public class MotorGraderVisualElements : MonoBehaviour
{
	[Header("Machine")]
	public Transform				articulationBase;
	public Transform				articulationVisual;

	[Space(5)]
	public Transform				bodyWheelsLeftBase;
	public Transform				bodyWheelsLeftVisual;

	[Space(5)]
	public Transform				bodyWheelsRightBase;
	public Transform				bodyWheelsRightVisual;

	[Space(5)]
	public Transform				frontChassisBase;
	public Transform				frontChassisVisual;

	[Space(5)]
	public Transform				frontWheelLeftBase;
	public Transform				frontWheelLeftVisual;

	[Space(5)]
	public Transform 				frontWheelRightBase;
	public Transform 				frontWheelRightVisual;


	[Header("Drawbar, circle, moldboard")]
	public Transform				structureBase;
	public Transform 				structureVisual;

	[Space(5)]
	public Transform				circleBase;
	public Transform 				circleVisual;

	[Space(5)]
	public Transform				moldboardBase;
	public Transform 				moldboardTipVisual;
	public Transform 				moldboardSideShiftVisual;


	private void LateUpdate ()
	{
		SyncRotation (articulationBase,      articulationVisual);

		SyncRotation (bodyWheelsLeftBase,    bodyWheelsLeftVisual);
		SyncRotation (bodyWheelsRightBase,   bodyWheelsRightVisual);
		SyncRotation (frontChassisBase,      frontChassisVisual);

		SyncRotation (frontWheelLeftBase,    frontWheelLeftVisual);
		SyncRotation (frontWheelRightBase,   frontWheelRightVisual);

		SyncRotation (structureBase,         structureVisual);
		SyncRotation (circleBase,            circleVisual);

		// The moldboard base drives two visuals: the tip takes only its rotation, the side-shift
		// part only its world position.
		SyncRotation (moldboardBase,         moldboardTipVisual);
		SyncPosition (moldboardBase,         moldboardSideShiftVisual);
	}


	/// <summary>
	/// Only world rotation is copied, so the target keeps its own position and scale.
	/// </summary>
	private void SyncRotation (Transform source, Transform target)
	{
		if (source != null && target != null) {
			target.rotation = source.rotation;
		}
	}

	private void SyncPosition (Transform source, Transform target)
	{
		if (source != null && target != null) {
			target.position = source.position;
		}
	}
}
}

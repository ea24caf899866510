/*
 * Groups the vehicle's wheel, front cabin and ripper pivots and cylinder rigs under inspector
 * headers. It does not override GetObjectsToCheck, so its nested cylinder objects are not scanned
 * one by one. Validation therefore relies on the base descriptor check.
 */
#pragma warning disable 649

using UnityEngine;

public class MotograderPartsDescriptor : MachineryDescriptor {
	[Header("Wheels")]
	[NotNull] public Transform FrontChassisWheels;
	[NotNull] public Transform FrontWheelL;
	[NotNull] public Transform FrontWheelR;
	[NotNull] public Transform BackWheelsStructureLeft;
	[NotNull] public Transform BackWheelsStructureRight;
	[Header("Front Cabin")]
	[NotNull] public Transform FrontCabin;
	[NotNull] public Transform BucketCenterCylinderBase;
	[NotNull] public Transform BucketCenterCylinderTop;
	[NotNull] public Cylinder LeftLiftCylinder;
	[NotNull] public Cylinder RightLiftCylinder;
	[NotNull] public Cylinder DrawbarShiftCylinder;
	[NotNull] public Transform CircleRotationBackPivot;
	[NotNull] public Transform CircleRotationFrontPivot;
	[NotNull] public Transform MoldboardTipRotationPivot;
    [NotNull] public Transform MoldboardTipPositionPivot;
	[Header("Ripper")]
	[NotNull] public Transform RipperLiftPivot;
	[NotNull] public Transform RipperTiltPivot;
	[NotNull] public Transform RipperBottomLiftPivot;
	[NotNull] public Transform RipperBottomLiftLink;
	[NotNull] public Cylinder RipperUpperCylinder;
}

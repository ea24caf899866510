/*
 * Registers a motor grader's moving parts as network-synced children. ShouldAddBehaviour reports
 * whether a MotograderPartsDescriptor is present, AddBehaviourToGameObject passes each listed part
 * to AddNetChild, and DefaultConfiguration removes the component at once.
 */
using UnityEngine.Networking;

public class MotograderTransformSync : NetAuthorityBehaviour
{
    #region Configuration methods

    protected override bool ShouldAddBehaviour()
    {
        // Returns true only when the descriptor is on this same GameObject; parents and children
        // are not searched.
        return this.GetComponent<MotograderPartsDescriptor>().IsNotNull();
    }

    protected override void AddBehaviourToGameObject()
    {
        // Every referenced part, and each cylinder's axis, link and piston, must be assigned,
        // because .gameObject is read on each one without a null check.
        MotograderPartsDescriptor descriptor = this.GetComponent<MotograderPartsDescriptor>();
        if (descriptor != null)
        {
            // AddNetChild picks the mechanism from this object's components. A NetworkTransform
            // leads to a new NetworkTransformChild for each part, a TransformSync leads to an
            // AddTransform entry for each part, and both may apply.
            gameObject.AddNetChild(descriptor.FrontChassisWheels.gameObject);
            gameObject.AddNetChild(descriptor.FrontWheelL.gameObject);
            gameObject.AddNetChild(descriptor.FrontWheelR.gameObject);
            gameObject.AddNetChild(descriptor.BackWheelsStructureLeft.gameObject);
            gameObject.AddNetChild(descriptor.BackWheelsStructureRight.gameObject);
            gameObject.AddNetChild(descriptor.FrontCabin.gameObject);
            gameObject.AddNetChild(descriptor.BucketCenterCylinderBase.gameObject);
            gameObject.AddNetChild(descriptor.BucketCenterCylinderTop.gameObject);
            // Each lift, shift and ripper cylinder contributes three transforms, the axis, link
            // and piston, and each is synced separately.
            gameObject.AddNetChild(descriptor.LeftLiftCylinder.axis.gameObject);
            gameObject.AddNetChild(descriptor.LeftLiftCylinder.link.gameObject);
            gameObject.AddNetChild(descriptor.LeftLiftCylinder.piston.gameObject);
            gameObject.AddNetChild(descriptor.RightLiftCylinder.axis.gameObject);
            gameObject.AddNetChild(descriptor.RightLiftCylinder.link.gameObject);
            gameObject.AddNetChild(descriptor.RightLiftCylinder.piston.gameObject);
            gameObject.AddNetChild(descriptor.DrawbarShiftCylinder.axis.gameObject);
            gameObject.AddNetChild(descriptor.DrawbarShiftCylinder.link.gameObject);
            gameObject.AddNetChild(descriptor.DrawbarShiftCylinder.piston.gameObject);
            gameObject.AddNetChild(descriptor.CircleRotationBackPivot.gameObject);
            gameObject.AddNetChild(descriptor.CircleRotationFrontPivot.gameObject);
            gameObject.AddNetChild(descriptor.MoldboardTipPositionPivot.gameObject);
            gameObject.AddNetChild(descriptor.MoldboardTipRotationPivot.gameObject);
            gameObject.AddNetChild(descriptor.RipperLiftPivot.gameObject);
            gameObject.AddNetChild(descriptor.RipperTiltPivot.gameObject);
            gameObject.AddNetChild(descriptor.RipperBottomLiftLink.gameObject);
            gameObject.AddNetChild(descriptor.RipperBottomLiftPivot.gameObject);
            gameObject.AddNetChild(descriptor.RipperUpperCylinder.axis.gameObject);
            gameObject.AddNetChild(descriptor.RipperUpperCylinder.link.gameObject);
            gameObject.AddNetChild(descriptor.RipperUpperCylinder.piston.gameObject);
        }
    }

    protected override void DefaultConfiguration()
    {
        // Removes this component immediately; passing true lets DestroyImmediate act even when the
        // object is an asset such as a prefab.
        DestroyImmediate(this, true);
    }

    #endregion
}

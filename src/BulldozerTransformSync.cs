using UnityEngine;
using UnityEngine.Networking;

public class BulldozerTransformSync : NetAuthorityBehaviour {
  protected override bool ShouldAddBehaviour() {

    // A blade, a ripper or both are enough to add the behaviour. Each part is registered on its
    // own below.
    return ObjectUtil.IsNotNull(GetComponent<MachineryBladeDescriptor>()) || ObjectUtil.IsNotNull(GetComponent<RipperDescriptor>());
  }

  protected override void AddBehaviourToGameObject() {

    var blade = GetComponent<MachineryBladeDescriptor>();
    var ripper = GetComponent<RipperDescriptor>();

    // A blade's lift and tilt angles and their cylinders become network children.
    if (blade != null) {
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.liftAngle.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.liftCylinder.axis.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.liftCylinder.link.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.liftCylinder.piston.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.tiltAngle.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.tiltCylinder.axis.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.tiltCylinder.link.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, blade.tiltCylinder.piston.gameObject, true);
    }

    // The ripper mirrors the blade: lift and tilt angles plus both cylinders.
    if(ripper != null) {
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.liftAngle.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.tiltAngle.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.liftCylinder.axis.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.liftCylinder.link.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.liftCylinder.piston.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.tiltCylinder.axis.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.tiltCylinder.link.gameObject, true);
      NetGameObjectUtils.AddNetChild(this.gameObject, ripper.tiltCylinder.piston.gameObject, true);
    }

  }

  /**
   * @brief Here we need not to add this behaviour since the server will not use it, and will not refresh other synced scripts and transform components.
   * This is cosmetic and the behaviour is not mandatory, destroying the object will fix all trouble.
   * Normally, adding only 5 - 10 objects at this time will not cause any trouble
   **/
  protected override void DefaultConfiguration() {

    // Removed once setup has run, because the children carry the sync themselves.
    DestroyImmediate(this, true);
  }
}

/*
 * Registers the moving parts of a backhoe loader rig as networked children of this object, then
 * has the component remove itself. ShouldAddBehaviour gates the work on a BackhoeLoaderDescriptor
 * being present. AddBehaviourToGameObject passes each rigged part's GameObject to
 * NetGameObjectUtils.AddNetChild. DefaultConfiguration destroys this component, leaving the
 * registered children in place.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BackhoeLoaderTransformSync : NetAuthorityBehaviour {
  /// <summary>
  /// AddBehaviourToGameObject uses the descriptor without a null check, so it would throw on an
  /// object where this returns false.
  /// </summary>
  protected override bool ShouldAddBehaviour() {
    
    return ObjectUtil.IsNotNull(GetComponent<BackhoeLoaderDescriptor> ());
  }

  protected override void AddBehaviourToGameObject() {
    // Each of the 37 calls passes this object as the parent and true as the third argument. An
    // unassigned reference in the descriptor throws here, and every part after it stays
    // unregistered.
    BackhoeLoaderDescriptor d = GetComponent<BackhoeLoaderDescriptor>();

    //Link
    //rigged from 3D references
    NetGameObjectUtils.AddNetChild(this.gameObject, d.RotatingSeat.gameObject, true);
    // Cylinders contribute three parts each (axis, link and piston): loader boom and loader
    // bucket, then excavator bucket, stick and swing.
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomCylinder.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomCylinder.link.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomCylinder.piston.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBucketCylinder.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBucketCylinder.link.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBucketCylinder.piston.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBucketCylinder.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBucketCylinder.link.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBucketCylinder.piston.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorStickCylinder.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorStickCylinder.link.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorStickCylinder.piston.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorSwingCylinder.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorSwingCylinder.link.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorSwingCylinder.piston.gameObject, true);
    // Nine single pivot axes: loader bucket and boom, both stabilizers, and excavator sideshift,
    // boom, swing, bucket and stick.
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBucketAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LeftStabilizerAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.RightStabilizerAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorSideshiftAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBoomAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorSwingAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBucketAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorStickAxis.gameObject, true);
    // Bellcranks contribute four parts each (axis, bucketAxis, bucketLink and front) for the
    // loader shovel, loader boom and excavator linkages.
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderShovelBellcrank.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderShovelBellcrank.bucketAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderShovelBellcrank.bucketLink.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderShovelBellcrank.front.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomBellcrank.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomBellcrank.bucketAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomBellcrank.bucketLink.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.LoaderBoomBellcrank.front.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBellcrank.axis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBellcrank.bucketAxis.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBellcrank.bucketLink.gameObject, true);
    NetGameObjectUtils.AddNetChild(this.gameObject, d.ExcavatorBellcrank.front.gameObject, true);
    
  }

  protected override void DefaultConfiguration() {

    // Removes only this component, not its GameObject. Passing true as allowDestroyingAssets lets
    // it go even when it belongs to an asset.
    DestroyImmediate(this, true);
  }
}

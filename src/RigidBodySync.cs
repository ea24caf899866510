using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Switches the object's NetworkTransform to rigid-body mode, so remote copies of a physical object
/// receive its velocity along with its pose. It only configures the transform and sends nothing
/// itself.
/// </summary>
public class RigidBodySync : NetAuthorityBehaviour
{
    /// <summary>
    /// Needs the NetworkTransform that GameObjectTransformSync adds first, and a body to follow.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<Rigidbody>()) && ObjectUtil.IsNotNull(GetComponent<NetworkTransform>());
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        NetworkTransform netTransform = GetComponent<NetworkTransform>();
        netTransform.transformSyncMode = NetworkTransform.TransformSyncMode.SyncRigidbody3D;
        // The NetworkTransform keeps the setting after this component destroys itself.
        DestroyImmediate(this, true);
    }
}

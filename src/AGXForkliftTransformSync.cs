/*
 * Keeps a forklift's moving parts in sync over the network, but only on objects that carry an
 * AGXFrontForkPartsDescriptor. Setup registers seven descriptor parts as net children after the
 * base setup. SendTransforms streams every entry of transformsToSync by index and then closes the
 * batch with a timestamp. Entry 0 is sent in world space, and every later entry is sent relative
 * to this object.
 */
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics.Descriptors.Algoryx;

public class AGXForkliftTransformSync : TransformSync
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<AGXFrontForkPartsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        base.AddBehaviourToGameObject();

        AGXFrontForkPartsDescriptor descriptor = GetComponent<AGXFrontForkPartsDescriptor>();

        NetGameObjectUtils.AddNetChild(gameObject, descriptor.Back, true);
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.Chasis, true);
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.ExtColumn, true);
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.IntColumn, true);
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.MidColumn, true);
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.LeftForkNail, true);
        NetGameObjectUtils.AddNetChild(gameObject, descriptor.RightForkNail, true);
    }

    /// <summary>
    /// Entry 0 returns the world position. Any other entry is converted into this object's local
    /// space. For example, a part at world (5,0,0) under an unrotated, unscaled object at (3,0,0)
    /// yields (2,0,0).
    /// </summary>
    private Vector3 SelectPosition(int i, SyncableTransfrom syncableTransfrom)
    {
        if (i == 0)
        {
            return syncableTransfrom.transform.position;
        }
        else
        {
            return transform.InverseTransformPoint(syncableTransfrom.transform.position);
        }
    }

    private Quaternion SelectRotation(int i, SyncableTransfrom syncableTransfrom)
    {
        if (i == 0)
        {
            return syncableTransfrom.transform.rotation;
        }
        else
        {
            // Undoing this object's rotation leaves the part's rotation relative to the body. For
            // example, if both are yawed 90°, the result is identity.
            return Quaternion.Inverse(transform.rotation) * syncableTransfrom.transform.rotation;
        }
    }

    public override void SendTransforms(float timeStamp, bool spawn = false)
    {
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            // Null transforms are skipped, but i is still sent, so the remaining entries keep
            // their list index.
            if (ObjectUtil.IsNotNull(transformsToSync[i].transform))
            {
                CmdSendTransform(i, SelectPosition(i, transformsToSync[i]), SelectRotation(i, transformsToSync[i]));
            }
        }

        // The finish call is sent even when no transform was sent in this pass.
        CmdFinishStream(timeStamp, spawn);
    }

    protected override void DefaultConfiguration()
    {
        // The second argument allows destruction even when this component sits on an asset such as
        // a prefab.
        DestroyImmediate(this, true);
    }
}

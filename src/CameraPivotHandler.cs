/*
 * On Start, connects the sibling pivot descriptor's joint to a rigidbody from the parent
 * VPPIntegration. It uses that component's cameraTarget when set, and the vehicle's cached
 * rigidbody otherwise. Awake fetches the descriptor, so it must sit on the same GameObject.
 */
using UnityEngine;

public class CameraPivotHandler : MonoBehaviour
{

    private CameraPivotDescritor cameraPivotDescritor;

    private void Awake()
    {
        cameraPivotDescritor = GetComponent<CameraPivotDescritor>();
    }

    private void Start()
    {
        ResolveRigibdobyAtJoint();
    }

    /// <summary>
    /// Public, so the connection can be re-resolved after Start, for example if cameraTarget
    /// changes.
    /// </summary>
    public void ResolveRigibdobyAtJoint()
    {
        VPPIntegration vehicleDynamics = GetComponentInParent<VPPIntegration>();
        if (vehicleDynamics.cameraTarget != null)
        {
            cameraPivotDescritor.joint.connectedBody = vehicleDynamics.cameraTarget;
        }
        else
        {
            Rigidbody vehicleBody = vehicleDynamics.vehicle.cachedRigidbody;

            cameraPivotDescritor.joint.connectedBody = vehicleBody;
        }
    }

}

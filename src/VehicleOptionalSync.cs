/*
 * Mirrors the active state of optional GameObjects from the owning client to the others as one
 * flat bool array. Entries follow the descriptorsToSync order and then each descriptor's object
 * order. For example, descriptors with 2 and 3 objects give 5 entries, and entry 3 is the second
 * descriptor's second object. Both sides must therefore have the same lists in the same order.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class VehicleOptionalSync : NetAuthorityBehaviour
{
    public List<OptionalSync> descriptorsToSync = new List<OptionalSync>();

    private List<bool> currentStatus;

    /// <summary>
    /// Sizes the status list once, with one false entry for each optional object.
    /// </summary>
    protected override void NetStart()
    {
        currentStatus = new List<bool>();
        foreach (var optionalSync in descriptorsToSync)
        {
            for(int i = 0; i < optionalSync.descriptor.optionalGameObjects.Count; i++)
                currentStatus.Add(false);
        }
        
    }
    
    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(currentStatus))
        {
            return;
        }
        int index = 0;
        foreach (var optionalSync in descriptorsToSync)
        {
            foreach(GameObject go in optionalSync.descriptor.optionalGameObjects)
                currentStatus[index++] = go.activeInHierarchy;
        }

        // The full array is sent on every update, whether or not anything changed.
        CmdBroadcastStatus(currentStatus.ToArray());
    }

    [Command(channel = 2)]
    private void CmdBroadcastStatus(bool[] status)
    {
        RpcSetStatus(status);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetStatus(bool[] status)
    {
        if (hasAuthority || status == null)
        {
            return;
        }

        int index = 0;
        foreach (var optionalSync in descriptorsToSync)
        {
            foreach(GameObject go in optionalSync.descriptor.optionalGameObjects)
            {
                // A shorter array leaves the remaining objects as they are, and extra entries are
                // ignored.
                if (index >= status.Length)
                {
                    return;
                }
                go.SetActive(status[index++]);
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<OptionalGameObjectsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        // One entry is added for each OptionalGameObjectsDescriptor on this GameObject, in
        // GetComponents order.
        foreach (var descriptor in GetComponents<OptionalGameObjectsDescriptor>())
        {
            descriptorsToSync.Add(new OptionalSync(descriptor));
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    [Serializable]
    public struct OptionalSync
    {
        [SerializeField]
        public OptionalGameObjectsDescriptor descriptor;

        public OptionalSync(OptionalGameObjectsDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }
    }
}

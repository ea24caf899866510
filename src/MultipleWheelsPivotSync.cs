/*
 * Keeps the Y position of wheel pivots in step across peers when an object has more than one
 * WheelsPivotDescriptor child. The authority owner reads the first pivot's Y for each descriptor
 * and sends it by index through CmdBroadcast. The server relays it through Rpc. Every other client
 * builds a WheelPivotCreator for that descriptor, writes the value to all of its pivots and
 * applies the settings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class MultipleWheelsPivotSync : NetAuthorityBehaviour
{
    public List<WheelsPivotDescriptor> _descriptors = new List<WheelsPivotDescriptor>();
    public Dictionary<int, WheelPivotCreator> _creators = new Dictionary<int, WheelPivotCreator>();
    private bool initialized;

    protected override void NetUpdate()
    {
        // This flag is set only in Rpc, which returns early on the authority owner, so the owner
        // keeps broadcasting on every tick.
        if (initialized)
            return;
        if (ObjectUtil.IsNotNull(_descriptors) && _descriptors.Count != 0)
            for (var i = 0; i < _descriptors.Count; i++){
                CmdBroadcast(i, _descriptors[i].TransformPivots[0].ObjectPositionY);
            }
    }

    [Command(channel = 3)]
    private void CmdBroadcast(int i, int currentColor)
    {
        if (!IsValidIndex(i))
            return;
        Rpc(i, currentColor);
    }

    [ClientRpc(channel = 3)]
    private void Rpc(int i, int value)
    {
        if(initialized || hasAuthority)
            return;
        if (!IsValidIndex(i))
            return;
        // Creators are keyed by descriptor index, so a repeated index replaces its creator, and
        // the count check below passes only once every index has arrived.
        _creators[i] = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.CreateWithDescriptor(_descriptors[i]);
        _creators[i].InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
        foreach (var stair in _creators[i].Descriptor.TransformPivots)
            stair.ObjectPositionY = value;
        _creators[i].SetSettings();
        if(_creators.Count == _descriptors.Count)
            initialized = true;
    }

    private bool IsValidIndex(int i)
    {
        return _descriptors != null && i >= 0 && i < _descriptors.Count;
    }

    protected override bool ShouldAddBehaviour()
    {
        return GetComponentsInChildren<WheelsPivotDescriptor>().Length > 1;
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptors = GetComponentsInChildren<WheelsPivotDescriptor>().ToList();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
    
    private void OnDestroy()
    {
    }
}

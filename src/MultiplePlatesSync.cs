/*
 * Shares the Y position of each child PlateDescriptor's first pivot from the authority client, for
 * objects with more than one plate. NetUpdate broadcasts one index and value pair per descriptor.
 * Each receiving client builds a PlateCreator for that index, initializes it in Instructor mode,
 * writes the value into all of its pivots and applies its settings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

public class MultiplePlatesSync : NetAuthorityBehaviour
{
    public List<PlateDescriptor> _descriptors = new List<PlateDescriptor>();
    public Dictionary<int, PlateCreator> _creators = new Dictionary<int, PlateCreator>();
    private bool initialized = false;

    protected override void NetUpdate()
    {
        if (initialized) return;
        if (ObjectUtil.IsNotNull(_descriptors))
        {
            for (var i = 0; i < _descriptors.Count; i++)
            {
                // Only pivot 0 is read; receivers copy that value to every pivot.
                CmdBroadcast(i, _descriptors[i].TransformPivots[0].ObjectPositionY);
            }
        }
    }

    [Command(channel = 3)]
    private void CmdBroadcast(int i, int currentColor)
    {
        Rpc(i, currentColor);
    }

    [ClientRpc(channel = 3)]
    private void Rpc(int i, int value)
    {
        if (initialized || hasAuthority) return;

        // The entry is assigned rather than added, so a repeated message for an index replaces its
        // creator with a new one.
        _creators[i] = DescriptorCreators<PlateDescriptor, PlateCreator>.CreateWithDescriptor(_descriptors[i]);
        _creators[i].InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
        _creators[i].Descriptor.TransformPivots[0].ObjectPositionY = value;
        foreach (var t in _creators[i].Descriptor.TransformPivots)
        {
            t.ObjectPositionY = value;
        }
        _creators[i].SetSettings();

        // Counts distinct indices. For example, with two plates, initialized is set once both
        // index 0 and index 1 have arrived.
        if (_creators.Count == _descriptors.Count) initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Requires at least two plates; an object with one plate does not get this behaviour.
        return GetComponentsInChildren<PlateDescriptor>().Length > 1;
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptors = GetComponentsInChildren<PlateDescriptor>().ToList();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void OnDestroy()
    {
    }
}

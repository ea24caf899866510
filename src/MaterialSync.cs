/*
 * Sends each child MaterialDescriptor's BlockColorElement from the authority client so other
 * clients can build matching materials. ShouldAddBehaviour gathers the descriptors. NetUpdate
 * broadcasts each index and its value through a Command, which the server relays as a ClientRpc.
 * Each receiving client then creates one MaterialCreator for that index, sets the colour element
 * and initializes it in Instructor mode.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Graphics;
using UnityEngine.Networking;

public class MaterialSync : NetAuthorityBehaviour
{
    public List<MaterialDescriptor> _descriptors = new List<MaterialDescriptor>();
    /// <summary>
    /// Keyed by index into _descriptors, so both collections must keep the same order.
    /// </summary>
    public Dictionary<int, MaterialCreator> _creators = new Dictionary<int, MaterialCreator>();
    private bool initialized = false;

    protected override void NetUpdate()
    {
        if (initialized) return;
        if (_descriptors == null || _descriptors.Count == 0) return;

        for (int i = 0; i < _descriptors.Count; i++)
        {
            CmdBroadcast(i, _descriptors[i].BlockColorElement);
            var descriptor = _descriptors[i];
            CmdBroadcast(i, descriptor.BlockColorElement);
        }
    }

    [Command(channel = 5)]
    private void CmdBroadcast(int i, int blockColorElement)
    {
        Rpc(i, blockColorElement);
    }

    [ClientRpc(channel = 5)]
    private void Rpc(int i, int blockColorElement)
    {
        // The ContainsKey guard turns later messages for an index already handled into no-ops, so
        // only the first value received per index is applied.
        if (initialized || hasAuthority || _creators.ContainsKey(i)) return;

        _creators.Add(i, DescriptorCreators<MaterialDescriptor, MaterialCreator>.CreateWithDescriptor(_descriptors[i]));
        _creators[i].Descriptor.BlockColorElement = blockColorElement;
        _creators[i].InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);

        // For example, with 3 descriptors the third distinct index received sets initialized.
        // After that, both Rpc and NetUpdate on this client return early.
        if (_creators.Count == _descriptors.Count) initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Fills the list as a side effect, so calling this again appends the same descriptors a
        // second time.
        _descriptors.AddRange(GetComponentsInChildren<MaterialDescriptor>());
        return ObjectUtil.IsNotNull(_descriptors) && _descriptors.Any()
                                                  && ObjectUtil.IsNotNull(_descriptors[0]);
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void OnDestroy()
    {
        _descriptors.Clear();
        _descriptors = null;
        _creators.Clear();
        _creators = null;
    }
}

using UnityEngine.Networking;

/// <summary>
/// Syncs the Y position of the plates on vehicles that have a single plate descriptor; vehicles
/// with more are handled by MultiplePlatesSync.
/// </summary>
public class PlatesSync : NetAuthorityBehaviour
{
    public PlateDescriptor _descriptor;
    private PlateCreator _creator;
    private bool initialized = false;

    protected override void NetUpdate()
    {
        if (initialized) return;
        if (ObjectUtil.IsNotNull(_descriptor) && _descriptor.TransformPivots.Count > 0)
        {
            // Only the first pivot's Y is sent, and the receiver applies it to every pivot.
            CmdBroadcast(_descriptor.TransformPivots[0].ObjectPositionY);
        }
    }

    [Command(channel = 3)]
    private void CmdBroadcast(int value)
    {
        Rpc(value);
    }

    [ClientRpc(channel = 3)]
    private void Rpc(int value)
    {
        if (initialized || hasAuthority || ObjectUtil.IsNull(_descriptor)) return;

        // The plates are built once, on the first value received, with the sender's Y.
        _creator = DescriptorCreators<PlateDescriptor, PlateCreator>.CreateWithDescriptor(_descriptor);
        _creator.InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
        foreach (var t in _creator.Descriptor.TransformPivots)
        {
            t.ObjectPositionY = value;
        }
        _creator.SetSettings();

        initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        return GetComponentsInChildren<PlateDescriptor>().Length == 1;
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponentInChildren<PlateDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}

using UnityEngine.Networking;

/// <summary>
/// Syncs the Y position of the wheel pivots on vehicles that have a single wheel pivot
/// descriptor; vehicles with more are handled by MultipleWheelsPivotSync.
/// </summary>
public class WheelsPivotSync : NetAuthorityBehaviour
{
    public WheelsPivotDescriptor _descriptor;
    private WheelPivotCreator _creator;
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

        // The wheel props are built once, on the first value received, with the sender's Y.
        _creator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.CreateWithDescriptor(_descriptor);
        _creator.InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
        foreach (var t in _creator.Descriptor.TransformPivots)
        {
            t.ObjectPositionY = value;
        }
        // Without props to instantiate the creator builds nothing, so there is nothing to set.
        if (ObjectUtil.IsNotNull(_creator.Descriptor.GosToInstiantate) && _creator.Descriptor.GosToInstiantate.Count > 0)
        {
            _creator.SetSettings();
        }

        initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        return GetComponentsInChildren<WheelsPivotDescriptor>().Length == 1;
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponentInChildren<WheelsPivotDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}

/*
 * Keeps the Y position of plate and wheel pivot descriptors under a cargo object in step across
 * peers. The authority owner sends the first pivot's Y for each descriptor by index, and the
 * server relays it. Other clients build a PlateCreator or a WheelPivotCreator to match the
 * descriptor's type, write the value to all of its pivots and apply the settings. A counter stops
 * the handling once as many messages as there are descriptors have been applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class OptionalCargoSync : NetAuthorityBehaviour
{
    public List<VehicleTextureDescriptor> _descriptors;
    public PlateCreator _plateCreator;
    public WheelPivotCreator _wheelPivotcreator;
    /// <summary>
    /// This counts applied messages, not distinct indices, so a repeated index also moves it toward
    /// _descriptors.Count.
    /// </summary>
    private int initialized = 0;

    protected override void NetUpdate()
    {
        if (_descriptors.Count > 0)
        {
            for (var i = 0; i < _descriptors.Count; i++)
            {
                CmdBroadcast(i, _descriptors[i].TransformPivots[0].ObjectPositionY);
            }
        }
    }

    [Command(channel = 3)]
    private void CmdBroadcast(int index, int currentPos)
    {
        if (!IsValidIndex(index))
            return;
        Rpc(index, currentPos);
    }

    [ClientRpc(channel = 3)]
    private void Rpc(int index, int value)
    {
        if (hasAuthority || initialized == _descriptors.Count)
            return;
        if (!IsValidIndex(index))
            return;
        if((_descriptors[index]) is PlateDescriptor)
        {
            // Each message creates a new creator and replaces the one held in this field, so only
            // the latest plate creator and the latest wheel creator are kept.
            _plateCreator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(_descriptors[index].gameObject);
            _plateCreator.InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
            _plateCreator.Descriptor.TransformPivots[0].ObjectPositionY = value;
            foreach (var stair in _plateCreator.Descriptor.TransformPivots)
                stair.ObjectPositionY = value;
            _plateCreator.SetSettings();
        }
        else if ((_descriptors[index]) is WheelsPivotDescriptor)
        {
            _wheelPivotcreator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(_descriptors[index].gameObject);
            _wheelPivotcreator.InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
            _wheelPivotcreator.Descriptor.TransformPivots[0].ObjectPositionY = value;
            foreach (var stair in _wheelPivotcreator.Descriptor.TransformPivots)
                stair.ObjectPositionY = value;
            _wheelPivotcreator.SetSettings();
        }
        // The counter also advances when the descriptor is neither a plate descriptor nor a wheel
        // pivot descriptor.
        initialized++;
    }

    private bool IsValidIndex(int index)
    {
        return _descriptors != null && index >= 0 && index < _descriptors.Count;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponentsInChildren<PlateDescriptor>(true))
            && ObjectUtil.IsNotNull(GetComponentsInChildren<WheelsPivotDescriptor>(true))
            && ObjectUtil.IsNotNull(GetComponent<CargoDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptors = new List<VehicleTextureDescriptor>();
        _descriptors.AddRange(GetComponentsInChildren<VehicleTextureDescriptor>(true));
        // Descriptors that sit on an object with a CargoDescriptor are dropped, and i-- re-checks
        // the slot that the removal shifted down. For example, with [cargo, plate, wheel], the
        // cargo entry at 0 is removed, i returns to 0 and the plate is checked next.
        for(int i = 0; i < _descriptors.Count; i++)
        {
            if (ObjectUtil.IsNotNull(_descriptors[i].GetComponent<CargoDescriptor>()))
            {
                _descriptors.Remove(_descriptors[i]);
                i--;
            }
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void OnDestroy()
    {
    }
}

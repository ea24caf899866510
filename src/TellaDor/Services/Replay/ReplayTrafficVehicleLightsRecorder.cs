/*
 * Records a traffic vehicle's six light flags. Five of them (position/dips, brakes, both blinkers
 * and emergency) are read from the chassis renderer's property block. Slot 4 holds the active
 * state of the dip-light clone. ShouldAddRecorder must run first, because it caches the descriptor
 * that every other method uses. After the first frame nothing is recorded until the clone exists;
 * from then on, a new snapshot is written whenever any flag differs from the last written one.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Capacity 6 fixes the number of slots that Init fills. The same list is overwritten on
        /// every read and handed to each new ReplayMultipleBoolData.
        /// </summary>
        private List<bool> tempData = new List<bool>(6);

        private SMKTrafficVehicleGraphicsDescriptor descriptor;
        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_LIGHTS;
	
        private ReplayMultipleBoolData currentStatus;
        private bool _initialized;
    
        protected override void Init()
        {
            // The loop runs to Capacity because Count is still zero here. It leaves six false
            // slots, and slot 4 keeps its false until a clone is found.
            for (int i = 0; i < tempData.Capacity; i++)
            {
                tempData.Add(false);
            }
            // The block must exist before GetCurrentStatus, which reads the renderer's properties
            // into it.
            materialPropertyBlock = new MaterialPropertyBlock();
            currentStatus = GetCurrentStatus();
        }

        private MaterialPropertyBlock materialPropertyBlock;

        protected override void WriteDefaultData()
        {
            // Written as a short header that the player reads back as the length of every recorded
            // array.
            Writer.Write((short) currentStatus.Status.Count);
        }

        protected override void DoRecord()
        {
            // Replaces the comparison baseline with the values just written.
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The first frame is always recorded, before any check on the clone.
            if(FirstFrame)
                return FirstFrame;
        
            // Once the clone exists, _initialized stays set, and change detection runs from then
            // on.
            if (!_initialized && descriptor.DipLightClone)
            {
                _initialized = true;
            }

            if (!_initialized)
                return false;
        
            return AnyLightHasChanged();
        }
	
        protected override void Dispose()
        {
            tempData.Clear();
            tempData = null;
            materialPropertyBlock.Clear();
            materialPropertyBlock = null;
            base.Dispose();
        }
	
        private bool AnyLightHasChanged()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            // A mismatch in any of the four shader flags returns true at once. Only when all four
            // match are slot 4 and emergency checked.
            if (currentStatus.Status[0]== ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips") &&
                currentStatus.Status[1]== ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes") &&
                currentStatus.Status[2]== ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker") &&
                currentStatus.Status[3]== ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker"))
            {
                // Index 4 is compared with the clone's active state while the clone exists.
                if(ObjectUtil.IsNotNull(descriptor.DipLightClone) && currentStatus.Status[4] != descriptor.DipLightClone.activeSelf)
                    return true;
                return currentStatus.Status[5] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Emergency");
            }
            return true;
        }

        private ReplayMultipleBoolData GetCurrentStatus()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            tempData[0]= ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips");
            tempData[1]= ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes");
            tempData[2]= ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker");
            tempData[3]= ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker");
            // Without a clone, slot 4 keeps the value it last held, which is false from Init.
            if (ObjectUtil.IsNotNull(descriptor.DipLightClone))
            {
                tempData[4] = descriptor.DipLightClone.activeSelf;
            }
            tempData[5]= ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Emergency");
            return new ReplayMultipleBoolData(tempData);
        }

        public override bool ShouldAddRecorder()
        {
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Also caches the descriptor that Init and the other methods use. A descriptor without
            // a DipLight gets no recorder.
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.DipLight);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
        }
    }
}

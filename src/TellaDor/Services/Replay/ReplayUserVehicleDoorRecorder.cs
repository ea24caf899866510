using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the door meshes (children named "Door_0...") of every door animator, writing a frame
    /// whenever one of them moves.
    /// </summary>
    public class ReplayUserVehicleDoorRecorder : ReplayBaseRecorder
    {
        private List<Transform> doors;
        private ReplayMultipleTransformData data;

        public override RecorderID ID => RecorderID.USERVEHICLE_DOOR;

        protected override void Init()
        {
            // This order sets the index order in the recorded data; the player builds the same list.
            doors = ReplayUserVehicleDoorPlayer.GetDoorMeshes(GetComponent<DoorsHandler>());
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)doors.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(doors);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.AnyHasMoved(doors) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DoorsHandler>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }
    }
}

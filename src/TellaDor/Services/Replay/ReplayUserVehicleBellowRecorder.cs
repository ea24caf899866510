/*
 * Records the position and rotation of every direct child of the "root" transform, on objects that
 * have a BellowsDescriptor. The child count is written as a header that the player reads back as
 * its entry count. A snapshot of all children is written whenever any of them has moved.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleBellowRecorder : ReplayBaseRecorder
    {
       private List<Transform> bellows = new List<Transform>();
       private ReplayMultipleTransformData data;
       private ReplayMultipleTransformData lastCompared;

        public override RecorderID ID => RecorderID.USERVEHICLE_BELLOW;

        protected override void Init()
        {
            foreach (Transform trans in transform.FindChildByName("root"))
            {
                bellows.Add(trans);
            }
            data = new ReplayMultipleTransformData(bellows);
            lastCompared = new ReplayMultipleTransformData(bellows);
        }

        protected override void WriteDefaultData()
        {
            // Written as a short, matching the player's ReadInt16.
            Writer.Write((short) bellows.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(bellows);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Unlike the transform recorders, this has no FirstFrame term; recording depends only
            // on movement.
            return ReplayUtils.AnyHasMoved(bellows);
        }
    
        public override bool ShouldAddRecorder()
        {
            // Both checks are needed, because Init and the player enumerate the children of the
            // "root" child.
            return ObjectUtil.IsNotNull(GetComponent<BellowsDescriptor>()) && ObjectUtil.IsNotNull(transform.FindChildByName("root"));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 4000;
        }
    }
}

/*
 * Records when a crossing entity stops: a false flag on the first frame, a true flag the first
 * time the entity reports Stop, and nothing otherwise.
 */
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayCrossingEntityRecorder : ReplayBaseRecorder
    {
        private CrossingEntityMovement crossingEntityMovement;
        private bool stop;
        private  DataTypes.ReplayBoolData data, nextData;
        
        public override RecorderID ID => RecorderID.CROSSING_ENTITY_ANIMATOR;
        
        protected override void Init()
        {
            crossingEntityMovement = GetComponent<CrossingEntityMovement>();
            data = new DataTypes.ReplayBoolData(false);
            nextData = new DataTypes.ReplayBoolData(false);
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            // nextData is replaced only in HasToRecord, so it holds false until the stop is
            // detected.
            data = nextData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Frame 0 writes false; if Stop first becomes true at frame 120, that frame writes
            // true and the stop flag keeps later frames from writing again.
            if (FirstFrame) return FirstFrame;
                
            if (!stop && crossingEntityMovement.Stop)
            {
                nextData = new DataTypes.ReplayBoolData(true);
                stop = true;
                return true;
            }
            
            return false;
            
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<CrossingEntityMovement>());
        }
        
    }
}

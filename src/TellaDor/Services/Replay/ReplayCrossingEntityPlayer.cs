/*
 * Replays a crossing entity's recorded stop: each played frame reads a stored flag and stops the
 * entity's animation when the flag is set. No default data is read, matching the recorder, which
 * writes none.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayCrossingEntityPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        [Inject]
        private ISceneReplayService replayService;
        private CrossingEntityMovement crossingEntityMovement;
        private ReplayBoolData data;

        public override void InitPlayer()
        {
            crossingEntityMovement = GetComponent<CrossingEntityMovement>();
            data = new ReplayBoolData();
        }
        
        public override void LoadDefaultData(BinaryReader reader){ }

        public override void Play(int index)
        {
            data = RecordData.Get(index);
            // A false flag leaves the animation running; nothing here restarts it.
            if (data.Status)
            {
                crossingEntityMovement.StopAnimation();   
            }
        }
    }
}

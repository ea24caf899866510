using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Places the vehicle's ramp where it was recorded.
    /// </summary>
    public class ReplayRampPlayer : ReplayBasePlayer<ReplayTransformData>
    {
        private Transform ramp;

        public override void InitPlayer()
        {
            // The ramp comes from the descriptor, which may be a child of this object or
            // elsewhere.
            ramp = GetComponent<RampDescriptor>().ramp;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            ReplayTransformData data = RecordData.Get(index);
            ramp.position = data.Position;
            // World position and Euler angles are set directly, as the recorder read them.
            ramp.eulerAngles = data.Rotation;
        }
    }
}

using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Player of the motorbike recorder: turns the handlebar to its recorded local rotation.
    /// </summary>
    public class ReplayUserVehicleHandleBar : ReplayBasePlayer<ReplayRotationData>
    {
        private Transform handlebar;

        public override void InitPlayer()
        {
            handlebar = GetComponent<HandlebarDescriptor>().handlebar;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            handlebar.localRotation = RecordData.Get(index).Rotation;
        }
    }
}

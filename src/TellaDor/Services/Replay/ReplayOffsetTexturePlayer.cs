/*
 * Sets up, in Replay mode, the offset texture creator for the first OffsetTextureDescriptor found
 * under this object. Play and LoadDefaultData do nothing, so no recorded values are applied.
 */
using System.IO;

using TellaDor.Graphics;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayOffsetTexturePlayer : ReplayBasePlayer<ReplayMultipleFloatData> {
        public override void InitPlayer() {
            DescriptorCreators<OffsetTextureDescriptor, OffsetTextureCreator>.Create(GetComponentInChildren<OffsetTextureDescriptor>().gameObject).InitializeCreator(Mode.Replay);
        }

        public override void Play(int index) { }

        public override void LoadDefaultData(BinaryReader reader) { }
    }
}

using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Fits or removes the snow chains as recorded; the chains show or hide their visuals
    /// themselves.
    /// </summary>
    public class ReplayUserVehicleChainsPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        private Chains chains;

        public override void InitPlayer()
        {
            chains = GetComponent<Chains>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            chains.EnabledChains = RecordData.Get(index).Status;
        }
    }
}

/*
 * Snapshots a traffic vehicle's particle effect: its start lifetime, its emission flag and its
 * GoEnabled flag. Write emits a 4-byte StartLifeTime followed by two one-byte booleans, six bytes
 * in all, and Read takes them back in that same order.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTrafficVehicleParticle : ReplayBaseData
    {
        public float StartLifeTime { get; private set; }
        public bool EmissionEnabled { get; private set; }
        public bool GoEnabled { get; private set; }

        public ReplayTrafficVehicleParticle() { }

        public ReplayTrafficVehicleParticle(bool emissionEnabled, float startLifeTime, bool goEnabled)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            GoEnabled = goEnabled;
        }

        public override void Read(BinaryReader reader)
        {
            StartLifeTime = reader.ReadSingle();
            EmissionEnabled = reader.ReadBoolean();
            GoEnabled = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(StartLifeTime);
            writer.Write(EmissionEnabled);
            writer.Write(GoEnabled);
        }

        /// <summary>
        /// Equality checks StartLifeTime through MathUtils.AreEquals and then EmissionEnabled;
        /// GoEnabled takes no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayTrafficVehicleParticle ed = obj as ReplayTrafficVehicleParticle;

            if (!MathUtils.AreEquals(this.StartLifeTime, ed.StartLifeTime))
                return false;

            if (this.EmissionEnabled != ed.EmissionEnabled)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {

        }
    }
}

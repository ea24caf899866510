/*
 * Snapshots one particle system for replay in one of two shapes, chosen by IsDynamic. Both shapes
 * share EmissionEnabled, IsEmitting, IsDynamic and StartLifeTime. The dynamic shape adds
 * StartColor and MaterialName, and the static shape adds GoEnabled. Write emits the flag before
 * the shape-specific fields and Read checks it to know which fields follow, so the two methods
 * must keep the same order; Equals follows the same split.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayParticleSystemData : ReplayBaseData
    {
        public float StartLifeTime { get; private set; }
        public bool EmissionEnabled { get; private set; }
        public bool GoEnabled { get; private set; }
        public bool IsEmitting { get; private set; }
        public float StartColor { get; private set; }
        public float StartSpeed { get; private set; }
        public float StartSize { get; private set; }
        public string MaterialName { get; private set; }
        public bool IsDynamic { get; private set; }

        public ReplayParticleSystemData() { }

        /// <summary>
        /// Dynamic shape: isDynamic defaults to true and GoEnabled stays false.
        /// </summary>
        public ReplayParticleSystemData(bool emissionEnabled, float startLifeTime, bool isEmitting, float startColor, float startSpeed, float startSize, string materialName, bool isDynamic = true)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            IsEmitting = isEmitting;
            StartColor = startColor;
            MaterialName = materialName;
            StartSpeed = startSpeed;
            StartSize = startSize;
            IsDynamic = isDynamic;
        }

        /// <summary>
        /// Static shape: isDynamic defaults to false, and colour, speed, size and material stay at
        /// their defaults.
        /// </summary>
        public ReplayParticleSystemData(bool emissionEnabled, float startLifeTime, bool goEnabled, bool isEmitting, bool isDynamic = false)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            GoEnabled = goEnabled;
            IsEmitting = isEmitting;
            IsDynamic = isDynamic;
        }

        public override void Read(BinaryReader reader)
        {
            EmissionEnabled = reader.ReadBoolean();
            IsEmitting = reader.ReadBoolean();
            // IsDynamic is read before the shape-specific fields because it decides which of them
            // come next.
            IsDynamic = reader.ReadBoolean();
            StartLifeTime = reader.ReadSingle();

            // A dynamic entry's stream holds StartColor as a float and MaterialName as a
            // length-prefixed string; StartSpeed and StartSize keep whatever values they had
            // before Read.
            if (IsDynamic)
            {
                StartColor = reader.ReadSingle();
                MaterialName = reader.ReadString();
            }
            else
            {
                GoEnabled = reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(EmissionEnabled);
            writer.Write(IsEmitting);
            writer.Write(IsDynamic);
            // Stream order is three one-byte booleans, then the 4-byte StartLifeTime, then the
            // shape's extras, so a static entry takes 8 bytes in all.
            writer.Write(StartLifeTime);

            if (IsDynamic)
            {
                writer.Write(StartColor);
                // BinaryWriter.Write(string) needs a non-null value, so a dynamic entry must carry
                // a MaterialName.
                writer.Write(MaterialName);
            }
            else
            {
                writer.Write(GoEnabled);
            }
        }

        /// <summary>
        /// Float fields are compared with MathUtils.AreEquals, and the shape branch follows this
        /// instance's IsDynamic.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayParticleSystemData ed = obj as ReplayParticleSystemData;

            if (this.EmissionEnabled != ed.EmissionEnabled)
                return false;

            if (this.IsEmitting != ed.IsEmitting)
                return false;

            if (!MathUtils.AreEquals(this.StartLifeTime, ed.StartLifeTime))
                return false;

            // Dynamic records compare colour and material; static records compare GoEnabled.
            if (this.IsDynamic)
            {
                if (!MathUtils.AreEquals(this.StartColor, ed.StartColor))
                    return false;

                if (!this.MaterialName.Equals(ed.MaterialName))
                    return false;
            }
            else if (this.GoEnabled != ed.GoEnabled)
            {
                return false;
            }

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

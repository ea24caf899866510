/*
 * Stores a Transform's local scale for replay as three full 4-byte floats, x then y then z, so the
 * value round-trips exactly through Write and Read; equality uses Vector3's == operator.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTransformScaleData : ReplayBaseData
    {
        public Vector3 Scale { get; set; }

        public ReplayTransformScaleData() { }

        public ReplayTransformScaleData(Transform transform) 
        {
            // localScale is relative to the parent, not the world scale.
            Scale = transform.localScale;
        }

        public ReplayTransformScaleData(Vector3 scale)
        {
            Scale = scale;
        }

        public override void Read(BinaryReader reader)
        {
            float px = reader.ReadSingle();
            float py = reader.ReadSingle();
            float pz = reader.ReadSingle();

            Scale = new Vector3(px, py, pz);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Scale.x);
            writer.Write(Scale.y);
            writer.Write(Scale.z);
        }

        public override bool Equals(object obj)
        {
            if ((obj as ReplayTransformScaleData).Scale != this.Scale)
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

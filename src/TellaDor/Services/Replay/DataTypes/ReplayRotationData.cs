/*
 * Stores a local rotation quaternion for replay, compressing each component to a 16-bit integer
 * that holds hundredths. Write scales by 100 and truncates, and Read divides by 100, so values
 * keep two decimal places and round toward zero: 0.7071 is written as 70 and read back as 0.70.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayRotationData : ReplayBaseData
    {
        public Quaternion Rotation { get; set; }

        public ReplayRotationData() { }

        public ReplayRotationData(Transform transform) 
        {
            // Captures localRotation, which is relative to the parent rather than the world
            // rotation.
            Rotation = transform.localRotation;
        }

        public ReplayRotationData(Quaternion rotation)
        {
            Rotation = rotation;
        }

        public override void Read(BinaryReader reader)
        {
            float x = reader.ReadInt16() / 100f;
            float y = reader.ReadInt16() / 100f;
            float z = reader.ReadInt16() / 100f;
            float w = reader.ReadInt16() / 100f;
            // The quaternion is rebuilt as read, without renormalising.
            Rotation = new Quaternion(x, y, z, w);
        }

        /// <summary>
        /// Components are cast to signed shorts, matching Read, so a negative component
        /// such as -0.5 returns as -0.5.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)(Rotation.x * 100f));
            writer.Write((short)(Rotation.y * 100f));
            writer.Write((short)(Rotation.z * 100f));
            writer.Write((short)(Rotation.w * 100f));
        }

        public override bool Equals(object obj)
        {
            // Uses Unity's Quaternion == operator, which compares by closeness of the dot product
            // rather than exact components.
            if ((obj as ReplayRotationData).Rotation != this.Rotation)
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

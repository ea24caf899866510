/*
 * Records a Unity Color and leaves its byte layout to BinaryStreamUtils, so Read and Write must
 * keep using that same pair. Equals tests the channels r, g, b and a in turn with
 * MathUtils.AreEquals and stops at the first mismatch.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayColorData : ReplayBaseData
    {
        /// <summary>
        /// This is a public field, unlike the private-setter properties of most data types here, so
        /// callers can change the colour after construction.
        /// </summary>
        public Color Value;

        public ReplayColorData()
        { }

        public ReplayColorData(Color value)
        {
            Value = value;
        }

        public override void Read(BinaryReader reader)
        {
            Value = BinaryStreamUtils.ReadColor(reader);
        }

        public override void Write(BinaryWriter writer)
        {
           BinaryStreamUtils.Write(writer, Value);
        }

        public override bool Equals(object obj)
        {
            ReplayColorData castObj = obj as ReplayColorData;

            if (!MathUtils.AreEquals(castObj.Value.r, Value.r))
            {
                return false;
            }

            if (!MathUtils.AreEquals(castObj.Value.g, Value.g))
            {
                return false;
            }

            if (!MathUtils.AreEquals(castObj.Value.b, Value.b))
            {
                return false;
            }

            if (!MathUtils.AreEquals(castObj.Value.a, Value.a))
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

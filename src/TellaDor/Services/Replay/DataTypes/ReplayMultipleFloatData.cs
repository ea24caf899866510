/*
 * Records a fixed-length list of floats as length four-byte values with no count prefix, so
 * readers must be built with the writer's count. Equals allows small differences through
 * MathUtils.AreEquals. Interpolate blends each element with Mathf.Lerp into a new instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleFloatData : ReplayBaseData
    {
        /// <summary>
        /// Fixed by the constructor. Read, Write, Equals and Interpolate all loop up to this value
        /// rather than to Status.Count.
        /// </summary>
        private int length;

        public List<float> Status { get; private set; }

        public ReplayMultipleFloatData()
        { }
        public ReplayMultipleFloatData(int count)
        {
            length = count;

            // Capacity is reserved and every slot prefilled with 0 so Read can assign by index.
            Status = new List<float>(length);

            for (int i = 0; i < length; i++)
            {
                Status.Add(0);
            }
        }
        public ReplayMultipleFloatData(List<float> status)
        {
            // Keeps the caller's list reference, so edits to that list affect this record.
            Status = status;
            length = status.Count;
        }
        public ReplayMultipleFloatData(params float[] values)
        {
            // ToList copies the array, so the record does not change if the caller later edits the
            // array.
            Status = values.ToList();
            length = values.Length;
        }
        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                Status[i] = reader.ReadSingle();
            }
        }
        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
            {
                writer.Write(Status[i]);
            }
        }
        public override bool Equals(object obj)
        {
            ReplayMultipleFloatData castObj = obj as ReplayMultipleFloatData;

            if (ObjectUtil.IsNull(castObj))
            {
                return false;
            }

            if (castObj.length != length)
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                if (!MathUtils.AreEquals(castObj.Status[i], Status[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            // The element count follows baseData, so nextData needs at least as many entries.
            // frameDistance is not checked here, so blending happens for any gap; for example, [0,
            // 10] to [4, 20] at time 0.5 gives [2, 15].
            List<float> replayMultipleFloatData = new List<float>();

            ReplayMultipleFloatData castBaseData = baseData as ReplayMultipleFloatData;
            ReplayMultipleFloatData castNextData = nextData as ReplayMultipleFloatData;

            for (int i = 0; i < castBaseData.length; i++)
            {
                replayMultipleFloatData.Add(Mathf.Lerp(castBaseData.Status[i], castNextData.Status[i], time));
            }

            return new ReplayMultipleFloatData(replayMultipleFloatData);
        }

        public override void Clear()
        {
            // After this, Status is null while length keeps its old value.
            Status.Clear();
            Status = null;
        }
    }
}

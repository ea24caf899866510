/*
 * Holds a flat list of ints as a replay record whose stream form is length 32-bit values with no
 * count prefix. The count is fixed at construction. The int constructor pre-fills that many zeros
 * so Read can assign by index, the List constructor adopts the caller's list, and the params
 * constructor copies the values into a new list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleIntData : ReplayBaseData
    {
        int length = 0;

        public List<int> Status { get; private set; }

        public ReplayMultipleIntData()
        {

        }

        /// <summary>
        /// A single int argument picks this constructor over the params one, because C# prefers a
        /// normal-form match; new ReplayMultipleIntData(3) yields three zeros, not the single value
        /// 3.
        /// </summary>
        public ReplayMultipleIntData(int count)
        {
            length = count;
            Status = new List<int>(length);

            for (int i = 0; i < length; i++)
            {
                Status.Add(0);
            }
        }

        public ReplayMultipleIntData(List<int> status)
        {
            Status = status;
            length = status.Count;
        }

        public ReplayMultipleIntData(params int[] values)
        {
            Status = values.ToList();
            length = values.Length;
        }

        public override void Read(BinaryReader reader)
        {
            // Read overwrites existing slots by index, so Status must already hold length entries.
            for (int i = 0; i < length; i++)
            {
                Status[i] = reader.ReadInt32();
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
            ReplayMultipleIntData replayMultipleIntData = obj as ReplayMultipleIntData;

            if (ObjectUtil.IsNull(replayMultipleIntData))
                return false;

            // Lengths are compared first so the element loop stays within both lists.
            if (replayMultipleIntData.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!replayMultipleIntData.Status[i].Equals(Status[i]))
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
            if (Status != null)
            {
                Status.Clear();
                Status = null;
            }
        }
    }
}

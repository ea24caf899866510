/*
 * Records a fixed-length list of flags with no length stored in the stream. Read and Write each
 * handle exactly length bytes, so the reading instance must be built with the same count the
 * writer had. Equals checks that the other object is the same type and length, then compares the
 * flags in order.
 */
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleBoolData : ReplayBaseData
    {
        /// <summary>
        /// Set only by the constructors. Clear leaves it unchanged even though it sets Status to
        /// null.
        /// </summary>
        int length;

        public List<bool> Status { get; private set; }

        public ReplayMultipleBoolData()
        { }

        public ReplayMultipleBoolData(int count)
        {
            length = count;

            // The count constructor prefills false values so Read can assign by index; for
            // example, count 3 gives [false, false, false].
            Status = new List<bool>();

            for (int i = 0; i < length; i++)
            {
                Status.Add(false);
            }
        }

        public ReplayMultipleBoolData(List<bool> status)
        {
            // Keeps the caller's list itself, so later changes to that list change this record
            // too.
            Status = status;
            length = status.Count;
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                // Overwrites existing slots instead of adding, which relies on Status already
                // holding length items.
                Status[i] = reader.ReadBoolean();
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
            ReplayMultipleBoolData castObj = obj as ReplayMultipleBoolData;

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
                if (!castObj.Status[i].Equals(Status[i]))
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

        public override void Clear()
        {
            if (ObjectUtil.IsNull(Status))
            {
                return;
            }

            Status.Clear();
            Status = null;
        }
    }
}

/*
 * Holds a jagged grid of ints as a replay record, with the row count in length and each row's size
 * in lengths. The shape must be fixed before Read, either by the int[] count constructor, which
 * makes zero-filled rows, or by the int[][] constructor, which adopts the given arrays. The
 * default constructor leaves length at 0, so its Read and Write touch nothing. The stream holds
 * only the values, row by row, with no sizes, so writer and reader need the same shape.
 */
using System;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleArrayIntData : ReplayBaseData
    {
        int length = 0;
        int[] lengths;

        public int[][] Status { get; private set; }

        public ReplayMultipleArrayIntData()
        {

        }

        public ReplayMultipleArrayIntData(int[] count)
        {
            length = count.Length;
            // lengths keeps the caller's array itself, so later changes to count change the shape
            // this record reads and writes.
            lengths = count;
            Status = new int[length][];

            for (int i = 0; i < length; i++)
            {
                Status[i] = new int[lengths[i]];
            }
        }

        public ReplayMultipleArrayIntData(int[][] status)
        {
            // The caller's arrays are adopted, not copied, so writes through Status reach them.
            Status = status;
            length = status.Length;
            lengths = new int[length];

            for (int i = 0; i < length; i++)
            {
                lengths[i] = Status[i].Length;
            }
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < lengths[i]; j++)
                {
                    Status[i][j] = reader.ReadInt32();
                }
            }
        }

        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < lengths[i]; j++)
                {
                    writer.Write(Status[i][j]);
                }
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleArrayIntData replayMultipleArrayIntData = obj as ReplayMultipleArrayIntData;

            if (ObjectUtil.IsNull(replayMultipleArrayIntData))
                return false;

            // Only the row count is checked before the loop; each row is walked using this
            // instance's lengths, so rows sized {2,3} compare five values.
            if (replayMultipleArrayIntData.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < lengths[i]; j++)
                {
                    if (!replayMultipleArrayIntData.Status[i][j].Equals(Status[i][j]))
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
            // Clear drops the rows and the outer array but keeps length and lengths.
            if (Status != null)
            {
                for (int i = 0; i < length; i++)
                {
                    Status[i] = null;
                }

                Status = null;
            }
        }
    }
}

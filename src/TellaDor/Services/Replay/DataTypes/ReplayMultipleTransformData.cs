/*
 * Groups a fixed number of position-and-rotation snapshots into one replay record and can blend
 * two such records. Entries come from live Transforms, from one shared position and rotation
 * repeated count times, or as blanks for Read to fill; Write streams each entry in order.
 * Interpolate walks the entries of two records in parallel and hands each pair to
 * ReplayTransformData.Interpolate, then builds a fresh record from the results.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleTransformData : ReplayBaseData
    {
        int length = 0;
        public List<ReplayTransformData> Transforms = new List<ReplayTransformData>();

        public ReplayMultipleTransformData()
        {

        }

        public ReplayMultipleTransformData(int count)
        {
            length = count;
            Transforms = new List<ReplayTransformData>(length);

            for (int i = 0; i < length; i++)
            {
                Transforms.Add(new ReplayTransformData());
            }
        }

        /// <summary>
        /// Chains to the count constructor, then snapshots each Transform's world position and
        /// Euler angles as they are at this moment.
        /// </summary>
        public ReplayMultipleTransformData(List<Transform> transforms) 
            : this(transforms.Count)
        {
            for (int i = 0; i < length; i++)
            {
                Transforms[i] = new ReplayTransformData(transforms[i]);
            }
        }

        /// <summary>
        /// Every entry gets its own ReplayTransformData holding the same position and rotation.
        /// </summary>
        public ReplayMultipleTransformData(Vector3 position, Vector3 rotation, int count)
            : this(count)
        {
            for (int i = 0; i < length; i++)
            {
                Transforms[i] = new ReplayTransformData(position, rotation);
            }
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                Transforms[i].Read(reader);
            }
        }

        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayTransformData ed in Transforms)
            {
                ed.Write(writer);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleTransformData replayMultipleTransformData = obj as ReplayMultipleTransformData;

            if (ObjectUtil.IsNull(replayMultipleTransformData))
                return false;

            if (replayMultipleTransformData.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!replayMultipleTransformData.Transforms[i].Equals(Transforms[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The entry count comes from baseData, so nextData must hold at least that many entries;
        /// time and frameDistance pass unchanged to each pair.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            List<ReplayTransformData> interpolated = new List<ReplayTransformData>();

            ReplayMultipleTransformData from = baseData as ReplayMultipleTransformData;
            ReplayMultipleTransformData to = nextData as ReplayMultipleTransformData;

            for (int i = 0; i < from.length; i++)
            {
                interpolated.Add(from.Transforms[i].Interpolate(from.Transforms[i], to.Transforms[i], time, frameDistance) as ReplayTransformData);
            }

            // The result gets its own copy of the interpolated list through the Transforms
            // initializer.
            ReplayMultipleTransformData newData = new ReplayMultipleTransformData()
            {
                Transforms = new List<ReplayTransformData>(interpolated)
            };

            return newData;
        }

        public override void Clear()
        {
            Transforms.Clear();
            Transforms = null;
        }
    }
}

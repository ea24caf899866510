/*
 * Records which animation state a passenger is in, by its full path hash, so that replay can
 * restore it. Only the hash travels through Read and Write. fixedTime is produced by Interpolate
 * as an offset into the state and stays at its constructed value on a record filled by Read.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayPassengerAnimationData : ReplayBaseData
    {
        public int fullPathHash;
        public float fixedTime;

        public ReplayPassengerAnimationData() { }
        public ReplayPassengerAnimationData(int hash, float fixedTime = 0f)
        {
            this.fullPathHash = hash;
            this.fixedTime = fixedTime;
        }

        public override void Read(BinaryReader reader)
        {
            fullPathHash = reader.ReadInt32();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(fullPathHash);
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float ratio, int frameDistance)
        {
            ReplayPassengerAnimationData from = baseData as ReplayPassengerAnimationData;
            // The offset grows with how far playback is between frames: with fixedDeltaTime 0.02,
            // frameDistance 5 and ratio 0.5 it is 0.02 * 5 * 0.5 = 0.05 s; nextData is not used.
            float newTime = Time.fixedDeltaTime * frameDistance * ratio;
            return new ReplayPassengerAnimationData(from.fullPathHash, newTime);
        }

        public override void Clear()
        {

        }

        public override bool Equals(object obj)
        {
            ReplayPassengerAnimationData passenger = obj as ReplayPassengerAnimationData;

            // Only the hash decides equality; fixedTime is ignored.
            if (passenger.fullPathHash != this.fullPathHash)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

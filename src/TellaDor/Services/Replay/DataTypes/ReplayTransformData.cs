/*
 * Snapshots a world position and Euler rotation for replay and blends between two snapshots.
 * Positions travel as full floats, while rotations are passed through MathUtils.To360Limit and
 * stored in hundredths as unsigned 16-bit values. Interpolate handles short gaps itself and passes
 * longer ones to the base class. LerpPosition keeps large jumps from being smeared across frames.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTransformData : ReplayBaseData
    {
        /// <summary>
        /// Largest distance, in world units, that LerpPosition will blend across; farther moves
        /// hold the current position.
        /// </summary>
        const float Tolerance = 10f;

        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }

        public ReplayTransformData() { }

        public ReplayTransformData(Transform transform)
        {
            Position = transform.position;
            Rotation = transform.eulerAngles;
        }

        public ReplayTransformData(Vector3 position, Vector3 rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public override void Read(BinaryReader reader)
        {
            float px = reader.ReadSingle();
            float py = reader.ReadSingle();
            float pz = reader.ReadSingle();
            // Unsigned reads give angles from 0 to 655.35 in hundredths, matching the ushort
            // encoding in Write.
            float rx = reader.ReadUInt16() / 100f;
            float ry = reader.ReadUInt16() / 100f;
            float rz = reader.ReadUInt16() / 100f;

            Position = new Vector3(px, py, pz);
            Rotation = new Vector3(rx, ry, rz);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Position.x); 
            writer.Write(Position.y);
            writer.Write(Position.z);
            // An angle of 45.678 becomes 4567 and reads back as 45.67; the ushort cast needs the
            // limited angle times 100 to lie within 0..65535.
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.x) * 100f));
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.y) * 100f));
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.z) * 100f));
        }

        public override bool Equals(object obj)
        {
            ReplayTransformData rData = obj as ReplayTransformData;
            // Unity's Vector3 == tolerates tiny differences, so nearly equal snapshots compare
            // equal.
            if (rData.Position != this.Position)
                return false;
            if (rData.Rotation != this.Rotation)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float currentTime, int frameDistance)
        {
            // Gaps longer than the base class's interpolationLimit frames are not blended here.
            if (frameDistance > interpolationLimit)
                return base.Interpolate(baseData, nextData, currentTime, frameDistance);

            ReplayTransformData fromData = baseData as ReplayTransformData;
            ReplayTransformData toData = nextData as ReplayTransformData;
 
            // Position and rotation both blend with currentTime as the fraction between the two
            // snapshots; rotation goes through MathUtils.LerpRotation.
            Vector3 newPosition = LerpPosition(fromData.Position, toData.Position, currentTime);
            Vector3 newRotation = MathUtils.LerpRotation(fromData.Rotation, toData.Rotation, currentTime);
 
            return new ReplayTransformData(newPosition, newRotation);
        }

        Vector3 LerpPosition(Vector3 currentPosition, Vector3 nextPosition, float time)
        {
            // A snapshot at the exact origin stays at the origin instead of blending toward the
            // next one.
            if (currentPosition.Equals(Vector3.zero))
                return Vector3.zero;

            // A jump over Tolerance, such as 12 units, returns the current position unchanged; a
            // 4-unit move with time 0.25 lands 1 unit along.
            if (Mathf.Abs(Vector3.Distance(currentPosition, nextPosition)) > Tolerance)
                return currentPosition;

            return Vector3.Lerp(currentPosition, nextPosition, time);
        }

        public override void Clear()
        {

        }
    }
}

/*
 * Snapshots one traffic light's type, id, timer and X rotation for replay. All four values travel
 * as 16-bit integers in the order type, id, time, rotation. Read and Write must stay aligned, and
 * each int must fit in -32768..32767 to survive the round trip.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTrafficLightData : ReplayBaseData
    {
        public TSTrafficLight.LightType LightType { get; set; }
        public int TrafficLightId { get; private set; }
        public int CurrentTime { get; set; }
        public int RotX { get; set; }

        public ReplayTrafficLightData() { }

        public ReplayTrafficLightData(TSTrafficLight.LightType lightType, int trafficLightId, int currentTime, int rotX)
        {
            LightType = lightType;
            TrafficLightId = trafficLightId;
            CurrentTime = currentTime;
            RotX = rotX;
        }

        public override void Read(BinaryReader reader)
        {
            LightType = (TSTrafficLight.LightType)reader.ReadInt16();
            TrafficLightId = reader.ReadInt16();
            CurrentTime = reader.ReadInt16();
            RotX = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)LightType);
            writer.Write((short)TrafficLightId);
            writer.Write((short)CurrentTime);
            writer.Write((short)RotX);
        }

        /// <summary>
        /// Equality uses only LightType and TrafficLightId, so two snapshots that differ only in
        /// CurrentTime or RotX count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayTrafficLightData td = obj as ReplayTrafficLightData;

            if (td.LightType != this.LightType)
                return false;
            if (td.TrafficLightId != this.TrafficLightId)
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

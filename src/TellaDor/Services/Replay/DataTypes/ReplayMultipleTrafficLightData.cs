/*
 * Groups a fixed number of traffic light snapshots into one replay record. The count constructor
 * pre-builds blank entries that Read fills in place, and the list constructor copies each given
 * light into a fresh entry. Write streams every entry in list order with no count prefix, so a
 * reader has to be built with the number of lights that was written.
 */
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleTrafficLightData : ReplayBaseData
    {
        int length = 0;
        public List<ReplayTrafficLightData> Lights = new List<ReplayTrafficLightData>();

        public ReplayMultipleTrafficLightData()
        {

        }

        public ReplayMultipleTrafficLightData(int count)
        {
            length = count;
            Lights = new List<ReplayTrafficLightData>(length);

            for (int i = 0; i < length; i++)
            {
                Lights.Add(new ReplayTrafficLightData());
            }
        }

        public ReplayMultipleTrafficLightData(List<ReplayTrafficLightData> lights)
            : this(lights.Count)
        {
            for (int i = 0; i < length; i++)
            {
                // Copying the four values into a new entry means later changes to the caller's
                // lights, whose LightType, CurrentTime and RotX are settable, do not reach this
                // record.
                Lights[i] = new ReplayTrafficLightData(lights[i].LightType, lights[i].TrafficLightId, lights[i].CurrentTime, lights[i].RotX);
            }
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                Lights[i].Read(reader);
            }
        }

        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayTrafficLightData ed in Lights)
            {
                ed.Write(writer);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleTrafficLightData replayMultipleTrafficLight = obj as ReplayMultipleTrafficLightData;

            if (ObjectUtil.IsNull(replayMultipleTrafficLight))
                return false;

            if (replayMultipleTrafficLight.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                // Entry equality follows ReplayTrafficLightData.Equals, which compares only type
                // and id.
                if (!replayMultipleTrafficLight.Lights[i].Equals(Lights[i]))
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
            if (ObjectUtil.IsNotNull(Lights))
            {
                Lights.Clear();
                Lights = null;
            }
        }
    }
}

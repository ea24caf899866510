/*
 * Records every scene traffic light that has a green light. It writes a snapshot of all of them on
 * the first frame, or whenever any light's on-state or timer differs from the last recorded
 * values. Init builds one ReplayTrafficLightData per light and holds the same objects in two
 * places: a list for writing and a map by _id for lookups. DoRecord refreshes these shared objects
 * in place, then writes the whole list.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.TRAFFIC_LIGHTS;

        private List<LogicTrafficLight> allTrafficLights=new List<LogicTrafficLight>();
        private List<ReplayTrafficLightData> currentStatus=new List<ReplayTrafficLightData>();
        private Dictionary<int,ReplayTrafficLightData> lightsMap = new Dictionary<int, ReplayTrafficLightData>();

        protected override void Init()
        {
            // Lights without a green light are left out here, so they are never compared or
            // written.
            allTrafficLights = FindObjectsOfType<LogicTrafficLight>().Where(tl => ObjectUtil.IsNotNull(tl.greenLight)).ToList();
            foreach (LogicTrafficLight light in allTrafficLights)
            {
                // The timer and barrier angle are truncated to int when stored.
                ReplayTrafficLightData data = new ReplayTrafficLightData(light.LightOn(),light._id, (int)light.currentTime,(int)light.barrier.transform.localRotation.eulerAngles.x);
                currentStatus.Add(data);
                lightsMap.Add(light._id,data);
            }
        }


        protected override void WriteDefaultData()
        {
            // This short header is read back by the player's LoadDefaultData as the number of
            // entries in every frame.
            Writer.Write((short) currentStatus.Count);
        }

        protected override void DoRecord()
        {
            UpdateStatus();
            // Every entry carries its own light id, and the player matches lights by that id
            // rather than by position in the list.
            new ReplayMultipleTrafficLightData(currentStatus).Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // A change in barrier rotation alone does not trigger a record. The angle is only
            // captured when a light type or timer change causes a write.
            return AnyLightHasChanged() || AnyLightTimeHasChanged() || FirstFrame;
        }

        private bool AnyLightHasChanged()
        {
            foreach (LogicTrafficLight light in allTrafficLights)
            {
                // The map indexer throws if a light's _id was not registered in Init.
                ReplayTrafficLightData data = lightsMap[light._id];
                if (light.LightOn() != data.LightType)
                {
                    return true;
                }
            }
            return false;
        }


        private bool AnyLightTimeHasChanged()
        {
            foreach (LogicTrafficLight light in allTrafficLights)
            {
                ReplayTrafficLightData data = lightsMap[light._id];
                if (light.currentTime != data.CurrentTime)
                {
                    return true;
                }
            }
            return false;
        }

        private void UpdateStatus()
        {
            foreach (LogicTrafficLight light in allTrafficLights)
            {
                ReplayTrafficLightData data = lightsMap[light._id];
                // Mutates the shared objects, so the list written next holds these values and the
                // change checks compare against them.
                data.LightType = light.LightOn();
                data.CurrentTime = (int)light.currentTime;
                data.RotX = (int)light.barrier.transform.localRotation.eulerAngles.x;
            }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }
    }
}

/*
 * Keeps perception stimuli in one list per stimulus type, built by Init through CreateCollection.
 * Each frame Update drops every stimulus that reports it should be forgotten, then updates the
 * rest. Callers add stimuli, refresh one per source, or replace a whole type, and read them back
 * filtered by type and cast to the concrete stimulus class. Destroying the component empties the
 * store and sets it to null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Perception.Stimulus;

namespace Perception
{
    public class ConsciousnessController : MonoBehaviour
    {
        /// <summary>
        /// Keys exist only after CreateCollection; until then the methods that use the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public Dictionary<StimulusBase.Type, List<StimulusBase>> stimuli = new Dictionary<StimulusBase.Type, List<StimulusBase>>();

        public void Init()
        {
            CreateCollection();
        }

        public void CreateCollection()
        {
            // Replaces any existing list, so calling it again discards every stimulus held.
            foreach (var type in EnumUtils.GetValues<StimulusBase.Type>())
            {
                stimuli[type] = new List<StimulusBase>();
            }
        }

        void Update()
        {
            foreach (var item in stimuli)
            {
                var values = item.Value;
                // Forgotten stimuli are removed before the update pass, so they are not updated
                // one more time.
                values.RemoveAll(stimulus => stimulus.ShouldBeForgotten());
                for (int i = 0; i < values.Count; i++)
                {
                    values[i].Update();
                }
            }
        }

        /// <summary>
        /// Keeps one stimulus per source: if an entry of the same type from the same source exists,
        /// its Refresh receives the new one and the new object is not stored; otherwise the new
        /// object is added.
        /// </summary>
        public void RefreshStimulus<T>(T stimulus) where T : StimulusBase
        {
            StimulusBase s = GetStimulus(stimulus.type, stimulus.Source);
            if (s.IsNotNull())
            {
                s.Refresh(stimulus);
                return;
            }

            AddStimulus(stimulus);
        }

        public void AddStimulus<T>(T stimulus) where T : StimulusBase
        {
            stimuli[stimulus.type].Add(stimulus);
        }

        /// <summary>
        /// Leaves the new stimulus as the only entry of its type.
        /// </summary>
        public void AddSingleStimulus<T>(T stimulus) where T : StimulusBase
        {
            stimuli[stimulus.type].Clear();

            AddStimulus(stimulus);
        }

        public void RemoveStimulus(StimulusBase stimulus)
        {
            stimuli[stimulus.type].Remove(stimulus);
        }

        public void RemoveStimulusBySource(StimulusBase.Type type, object source)
        {
            StimulusBase s = GetStimulus(type, source);

            if (s.IsNotNull())
                RemoveStimulus(s);
        }

        public StimulusBase GetStimulus(StimulusBase.Type type, object source)
        {
            return stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
        }

        /// <summary>
        /// A missing match stays null after the cast; a match of another class throws
        /// InvalidCastException.
        /// </summary>
        public T GetStimulus<T>(StimulusBase.Type type, object source) where T : StimulusBase
        {
            return (T)stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
        }

        /// <summary>
        /// Returns null, not an empty sequence, for an unknown type; Cast is lazy, so an element of
        /// the wrong class throws only when the result is enumerated.
        /// </summary>
        public IEnumerable<T> GetStimuliByType<T>(StimulusBase.Type type) where T : StimulusBase
        {
            if (stimuli.ContainsKey(type))
                return stimuli[type].Cast<T>();
            return null;
        }

        /// <summary>
        /// Gets all stimulus (ALL kind)
        /// </summary>
        /// <returns>All stimulus</returns>
        public IEnumerable<StimulusBase> GetAllStimuli()
        {
            // Flattens every type list lazily, in dictionary order.
            return stimuli.SelectMany(k=>k.Value);
        }

        public IEnumerable<SightStimulus> GetSightStimuli()
        {
            return GetStimuliByType<SightStimulus>(StimulusBase.Type.Sight);
        }

        public IEnumerable<BusStopStimulus> GetBusStopStimuli()
        {
            return GetStimuliByType<BusStopStimulus>(StimulusBase.Type.BusStop);
        }

        public IEnumerable<PrioritySignalStimulus> GetTrafficSignalStimuli()
        {
            return GetStimuliByType<PrioritySignalStimulus>(StimulusBase.Type.Traffic_Signal);
        }
        public IEnumerable<TrafficVehicleStimulus> GetTrafficVehicleStimuli()
        {
            return GetStimuliByType<TrafficVehicleStimulus>(StimulusBase.Type.Traffic_Vehicle);
        }

        public IEnumerable<RoadStimulus> GetTrafficRoadStimuli()
        {
            return GetStimuliByType<RoadStimulus>(StimulusBase.Type.Traffic_Road);
        }

        public IEnumerable<TrafficReservedNodeStimulus> GetTrafficNodeStimuli()
        {
            return GetStimuliByType<TrafficReservedNodeStimulus>(StimulusBase.Type.Traffic_Node);
        }

        public IEnumerable<RadarStimulus> GetRadarStimuli()
        {
            return GetStimuliByType<RadarStimulus>(StimulusBase.Type.Radar);
        }

        void OnDestroy()
        {
            DestroyStimuli();
        }

        void DestroyStimuli()
        {
            foreach (var item in stimuli)
            {
                item.Value.Clear();
            }
            stimuli.Clear();
            // After this the store is unusable, and any later call through the indexer throws
            // NullReferenceException.
            stimuli = null;
        }
    }
}

/*
 * Stimulus for a stop sign or traffic light, carrying the vehicle's progress through the
 * intersection as an IntersectionStatus. Each constructor fixes the signal type and records a
 * timestamp when the status is Seen or Finished. Update recomputes the stop and traffic-light
 * outputs. ShouldBeForgotten drops Finished stimuli at once and Seen ones after LifeTime seconds,
 * and Refresh copies type, status and timestamp from another stimulus.
 */
using UnityEngine;

namespace Perception.Stimulus
{
    public class PrioritySignalStimulus : StimulusBase
    {
        public enum IntersectionStatus
        {
            Seen,
            Doing,
            Finished,
            None
        }

        public enum SignalType
        {
            Stop,
            TrafficLight,
        }

        private const float LifeTime = 5f;

        public IntersectionStatus Status { get; private set; }
        public bool ShouldStop { get; private set; }
        public bool ShouldDoTrafficLight {get; private set;}
        public TSTrafficLight.LightType TrafficLightColor { get; private set; }

        public SignalType signalType;
        public TSTrafficLight trafficLight;

        private float finishedTimeStamp;

        public override object Source { get => signalType; }

        /// <summary>
        /// Sources match by signal type alone, so any two stop stimuli count as the same source,
        /// and so do any two traffic-light stimuli. other must be a boxed SignalType, or the cast
        /// throws.
        /// </summary>
        public override bool IsSameSource(object other)
        {
            return (SignalType)other == (SignalType)Source;
        }

        public PrioritySignalStimulus(IntersectionStatus status, Awareness.IAwareness awareBy) : base(Type.Traffic_Signal, awareBy)
        {
            signalType = SignalType.Stop;
            Status = status;
            CheckFinish();
        }


        public PrioritySignalStimulus(TSTrafficLight trafficLight, IntersectionStatus status, Awareness.IAwareness awareBy) : base(Type.Traffic_Signal, awareBy)
        {
            signalType = SignalType.TrafficLight;
            Status = status;
            this.trafficLight = trafficLight;
            CheckFinish();
        }

        /// <summary>
        /// The argument must be a PrioritySignalStimulus. Copying finishedTimeStamp gives a
        /// refreshed Seen stimulus the other object's stamp, which restarts its LifeTime window
        /// from that time.
        /// </summary>
        public override void Refresh(StimulusBase stimulus)
        {
            base.Refresh(stimulus);
            var other = stimulus as PrioritySignalStimulus;
            finishedTimeStamp = other.finishedTimeStamp;
            signalType = other.signalType;
            Status = other.Status;
        }

        /// <summary>
        /// Only Seen and Finished get a timestamp; Doing and None keep the default of 0.
        /// </summary>
        private void CheckFinish()
        {
            if(Status == IntersectionStatus.Finished || Status == IntersectionStatus.Seen)
            {
                finishedTimeStamp = Time.timeSinceLevelLoad;
            }
        }
        public override void Update()
        {
            CalculateStop();
            CalculateTrafficLight();
        }

        /// <summary>
        /// For a Stop signal, ShouldStop is set to true and nothing in this class sets it back to
        /// false; for any other type it is cleared.
        /// </summary>
        private void CalculateStop()
        {
            if(signalType != SignalType.Stop)
            {
                ShouldStop = false;
                return;
            }

            if (doSignalAffectToPerceptor())
            {
                ShouldStop = true;
            }
        }

        /// <summary>
        /// ShouldDoTrafficLight is true only for the TrafficLight type. The colour is read from the
        /// light entry at index lightToPlay, so trafficLight must be set, which only the
        /// traffic-light constructor does.
        /// </summary>
        private void CalculateTrafficLight()
        {
            if (!doSignalAffectToPerceptor())
            {
                return;
            }

            ShouldDoTrafficLight = (signalType == SignalType.TrafficLight);
            if (ShouldDoTrafficLight)
            {
                TrafficLightColor = trafficLight.lights[trafficLight.lightToPlay].lightType;
            }
        }

        private bool doSignalAffectToPerceptor()
        {
            return true;
        }


        /// <summary>
        /// Example: a Seen stimulus stamped at 12.0, with CurrentTime at 17.1, gives 5.1, which is
        /// above 5, so it is forgotten. At exactly 5.0 it is kept because the test is strict. Doing
        /// and None are never forgotten by this test.
        /// </summary>
        public override bool ShouldBeForgotten()
        {
            return Status == IntersectionStatus.Finished || (Status == IntersectionStatus.Seen && CurrentTime - finishedTimeStamp > LifeTime );
        }
    }
}

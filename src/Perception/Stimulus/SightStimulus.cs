using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    /// <summary>
    /// An object inside the vehicle's sight trigger. Its distance and bearing from the awareness
    /// are measured again every Update.
    /// </summary>
    public class SightStimulus : TransformStimulus
    {
        /// <summary>
        /// Tags of the seen object (on itself or a parent), null when it has none.
        /// </summary>
        public MultiTag multiTag;

        /// <summary>
        /// Distance from the awareness to the closest point of the object's colliders (to its
        /// position when it has none).
        /// </summary>
        public float minDistance;

        /// <summary>
        /// Signed bearing in degrees from the awareness's forward to the object, around its up
        /// axis: positive on the right, negative on the left.
        /// </summary>
        public float positionAngle;

        /// <summary>
        /// True while the object is in front of the awareness.
        /// </summary>
        public bool isVisible;

        private readonly Collider[] colliders;

        public SightStimulus(Transform source, IAwareness awareBy) : base(Type.Sight, source, awareBy)
        {
            multiTag = source.GetComponentInParent<MultiTag>();
            colliders = source.GetComponents<Collider>();
            Measure();
        }

        public override void Refresh(StimulusBase stimulus)
        {
            base.Refresh(stimulus);
            Measure();
        }

        public override void Update()
        {
            Measure();
        }

        private void Measure()
        {
            if (ObjectUtil.IsNull(transform) || AwareBy == null)
                return;

            Vector3 origin = AwareBy.Position;
            minDistance = Vector3.Distance(origin, transform.position);
            foreach (var col in colliders)
            {
                if (ObjectUtil.IsNull(col))
                    continue;
                float d = Vector3.Distance(origin, col.ClosestPoint(origin));
                if (d < minDistance)
                    minDistance = d;
            }

            Vector3 toOther = transform.position - origin;
            positionAngle = Vector3.SignedAngle(AwareBy.Forward, Vector3.ProjectOnPlane(toOther, AwareBy.Up), AwareBy.Up);
            isVisible = Vector3.Dot(AwareBy.Forward, toOther) >= 0f;
        }

        /// <summary>
        /// Angle in degrees between the object's heading and the awareness's heading on the
        /// horizontal plane (0 when both face the same way).
        /// </summary>
        public float YAngleDiff()
        {
            if (ObjectUtil.IsNull(transform) || AwareBy == null)
                return 180f;
            return Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, Quaternion.LookRotation(AwareBy.Forward, AwareBy.Up).eulerAngles.y));
        }
    }

    /// <summary>
    /// An object inside the radar box in front of the vehicle.
    /// </summary>
    public class RadarStimulus : TransformStimulus
    {
        /// <summary>
        /// Distance ahead of the awareness along its forward axis; 0 until the first Update.
        /// </summary>
        public float distance;

        public RadarStimulus(Transform source, IAwareness awareBy) : base(Type.Radar, source, awareBy)
        {
        }

        public override void Update()
        {
            if (ObjectUtil.IsNull(transform) || AwareBy == null)
                return;
            distance = Mathf.Abs(Vector3.Dot(transform.position - AwareBy.Position, AwareBy.Forward.normalized));
        }
    }

    /// <summary>
    /// A bus stop area inside the vehicle's bus stop trigger.
    /// </summary>
    public class BusStopStimulus : TransformStimulus
    {
        public TellaDor.Services.Passengers.BusStopPassengersDescriptor busStop;

        public float distance;

        public BusStopStimulus(Transform source, IAwareness awareBy) : base(Type.BusStop, source, awareBy)
        {
            busStop = source.GetComponentInParent<TellaDor.Services.Passengers.BusStopPassengersDescriptor>();
            Update();
        }

        public override void Update()
        {
            if (ObjectUtil.IsNull(transform) || AwareBy == null)
                return;
            distance = Vector3.Distance(AwareBy.Position, transform.position);
        }
    }
}

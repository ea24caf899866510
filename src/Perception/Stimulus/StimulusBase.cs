using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    /// <summary>
    /// Something a vehicle's consciousness is aware of: its kind, the awareness that noticed it and
    /// the object it comes from. The ConsciousnessController keeps one list per kind.
    /// </summary>
    public abstract class StimulusBase
    {
        /// <summary>
        /// The kinds of stimuli, one list each in the consciousness.
        /// </summary>
        public enum Type
        {
            Sight,
            BusStop,
            Traffic_Signal,
            Traffic_Vehicle,
            Traffic_Road,
            Traffic_Node,
            Radar
        }

        public Type type;

        /// <summary>
        /// The awareness (trigger or service listener) that reported this stimulus.
        /// </summary>
        public IAwareness AwareBy { get; protected set; }

        /// <summary>
        /// Level time when the stimulus was created or last refreshed.
        /// </summary>
        public float TimeStamp { get; protected set; }

        protected StimulusBase(Type type, IAwareness awareBy)
        {
            this.type = type;
            AwareBy = awareBy;
            TimeStamp = CurrentTime;
        }

        protected float CurrentTime
        {
            get { return Time.timeSinceLevelLoad; }
        }

        /// <summary>
        /// The object this stimulus comes from; two stimuli of one kind with the same source are
        /// the same stimulus.
        /// </summary>
        public abstract object Source { get; }

        public virtual bool IsSameSource(object other)
        {
            return Equals(Source, other);
        }

        /// <summary>
        /// Takes over the fresher reading of the same stimulus.
        /// </summary>
        public virtual void Refresh(StimulusBase stimulus)
        {
            AwareBy = stimulus.AwareBy;
            TimeStamp = CurrentTime;
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// By default a stimulus stays until its awareness removes it.
        /// </summary>
        public virtual bool ShouldBeForgotten()
        {
            return false;
        }
    }

    /// <summary>
    /// A stimulus whose source is an object in the scene: forgotten once that object is destroyed.
    /// </summary>
    public abstract class TransformStimulus : StimulusBase
    {
        protected readonly Transform transform;

        protected TransformStimulus(Type type, Transform source, IAwareness awareBy) : base(type, awareBy)
        {
            transform = source;
        }

        public override object Source { get => transform; }

        public override bool IsSameSource(object other)
        {
            return ReferenceEquals(transform, other);
        }

        public Vector3 Position
        {
            get { return transform.position; }
        }

        public string Name
        {
            get { return ObjectUtil.IsNotNull(transform) ? transform.name : string.Empty; }
        }

        public override bool ShouldBeForgotten()
        {
            return ObjectUtil.IsNull(transform);
        }
    }
}

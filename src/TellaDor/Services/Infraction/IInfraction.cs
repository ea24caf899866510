namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// One infraction rule; OnInfraction fires each time it triggers.
    /// </summary>
    public interface IInfraction
    {
        InfractionId infractionId { get; }

        Category Category { get; }

        /// <summary>
        /// How many times this infraction has been raised.
        /// </summary>
        int EventCount { get; }

        int Points { get; set; }

        bool IsInfringing();

        /// <summary>
        /// When the event is fired, parameter is the Infractions object that fired the event.
        /// </summary>
        event System.Action<IInfraction> OnInfraction;

        /// <summary>
        /// Call before use so the count starts fresh.
        /// </summary>
        void Init();
    }
}

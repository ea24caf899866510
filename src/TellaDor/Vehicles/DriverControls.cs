namespace TellaDor.Vehicles
{
    /// <summary>
    /// Driver controls by the key that works them, valued as the Rewired action id of
    /// <see cref="RewiredActions"/>, so that <c>(int) DriverControls.X</c> goes straight to
    /// IInputService.
    /// </summary>
    public enum DriverControls
    {
        /// <summary>
        /// Held for the police emergency mode: the police lights blink and the siren sounds (the
        /// police audio manager reads the same action). The motorbike's special lights button of
        /// the hardware drives it too.
        /// </summary>
        V = RewiredActions.Lights_PoliceSiren
    }
}

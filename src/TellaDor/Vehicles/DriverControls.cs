namespace TellaDor.Vehicles
{
    /// <summary>
    /// Driver controls by the key that works them, valued as the Rewired action id of
    /// <see cref="RewiredActions"/>, so that <c>(int) DriverControls.X</c> goes straight to
    /// IInputService.
    /// </summary>
    public enum DriverControls
    {
        /// <summary>Held to flash the lights (the police vehicle blinks its police lights).</summary>
        V = RewiredActions.Lights_LightsBurst
    }
}

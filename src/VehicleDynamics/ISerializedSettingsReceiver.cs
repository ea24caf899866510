namespace VehicleDynamics {
    /// <summary>
    /// Receives the whole settings composite in one call.
    /// </summary>
    public interface ISerializedSettingsReceiver
    {
        /// <summary>
        /// Used to apply a serial settings composite object to the clients
        /// </summary>
        /// <param name="settings"></param>
        void ApplySettings(ISerializedSettings settings);
    }
}

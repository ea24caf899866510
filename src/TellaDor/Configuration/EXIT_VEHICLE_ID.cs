namespace TellaDor.Configuration
{
    /// <summary>
    /// Ids of the HUD monitors (HUDMonitor.Id): the main view and the auxiliary one, whose
    /// background layers follow the HUD background.
    /// </summary>
    public enum EXIT_VEHICLE_ID
    {
        MonitorMain = 0,
        MonitorAux = 1
    }
}

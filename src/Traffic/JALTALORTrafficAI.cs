/// <summary>
/// The project's traffic driver on top of the traffic system's AI: it can be set going on its own
/// (for vehicles that follow a scripted route) and paused in place.
/// </summary>
public class JALTALORTrafficAI : TSTrafficAI
{
    /// <summary>
    /// True while paused by Pause; InitializeMe clears it.
    /// </summary>
    public bool IsPaused { get; private set; }

    /// <summary>
    /// Sets the AI driving again, for a vehicle placed outside the spawner (its path is given
    /// to its navigation afterwards).
    /// </summary>
    public void InitializeMe()
    {
        IsPaused = false;
        fullStop = false;
        Enable(true);
    }

    /// <summary>
    /// Stops the vehicle where it is; it keeps its lane and path.
    /// </summary>
    public void Pause()
    {
        IsPaused = true;
        fullStop = true;
    }
}

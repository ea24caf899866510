/// <summary>
/// Fired to leave the current screen and go back to the main menu or close the program.
/// </summary>
public class ExitGUIControlSignal
{
}

/// <summary>
/// Fired to show an error message; carries the message to show.
/// </summary>
public class ErrorGUIControlSignal
{
    public ErrorGUIControlSignal(string message)
    {
        Message = message;
    }

    public string Message { get; private set; }
}

/// <summary>
/// Fired when a replay is paused (declared in instructor mode only).
/// </summary>
public class PauseReplaySignal
{
}

/// <summary>
/// Fired when a paused replay continues (declared in instructor mode only).
/// </summary>
public class PlayReplaySignal
{
}

/// <summary>
/// Fired when the vehicle service starts spawning the vehicles.
/// </summary>
public class StartSpawnSignal
{
}

/// <summary>
/// Fired when the vehicle service has finished spawning the vehicles.
/// </summary>
public class EndSpawnSignal
{
}

/// <summary>
/// Fired when the vehicle enters (true) or leaves (false) a covered zone such as a roof or tunnel.
/// </summary>
public class VehicleEnterInZone
{
    public VehicleEnterInZone(bool inside)
    {
        Inside = inside;
    }

    public bool Inside { get; private set; }
}

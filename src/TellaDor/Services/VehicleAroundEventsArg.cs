namespace TellaDor.Services
{
    /// <summary>
    /// What the traffic service passes with its VehicleBehind event: a traffic vehicle came close
    /// behind the user vehicle. The perception builds a traffic-vehicle stimulus from it.
    /// </summary>
    public class VehicleAroundEventsArg
    {
    }
}

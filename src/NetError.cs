/// <summary>
/// Errors one side of a networked session reports to the other (sent as a short), by the
/// subsystem that failed.
/// </summary>
public enum NetError : short
{
    BREAKDOWN,
    NETPHYSICS,
    TRAFFIC,
    ENVIRONMENT,
    PASSENGERS,
    SPAWN
}

/// <summary>
/// Fired on the instructor station when the simulator announces it is closing the session.
/// </summary>
public class SimClosingNetSessionSignal
{

}

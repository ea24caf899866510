/// <summary>
/// Empty signal type fired on the SignalBus when a PI_LEAVING_SESSION message arrives; its type
/// alone carries the meaning.
/// </summary>
public class PILeavingNetSessionSignal
{

}

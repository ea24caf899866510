/// <summary>
/// Empty signal type fired on the SignalBus when a PI_CLOSED message arrives; its type alone
/// carries the meaning.
/// </summary>
public class PIClosedNetSessionSignal
{

}

using TellaDor.HUD;

/// <summary>
/// PopUp that displays messages of WS status
/// </summary>
public class WSPopUpData : PopUpData
{
    /// <summary>
    /// Set by the worker once the call returns or fails, before the response is read.
    /// </summary>
    public bool HasFinished { get; set; }
}

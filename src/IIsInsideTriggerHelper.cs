/// <summary>
/// Tells scripts whether the user vehicle (or, when named, a pallet) is inside a named trigger.
/// </summary>
public interface IIsInsideTriggerHelper
{
    bool IsInsideTrigger(string triggerName, string pallet = "");
}

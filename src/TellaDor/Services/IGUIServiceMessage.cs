namespace TellaDor.Services
{
    /// <summary>
    /// A message the GUI service publishes to the GUI's listeners through its event hub.
    /// </summary>
    public interface IGUIServiceMessage
    {
    }
}

namespace TellaDor.HUD.DataObject
{
    /// <summary>
    /// Marks the payloads that a screen receives in ShowScreen.
    /// </summary>
    public interface IScreenData
    {
    }
}

/// <summary>
/// A settings asset that the services look up by its type (configurable and scenery settings).
/// </summary>
public interface ISettings
{
}

/// <summary>
/// Marks a settings object that a <see cref="ConfigurableSetting"/> carries into the configuration.
/// </summary>
public interface ISettings
{
}

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The snow plough's salt spreader, which spreads salt on the road while the plough works.
    /// </summary>
    public interface ISaltSpreaderHandler
    {
    }
}

namespace TellaDor.Services
{
    /// <summary>
    /// Base of the scene installers that read the shared configuration and simulator mode; these
    /// are the statics of <see cref="JALTALORMonoInstaller"/>, which the global installer sets at
    /// start-up.
    /// </summary>
    public abstract class SMKMonoInstaller : JALTALORMonoInstaller
    {
    }
}

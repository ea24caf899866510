namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of the system check run at start-up.
    /// </summary>
    public interface ISystemCheckResult : IInterOpResult
    {
    }

    /// <summary>
    /// Result of the initial login.
    /// </summary>
    public interface IInitialLoginInteropResult : IInterOpResult
    {
    }
}

/*
 * Runs the simulator installation check at level 10 rather than the base class's level. It stores
 * the resulting authStruct so that the inherited ReadResponse builds the WSResult from its result
 * code and message.
 */
using System;

using TellaDor.Configuration; // IConfiguration

using SystemCheckDLL;
using TellaDor.Exceptions;
using TellaDor.Services;

/// <summary>
/// System Check call that verifies the simulator installation with level 10
/// </summary>
public class SystemCheck10WS : SystemCheckWS
{
    public SystemCheck10WS(IConfiguration configuration, ErrorResolver errorresolver)
        : base(configuration, errorresolver)
    { }

    public SystemCheck10WS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }
    protected override string GetFakeRequestKey() { return string.Empty; }
    protected override string GetFakeResponseKey() { return string.Empty; }
    protected override string Request(string request)
    {
        authStruct initialChecking = systemcheck.CheckSimulatorInstallation(10);
        // Runs on the background thread, so the value is handed over through the locked setter.
        SetInitialChecking(initialChecking);
        // Must not be empty, because the base polling reads the response only once it is
        // non-empty.
        return "<Empty/>";
    }
}

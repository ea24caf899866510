/*
 * Runs the simulator installation check as a web-service call. Because CallInThread is true, the
 * base class runs Request on a background thread. A subclass stores the check's authStruct there
 * through SetInitialChecking, and ReadResponse later reads it on the polling side. Both steps go
 * under the same lock the base class uses for its request and response fields. Nonzero codes are
 * resolved through the injected ErrorResolver against the simulator initial parameters group.
 */
using System;
using UnityEngine;

using TellaDor.Configuration; // IConfiguration

using SystemCheckDLL;

using TellaDor.Exceptions;
using TellaDor.Services;

/// <summary>
/// System Check call that verifies the simulator installation
/// </summary>
public class SystemCheckWS : WS
{
    protected InitialChecker systemcheck;    
    protected IConfiguration configuration;
    protected ErrorResolver errorresolver;
    
    /// <summary>
    /// The base parameterless constructor runs first and calls Init before these fields are
    /// assigned; execution waits until a caller invokes a base execution method.
    /// </summary>
    public SystemCheckWS(IConfiguration configuration, ErrorResolver errorresolver)
    {
        this.configuration = configuration;
        systemcheck = new InitialChecker(configuration);
        this.errorresolver = errorresolver;
    }

    public SystemCheckWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        return true;
    }

    /// <summary>
    /// Any nonzero code is an error, so SetWSResult then fills the result's error fields through
    /// GetError.
    /// </summary>
    public override bool IsError(int errorCode)
    {
        return (errorCode != 0);
    }

    protected void GetErrorAux(ErrorDescriptor error, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = error.GroupCode.ToString();
        errorCode = error.ErrorCode.ToString();
        errorMessage = error.ErrorMessage;
        hasToInterrupt = error.MustInterrupExecution;
    }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = ((int)ErrorGroupCodes.SimulatorInitialParameters).ToString();
        errorCode = internalErrorCode.ToString();
        // The internal code already includes the 5100 offset, for example 5115 for a timeout; the
        // descriptor's values replace the two codes assigned just above.
        ErrorDescriptor error = errorresolver.GetErrorDescriptor((int)ErrorGroupCodes.SimulatorInitialParameters, internalErrorCode, internalErrorMessage);
        GetErrorAux(error, out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
    }

    protected override string GetFakeResponseKey() { return string.Empty; }
    protected override string GetFakeRequestKey() { return string.Empty; }

    protected override string WriteRequest()
    {
        // An empty request would make the base class record 5100 + 14 = 5114 and skip the call.
        return "<Empty/>";
    }

    protected override bool CallInThread() { return true; }
    protected override string Request(string request)
    {
        systemcheck.CheckSimulatorInstallation(-1);
        return "<Empty/>";
    }

    /// <summary>
    /// The response string is ignored; the result comes from the stored check, and WSResult keeps
    /// the absolute value of its code.
    /// </summary>
    protected override WSResult ReadResponse(string response)
    {
        authStruct authInitialChecking = GetInitialChecking();
        return new WSResult(authInitialChecking.result, authInitialChecking.message, this);
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return string.Empty;
    }

    protected override int ErrorOffset() { return 5100; }


    protected authStruct m_InitialChecking;
    /// <summary>
    /// Locking on this shares the base class's monitor, so the write and the read of the struct
    /// never interleave across threads.
    /// </summary>
    protected void SetInitialChecking(authStruct initialChecking)
    {
        lock (this)
        {
            m_InitialChecking = initialChecking;
        }
    }

    protected authStruct GetInitialChecking()
    {
        authStruct result;
        lock (this)
        {
            result = m_InitialChecking;
        }
        return result;
    }
}

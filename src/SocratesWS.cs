/*
 * Shared base for the Socrates web services: IsEnabled is false below web-services level 2,
 * CallInThread returns true, and the error details are left blank.
 */
using System;
using UnityEngine;

public abstract class SocratesWS : WS
{
    public SocratesWS()
    {
    }

    public SocratesWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        if (GetEnableWebServicesLevel() < 2)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Any nonzero code counts as an error here; 0 is success.
    /// </summary>
    public override bool IsError(int errorCode)
    {
        return (errorCode != 0);
    }

    /// <summary>
    /// All outputs are emptied and hasToInterrupt is false, so this class supplies no error detail
    /// and never asks to interrupt.
    /// </summary>
    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = string.Empty;
        errorCode = string.Empty;
        errorMessage = string.Empty;
        hasToInterrupt = false;
    }

    protected override bool CallInThread()
    {
        return true;
    }
}

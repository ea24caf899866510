/*
 * Shared base for the advert web services: IsEnabled is false below web-services level 3,
 * CallInThread returns true, and IsError accepts only code 0 through DynAdvert.isOK.
 */
using System;
using DynadvertDLL;
using UnityEngine;

public abstract class DynAdvertWS : WS
{
    public DynAdvertWS()
    {
    }

    public DynAdvertWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        if (GetEnableWebServicesLevel() < 3)
        {
            return false;
        }

        return true;
    }

    public override bool IsError(int errorCode)
    {
        return !DynAdvert.isOK(errorCode);
    }

    /// <summary>
    /// Leaves every output blank and never asks to interrupt, whatever the internal error.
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

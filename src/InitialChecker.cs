/*
 * Wraps the native SystemCheck library to authorize either the launcher or the simulator
 * installation. The constructor creates the check object once; if that fails, it logs the failure
 * and throws an SMKException, so every instance has one. Both public checks go through Check,
 * which turns an exception from Authorize into a result of 1 instead of throwing.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using UnityEngine;
using Zenject;

public class InitialChecker
{
    private SystemCheckDLL.SystemCheck systemCheck;
    private IConfiguration configuration;

    private readonly string logTag = typeof(InitialChecker).ToString();

    public InitialChecker(IConfiguration configuration)
    {
        this.configuration = configuration;
        try
        {
            this.systemCheck = new SystemCheckDLL.SystemCheck();
        }
        catch (Exception e)
        {
            var msg = "InitialChecker: systemCheck creation failed.";
            Debug.LogException(new SMKException(REMOTE_FAILURE_COD.SYSTEM_CHECK, REMOTE_FAILURE_SUBCOD.SYSTEM_CHECK__INITIALIZE,
                                                msg + "\n" + e.ToString()));
            Debug.LogError(msg);
            throw new SMKException(REMOTE_FAILURE_COD.SYSTEM_CHECK, REMOTE_FAILURE_SUBCOD.SYSTEM_CHECK__INITIALIZE, msg + "\n" + e.ToString());
        }
    }

    /// <summary>
    /// The launcher uses the fixed LAUNCHER product ID; -1 for memorySize means no size is given.
    /// </summary>
    public SystemCheckDLL.authStruct CheckLauncherInstallation(int memorySize = -1)
    {
        return Check((int)Prod_id_Called.LAUNCHER, memorySize);
    }

    public SystemCheckDLL.authStruct CheckSimulatorInstallation(int memorySize = -1)
    {
        try
        {
            int productId;
            // The simulator's product ID is read from configuration under Product_Id.
            this.configuration.TryGetValue("Product_Id", out productId);
            return Check(productId, memorySize);
        }
        catch (Exception e)
        {
            var msg = "InitialChecker: systemCheck check installation failed.";
            Debug.LogException(new SMKException(REMOTE_FAILURE_COD.SYSTEM_CHECK, REMOTE_FAILURE_SUBCOD.SYSTEM_CHECK__SIMULATE,
                                                msg + "\n" + e.ToString()));
            Debug.LogError(msg);
            throw new SMKException(REMOTE_FAILURE_COD.SYSTEM_CHECK, REMOTE_FAILURE_SUBCOD.SYSTEM_CHECK__SIMULATE, msg + "\n" + e.ToString());
        }
    }

    private SystemCheckDLL.authStruct Check(int model, int memorySize = -1)
    {
        var authReturn = new SystemCheckDLL.authStruct
        {
            result = 0,
            message = "OK"
        };
        try
        {
            // Both branches pass memorySize to Authorize, -1 included; they differ only in the log
            // line.
            if (memorySize == -1)
            {
                Debug.Log("InitialChecker.Check(model:"+model+", memorySize:"+memorySize+")>> Calling SystemCheck.Authorize(model:" + model+ ")");
                authReturn = systemCheck.Authorize(model, -1);
            }
            else
            {
                Debug.Log("InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model+", memorySize:"+memorySize+")");
                authReturn = systemCheck.Authorize(model, memorySize);
            }
        }
        catch (Exception e)
        {
            // A failing Authorize yields result 1, with the exception's text and stack trace in
            // the message.
            authReturn.result = 1;
            authReturn.message = "SystemCheck Exception (" + e.ToString() + "):" + e.Message + "(" + e.StackTrace + ")";
        }

        return authReturn;
    }
}

/*
 * Logout web service on the Socrates base, with fixed fake key names and error offset 5500.
 */
using System;
using UnityEngine;

public class SocratesLogoutWS : SocratesWS
{
    public SocratesLogoutWS()
    {
    }

    public SocratesLogoutWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override string GetFakeRequestKey()
    {
        return "SocratesLogout_Request";
    }

    protected override string GetFakeResponseKey()
    {
        return "SocratesLogout_Response";
    }

    protected override string WriteRequest()
    {
        return "";
    }

    /// <summary>
    /// The request is empty, and Request returns an empty string without making a call.
    /// </summary>
    protected override string Request(string request)
    {
        return "";
    }

    protected override WSResult ReadResponse(string response)
    {
        // The result code is always -1, which SocratesWS.IsError treats as an error.
        return new WSResult(-1, this);
    }

    protected override string RequestSummary()
    {
        return "";
    }

    protected override string ResponseSummary()
    {
        return "SESSION XXXX";
    }

    protected override int ErrorOffset()
    {
        return 5500;
    }
}

/*
 * Login web service that reuses SocratesLoginWS for building, sending and reading, and changes
 * only the fake request and response key names and the error offset, 5400.
 */
using System;
using UnityEngine;

public class SocratesInitialLoginWS : SocratesLoginWS
{
    public SocratesInitialLoginWS()
    {
    }

    public SocratesInitialLoginWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override string GetFakeRequestKey()
    {
        return "SocratesInitialLogin_Request";
    }

    protected override string GetFakeResponseKey()
    {
        return "SocratesInitialLogin_Response";
    }

    protected override int ErrorOffset()
    {
        return 5400;
    }
}

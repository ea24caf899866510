/*
 * Socrates login web service: it serializes RequestMessage to XML, sends it through the shared
 * InteropService connection manager and turns the LoginResponse return code into a WSResult.
 */
using System;
using TellaDor.Services;
using UnityEngine;

public class SocratesLoginWS : SocratesWS
{
    public LoginRequest RequestMessage;

    public SocratesLoginWS()
    {
    }

    public SocratesLoginWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override string GetFakeRequestKey()
    {
        return "SocratesLogin_Request";
    }

    protected override string GetFakeResponseKey()
    {
        return "SocratesLogin_Response";
    }

    protected override string WriteRequest()
    {
        // Without a RequestMessage, the request is an empty string.
        if (RequestMessage != null) return XMLUtils.ConvertToString(RequestMessage);
        return "";
    }

    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        int errorCode;
        var message = XMLUtils.ParseMessage<LoginResponse>(response);
        // A ReturnCode that does not parse becomes -1, which SocratesWS counts as an error; for
        // example, "0" gives 0, success, and "OK" gives -1.
        if (!Int32.TryParse(message.ReturnCode, out errorCode)) errorCode = -1;
        var wsResult = new WSResult(errorCode, this);
        wsResult.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
        return wsResult;
    }

    protected override string RequestSummary()
    {
        return "";
    }

    protected override string ResponseSummary()
    {
        return "CACAFUTI RESPOSE";
    }

    protected override int ErrorOffset()
    {
        return 5100;
    }
}

/*
 * Concrete advert web service for view notifications: it writes its request with DynAdvert, sends
 * it with DynAdvert.SendMessage and wraps the parsed RETURN_CODE, with the shared return message,
 * in a WSResult.
 */
using System;
using UnityEngine;

public class NotifyViewingsWS : DynAdvertWS
{
    public NotifyViewingsWS()
    {
    }

    public NotifyViewingsWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    /// <summary>
    /// Fake keys come from Configuration, not from literal names.
    /// </summary>
    protected override string GetFakeRequestKey()
    {
        return Configuration.GetValue("DynadvertNotifyViewings_Request");
    }

    protected override string GetFakeResponseKey()
    {
        return Configuration.GetValue("DynadvertNotifyViewings_Response");
    }

    protected override string WriteRequest()
    {
        return DynAdvert.WriteNotifyViewingsRequest();
    }

    protected override string Request(string request)
    {
        return DynAdvert.SendMessage(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        // Only RETURN_CODE is read; a reply without it gives -777, which isOK rejects.
        WSResult wSResult = new WSResult(DynAdvert.ReadNotifyViewingsResponse(response), this);
        wSResult.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
        return wSResult;
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return string.Empty;
    }

    protected override int ErrorOffset()
    {
        // Errors are offset by 5200, next to 5100 for GetAdvertisersWS.
        return 5200;
    }
}

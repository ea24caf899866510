/*
 * Concrete advert web service: it builds its request with DynAdvert, sends it through
 * DynAdvert.SendMessage and turns the parsed RETURN_CODE into a WSResult carrying the shared
 * return message.
 */
using System;
using UnityEngine;

public class GetAdvertisersWS : DynAdvertWS
{
    public GetAdvertisersWS()
    {
    }

    public GetAdvertisersWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    /// <summary>
    /// The fake request and response keys are looked up in Configuration rather than returned as
    /// literal names.
    /// </summary>
    protected override string GetFakeRequestKey()
    {
        return Configuration.GetValue("DynadvertGetAdvertisers_Request");
    }

    protected override string GetFakeResponseKey()
    {
        return Configuration.GetValue("DynadvertGetAdvertisers_Response");
    }

    protected override string WriteRequest()
    {
        return DynAdvert.WriteGetAdvertisersRequest();
    }

    protected override string Request(string request)
    {
        return DynAdvert.SendMessage(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        // Reading the response also replaces DynAdvert's static session ID and ad space list.
        WSResult wSResult = new WSResult(DynAdvert.ReadGetAdvertisersResponse(response), this);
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
        return 5100;
    }
}

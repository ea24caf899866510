/*
 * Ends a Socrates session by sending the request through the interop connection manager. The
 * response text is not parsed: every result carries code -1, stored as 1, together with the
 * authentication return message.
 */
using System;
using TellaDor.Configuration; // IConfiguration

using TellaDor.Services;

/// <summary>
/// Socrates call that ends a session
/// </summary>
public class SocratesSessionEndWS : SocratesWS
{
    public SessionEndRequestMessage RequestMessage { get; set; }

    public SocratesSessionEndWS()
    {
    }

    public SocratesSessionEndWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }
    /// <summary>
    /// Empty keys make the base class skip both the configuration and the file lookup, so no fake
    /// exchange is used.
    /// </summary>
    protected override string GetFakeRequestKey() { return ""; }
    protected override string GetFakeResponseKey() { return ""; }

    protected override string WriteRequest()
    {
        return "";
    }

    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        var result = new WSResult(-1, this);
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());        
        return result;
    }

    protected override string RequestSummary()
    {
        return "";
    }

    protected override string ResponseSummary()
    {
        return "";
    }

    /// <summary>
    /// A timeout here yields 5300 + 15 = 5315.
    /// </summary>
    protected override int ErrorOffset() { return 5300; }
}

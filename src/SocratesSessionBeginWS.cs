/*
 * Begins a Socrates session by sending the request through the interop connection manager. It
 * parses the response into a session-begin message and turns its return code into a WSResult
 * carrying the authentication return message. The fake request and response keys let the base
 * class take a canned exchange from the configuration or a fake transactions file.
 */
using System;
using TellaDor.Configuration; // IConfiguration
using TellaDor.Services;
using SocratesSessionBeginRequestMessage = TellaDor.Services.SessionBeginRequestMessage;
using SocratesSessionBeginResponseMessage = TellaDor.Services.SessionBeginResponseMessage;

/// <summary>
/// Socrates call that begins a session
/// </summary>
public class SocratesSessionBeginWS : SocratesWS
{
    public SocratesSessionBeginRequestMessage RequestMessage { get; set; }

    public SocratesSessionBeginWS()
    {
    }

    public SocratesSessionBeginWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }
    protected override string GetFakeRequestKey() { return "fakeBeginRequest"; }
    /// <summary>
    /// Each key is looked up in the configuration first, then as the file key.xml two folders above
    /// the data path; a non-empty fake response skips Request entirely.
    /// </summary>
    protected override string GetFakeResponseKey() { return "fakeBeginResponse"; }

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
        int intResult;
        var message = XMLUtils.ParseMessage<SocratesSessionBeginResponseMessage>(response);
        // A return code that is not an integer becomes -1, which WSResult stores as 1 because it
        // keeps the absolute value.
        if (!Int32.TryParse(message.ReturnCode, out intResult))
        {
            intResult = -1;
        }
        
        var result = new WSResult(intResult, this);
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
    /// Base-class codes are added to this, so a timeout gives 5200 + 15 = 5215.
    /// </summary>
    protected override int ErrorOffset() { return 5200; }
}

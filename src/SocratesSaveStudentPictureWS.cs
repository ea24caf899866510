using TellaDor;
using System;

/// <summary>
/// Save the student picture.
/// </summary>
public class SocratesSaveStudentPictureWS : SocratesWS
{

    public SocratesSaveStudentPictureWS()
    {
    }

    /// <summary>
    /// Save the student picture using a callback
    /// </summary>
    /// <param name="responseTarget">Response target.</param>
    public SocratesSaveStudentPictureWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    /// <summary>
    /// Get the fake request key
    /// </summary>
    /// <returns>The fake request key</returns>
    protected override string GetFakeRequestKey()
    {
        // An empty key turns canned replay off for the request.
        return "";
    }
    /// <summary>
    /// Get the fake response key.
    /// </summary>
    /// <returns>The fake response key.</returns>
    protected override string GetFakeResponseKey()
    {
        // An empty key turns canned replay off for the response, so Request is always called.
        return "";
    }

    /// <summary>
    /// Writes the request
    /// </summary>
    /// <returns>The request.</returns>
    protected override string WriteRequest()
    {
        return "";
    }

    /// <summary>
    /// Do the request. Receives the request and give out the response
    /// </summary>
    /// <param name="request">The Request.</param>
    /// <returns>The response.</returns>
    protected override string Request(string request)
    {
        return "";
    }

    /// <summary>
    /// Read the response. Receives the response and read it accordingly
    /// </summary>
    /// <param name="response">The response.</param>
    /// <returns>Result of the operation</returns>
    protected override WSResult ReadResponse(string response)
    {
        // WSResult stores the absolute value, so this reports return code 1 whatever the response
        // holds.
        var result = new WSResult(-1, this);
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
        return result;
    }
    /// <summary>
    /// Summarize the request
    /// </summary>
    /// <returns>The request summary.</returns>
    protected override string RequestSummary()
    {
        return string.Empty;
    }
    /// <summary>
    /// Summarize the response.
    /// </summary>
    /// <returns>The response summary.</returns>
    protected override string ResponseSummary()
    {
        return string.Empty;
    }
    /// <summary>
    /// Gets the offset error to apply to the error code for a subordinated web service
    /// </summary>
    /// <returns>The error offset for this subordinated web service</returns>
    protected override int ErrorOffset() { return 5400; }
}

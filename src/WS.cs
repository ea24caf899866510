using System;
using System.Text;
using UnityEngine;
using System.Threading;

using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;

using System.IO;
using System.Xml;
using TellaDor.Services;
using Zenject;

/// <summary>
/// WS results
/// </summary>
public class WSResult
{
    private WS m_WS;
    private int m_ReturnIntCode;
    private string m_ResultMessage;
    private string m_GroupErrorCode;
    private string m_ErrorCode;
    private string m_ErrorMessage;
    private bool m_HastToInterrupt;

    /// <summary>
    /// Initializes a new instance of the <see cref="WSResult"/> class
    /// </summary>
    /// <param name="returnIntCode">Return int code.</param>
    /// <param name="ws">The web service which result is returned</param>
    public WSResult(int returnIntCode, WS ws)
    {
        // Negative codes fold onto positive ones: -1 becomes 1.
        m_ReturnIntCode = Mathf.Abs(returnIntCode);
        m_WS = ws;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="WSResult"/> class
    /// </summary>
    /// <param name="returnIntCode">Return int code.</param>
    /// <param name="resultMessage">Result message.</param>
    /// <param name="ws">The web service which result is returned</param>
    public WSResult(int returnIntCode, string resultMessage, WS ws)
    {
        m_ReturnIntCode = Mathf.Abs(returnIntCode);
        m_ResultMessage = resultMessage;
        m_WS = ws;
    }

    public WS GetWS() { return m_WS; }
    public int GetReturnCode() { return m_ReturnIntCode; }
    public void SetResultMessage(string resultMessage) { m_ResultMessage = resultMessage; }
    public string GetResultMessage() { return m_ResultMessage; }
    public void SetGroupErrorCode(string groupErrorCode) { m_GroupErrorCode = groupErrorCode; }
    public string GetGroupErrorCode() { return m_GroupErrorCode; }
    public void SetErrorCode(string errorCode) { m_ErrorCode = errorCode; }
    public string GetErrorCode() { return m_ErrorCode; }
    public void SetErrorMessage(string errorMessage) { m_ErrorMessage = errorMessage; }
    public string GetErrorMessage() { return m_ErrorMessage; }
    public void SetHasToInterrupt(bool hasToInterrupt) { m_HastToInterrupt = hasToInterrupt; }
    public bool GetHasToInterrupt() { return m_HastToInterrupt; }
    /// <summary>
    /// Determines whether the m_ReturnIntCode represents an error
    /// </summary>
    /// <returns><c>true</c> if it is an error; otherwise, <c>false</c>.</returns>
    public bool IsError()
    {
        // Whether a code is an error is decided by the owning WS.
        return m_WS.IsError(m_ReturnIntCode);
    }
    public override string ToString()
    {
        return "[" + m_WS + ".WSResult] " + m_ReturnIntCode + ": " + m_ResultMessage + " " + m_GroupErrorCode + "." + m_ErrorCode + " (" + m_ErrorMessage + ")";
    }
}

/// <summary>
/// Base web service class. Inherit from this class to execute WS.
/// </summary>
public abstract class WS
{
    protected ILocalizationService _localization;

    /// <summary>
    /// The internal Return codes that any WS must implement/re-implement
    /// </summary>
    private static int m_OkReturnCode = 0;
    private static int m_UnknownErrorReturnCode = 1;
    private static int m_RequestArgumentNullExceptionReturnCode = 2;
    private static int m_RequestInvalidOperationExceptionReturnCode = 3;
    private static int m_RequestEncoderFallbackExceptionReturnCode = 4;
    private static int m_CallArgumentNullExceptionReturnCode = 5;
    private static int m_CallArgumentExceptionReturnCode = 6;
    private static int m_CallArgumentOutOfRangeExceptionReturnCode = 7;
    private static int m_ResponseArgumentNullExceptionReturnCode = 8;
    private static int m_ResponseArgumentExceptionReturnCode = 9;
    private static int m_ResponseXmlExceptionReturnCode = 10;
    private static int m_ResponseInvalidOperationExceptionReturnCode = 11;
    private static int m_ResponseFormatExceptionReturnCode = 12;
    private static int m_ResponseOverflowExceptionReturnCode = 13;
    private static int m_RequestEmptyReturnCode = 14;
    private static int m_CallTimeoutReturnCode = 15;
    private static int m_RequestUnknownErrorReturnCode = 16;
    private static int m_CallUnknownErrorReturnCode = 17;
    private static int m_ResponseUnknownErrorReturnCode = 18;
    private static int m_RequestNullReferenceExceptionReturnCode = 19;
    private static int m_CallNullReferenceExceptionReturnCode = 20;
    private static int m_ResponseNullReferenceExceptionReturnCode = 21;

    /// <summary>
    /// Text between the opening and closing tag of each of these nodes is replaced in every log
    /// line.
    /// </summary>
    private static readonly string[] m_CensorStrings = new string[]
    { 
        "AGXLicense",
        "STUDENT_PICTURE",
        "INSTRUCTOR_PICTURE",
        "STUDENT_FINGERPRINT",
        "INSTRUCTOR_FINGERPRINT",
        "ALUMN_BIO",
        "ALUMN_CPF",
        "INSTRUCTOR_BIO",
        "INSTRUCTOR_CPF",
        "SERIAL_NUMBER",
        "SVN_EXT_USERNAME",
        "SVN_EXT_PASSWORD",
        "TOKEN_ID",
        "STUDENT_WSQ",
        "INSTRUCTOR_WSQ"
    };
    /// <summary>
    /// The timeout in seconds for the WS to avoid deadlocks
    /// </summary>
    private float m_Timeout = 120;
    /// <summary>
    /// The string to request the web service
    /// </summary>
    private string m_FakeRequest = string.Empty;
    private string m_Request = string.Empty;
    /// <summary>
    /// The string response returned from the web service executed
    /// </summary>
    private string m_FakeResponse = string.Empty;
    private string m_Response = string.Empty;
    /// <summary>
    /// A local time watch to keep the starting time
    /// </summary>
    private float m_StartingTime;
    /// <summary>
    /// The method called at the end of the WS execution
    /// </summary>
    private Action<WSResult> m_ResponseTarget;
    /// <summary>
    /// The reading response result with the corresponding internal return code and a string description
    /// </summary>
    private WSResult m_WSResult;
    /// <summary>
    /// data to be shown in the pop up that appears blocking the game execution
    /// </summary>
    private WSPopUpData m_WSPopUpData;

    [Inject]
    protected IConfiguration Configuration;
    [Inject]
    protected IInteropService InteropService;

    /// <summary>
    /// Init runs from the base constructor, before subclass constructor bodies and before injected
    /// fields are set.
    /// </summary>
    public WS()
    {
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();        
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();
        Init();
    }

    private WSResult m_SyncrhonousWSResult;
    /// <summary>
    /// Initializes a new instance of the <see cref="WS"/> class
    /// </summary>
    /// <param name="responseTarget">Response target.</param>
    public WS(Action<WSResult> responseTarget)
    {
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();
        Init();
        // Execution starts inside the constructor, before injection, so InteropService is null
        // here and the instance is not registered for polling.
        AsynchronousExecution(responseTarget);
        GetNotStartedTransactionStateMessage();
    }
    /// <summary>
    /// Gets the pop up data.
    /// </summary>
    /// <returns>The pop up data.</returns>
    public WSPopUpData GetPopUpData()
    {
        return m_WSPopUpData;
    }

    /// <summary>
    /// Executes the ws in a synchronous way. It is better to call the asynchronous version.
    /// </summary>
    /// <returns>The execution result.</returns>
    public WSResult SynchronousExecution()
    {
        // Blocks the caller and polls itself every 500 ms, since the synchronous callback is never
        // registered with the interop service.
        AsynchronousExecution(SynchronousExecutionCallBack);
        while (m_SyncrhonousWSResult == null)
        {
            CheckResponse();
            System.Threading.Thread.Sleep(500);
        }
        WSResult result = m_SyncrhonousWSResult;
        // Cleared so the same instance can be executed again.
        m_SyncrhonousWSResult = null;
        return result;
    }
    /// <summary>
    /// Synchronous execution callback
    /// </summary>
    /// <param name="wsResult">Execution result.</param>
    private void SynchronousExecutionCallBack(WSResult wsResult)
    {
        m_SyncrhonousWSResult = wsResult;
    }

    /// <summary>
    /// Executes the ws in an asynchronous way.
    /// </summary>
    /// <param name="responseTarget">Response target.</param>
    public void AsynchronousExecution(Action<WSResult> responseTarget)
    {
        // Reset so a call that does not run in a thread is started once by the next CheckResponse.
        firstCheckResponseCalling = true;
        m_ResponseTarget = responseTarget;
        if (responseTarget != SynchronousExecutionCallBack && InteropService != null)
        {
            InteropService.Register(this);
        }

        // A disabled service completes with code 0 without writing or sending any request.
        if (!IsEnabled())
        {
            SetWSResult( new WSResult(m_OkReturnCode, this) );
            return;
        }

        WriteRequestCatchingExceptions();
        // A result set while writing the request means failure; the call is never sent.
        if (GetWSResult() != null)
        {
            return;
        }

        SetFakeRequest(ReadFakeRequest());
        SetFakeResponse(ReadFakeResponse());

        // Start of the timeout window checked in CheckResponse.
        m_StartingTime = Time.realtimeSinceStartup;

        Debug.Log(this.GetType().ToString() + "[" + GetHashCode() + "]" + Censor(GetRequest()) + ": " + RequestSummary());
        Debug.Log(this.GetType().ToString() + "[" + GetHashCode() + "]" + Censor(GetRequest()) + ": " + RequestSummary());

        // When not threaded, Call runs synchronously on the first CheckResponse instead.
        if (CallInThread())
        {
            Thread th = new Thread(new ThreadStart(Call));
            th.IsBackground = true;
            th.Start();
        }
    }
   
    /// <summary>
    /// What the thread must do executing a synchronous version of the web service
    /// </summary>
    protected void Call()
    {
        string response = RequestWithCodedErrors();
        // A result set during the call takes precedence and the response is discarded.
        if (GetWSResult() != null)
        {
            return;
        }

        SetResponse(response);
    }
    private bool firstCheckResponseCalling = true;
    /// <summary>
    /// This method aims to pole the web service asynchronous operation
    /// </summary>
    /// <returns><c>true</c>, if web service operation is complete i.e. it has returned something, <c>false</c> otherwise.</returns>
    public bool CheckResponse()
    {
        // The non-threaded call runs only on the first poll after each AsynchronousExecution.
        if (!CallInThread() && firstCheckResponseCalling)
        {            
            if (GetWSResult() == null)
            {
                Call();
            }
            firstCheckResponseCalling = false;
        }
        WSResult result = GetWSResult();
        if (result == null)
        {
            string response = GetResponse();
            Debug.Log("Response:\n" + Censor(response));

            // An empty response means still waiting; Request must return non-empty text for it to
            // be read.
            if (response != string.Empty)
            {
                ReadResponseCatchingExceptions(response);
                Debug.Log(Censor(response) + ": " + ResponseSummary());
                SetResponse(string.Empty);
                result = GetWSResult();
            }
            else
            {
                // After m_Timeout (120 s) with no response the result is ErrorOffset() + 15.
                if (Time.realtimeSinceStartup - m_StartingTime >= m_Timeout)
                {
                    result = new WSResult(ErrorOffset() + m_CallTimeoutReturnCode, "Simulator timeout exceded. Timeout: " + m_Timeout + " sec.\nRequest:\n" + GetRequest() + "\nResponse:\n" + GetResponse(), this);
                    SetWSResult(result);
                }
                else
                {
                    return false;
                }
            }
        }
        // Reached when ReadResponse produced no result.
        if (result == null)
        {
            result = new WSResult(ErrorOffset() + m_UnknownErrorReturnCode, "There is no Response neither WSResult after calling WS.GetWSResult at WS.CheckResponse.\nRequest:\n" + GetRequest() + "\nResponse:\n" + GetResponse(), this);
            SetWSResult(result);
        }
        if (m_ResponseTarget != null)
        {
            // The callback fires once; clearing it stops a second poll from calling it again.
            m_ResponseTarget(result);
            m_ResponseTarget = null;
        }

        SetWSResult(null);
        return true;
    }

    /// <summary>
    /// Inits the web service
    /// </summary>
    protected abstract void Init();
    /// <summary>
    /// Determines whether this web service is enabled.
    /// </summary>
    /// <returns><c>true</c>if this websevice is enabled; otherwise, <c>false</c>.</returns>
    protected abstract bool IsEnabled();
    protected abstract string GetFakeRequestKey();
    protected abstract string GetFakeResponseKey();

    /// <summary>
    /// Writes the web service request catching exceptions.
    /// </summary>
    private void WriteRequestCatchingExceptions()
    {
        try
        {
            m_WSPopUpData.message = GetWrittingRequestStateMessage();
            string request = WriteRequest();            
            Debug.Log("Request:\n" + Censor(request));
            SetRequest(request);
            // An empty request is an error: ErrorOffset() + 14, e.g. 5114 for offset 5100.
            if (request == string.Empty)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_RequestEmptyReturnCode, this));
            }
        }
        catch (ArgumentNullException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestArgumentNullExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (InvalidOperationException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestInvalidOperationExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (System.Text.EncoderFallbackException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestEncoderFallbackExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (NullReferenceException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestNullReferenceExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (Exception e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_RequestUnknownErrorReturnCode, GetFormattedException(e), this));
        }        
    }
    /// <summary>
    /// Requests the web service catching exceptions
    /// </summary>
    /// <returns>The web service string response.</returns>
    private string RequestWithCodedErrors()
    {
        string response = string.Empty;
        // Canned values are taken and cleared, so each is used for one call only.
        string fakeRequest = GetFakeRequest();
        SetFakeRequest(string.Empty);
        string fakeResponse = GetFakeResponse();
        SetFakeResponse(string.Empty);
        // A canned response skips Request entirely, together with its error handling.
        if (fakeResponse != string.Empty)
        {
            response = fakeResponse;
        }
        else
        {
            try
            {
                m_WSPopUpData.message = GetWaitingForResponseStateMessage();
                string request = string.Empty;
                if (fakeRequest != string.Empty)
                {
                    request = fakeRequest;
                }
                else
                {
                    request = GetRequest();
                }
                response = Request(request);
            }
            catch (ArgumentNullException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentNullExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (ArgumentOutOfRangeException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentOutOfRangeExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (ArgumentException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (NullReferenceException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallNullReferenceExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (Exception e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallUnknownErrorReturnCode, GetFormattedException(e), this));
            }
        }        
        // Set whether the call succeeded or failed.
        GetPopUpData().HasFinished = true;
        return response;
    }
    /// <summary>
    /// Reads the web service response catching exceptions.
    /// </summary>
    /// <param name="response">The web service response.</param>
    private void ReadResponseCatchingExceptions(string response)
    {
        try
        {
            m_WSPopUpData.message = GetReadingResponseStateMessage();
            SetWSResult(ReadResponse(response));
            SetRequest(string.Empty);
            m_WSPopUpData.message = GetFinishedTransactionStateMessage();
        }
        catch (ArgumentNullException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseArgumentNullExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (ArgumentException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseArgumentExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (XmlException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseXmlExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (InvalidOperationException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseInvalidOperationExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (FormatException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseFormatExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (OverflowException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseOverflowExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (NullReferenceException e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseNullReferenceExceptionReturnCode, GetFormattedException(e), this));
        }
        catch (Exception e)
        {
            SetWSResult(new WSResult(ErrorOffset() + m_ResponseUnknownErrorReturnCode, GetFormattedException(e), this));
        }
    }
    /// <summary>
    /// Sets the request.
    /// </summary>
    /// <param name="request">Request.</param>
    protected void SetRequest(string request)
    {
        lock (this)
        {
            m_Request = request;
        }
    }
    /// <summary>
    /// Gets the request.
    /// </summary>
    /// <returns>The request.</returns>
    protected string GetRequest()
    {
        string result = string.Empty;
        lock (this)
        {
            result = m_Request;
        }
        return result;
    }
    /// <summary>
    /// Sets the response.
    /// </summary>
    /// <param name="response">The web service string response.</param>
    protected void SetResponse(string response)
    {
        lock (this)
        {
            m_Response = response;
        }
    }
    /// <summary>
    /// Gets the web service response.
    /// </summary>
    /// <returns>The web service string response.</returns>
    protected string GetResponse()
    {
        string result = string.Empty;
        lock (this)
        {
            result = m_Response;
        }
        return result;
    }
    /// <summary>
    /// Sets the fake request.
    /// </summary>
    /// <param name="fakeRequest">The web service string response.</param>
    protected void SetFakeRequest(string fakeRequest)
    {
        lock (this)
        {
            m_FakeRequest = fakeRequest;
        }
    }
    /// <summary>
    /// Gets the fake request.
    /// </summary>
    /// <returns>The web service string response.</returns>
    protected string GetFakeRequest()
    {
        string result = string.Empty;
        lock (this)
        {
            result = m_FakeRequest;
        }
        return result;
    }
    /// <summary>
    /// Sets the fake response.
    /// </summary>
    /// <param name="fakeResponse">The web service string response.</param>
    protected void SetFakeResponse(string fakeResponse)
    {
        lock (this)
        {
            m_FakeResponse = fakeResponse;
        }
    }
    /// <summary>
    /// Gets the web service response.
    /// </summary>
    /// <returns>The web service string response.</returns>
    protected string GetFakeResponse()
    {
        string result = string.Empty;
        lock (this)
        {
            result = m_FakeResponse;
        }
        return result;
    }
    /// <summary>
    /// Sets the result of the web service operation.
    /// </summary>
    /// <param name="wsResult">The web service resulting object.</param>
    protected void SetWSResult(WSResult wsResult)
    {
        // Error details are resolved before the result is stored, so consumers always see them
        // filled in.
        if (wsResult != null && wsResult.IsError())
        {
            string groupErrorCode;
            string errorCode;
            string errorMessage;
            bool hasToInterrupt;
            GetError(wsResult.GetReturnCode(), wsResult.GetResultMessage(), out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
            wsResult.SetGroupErrorCode(groupErrorCode);
            wsResult.SetErrorCode(errorCode);
            wsResult.SetErrorMessage(errorMessage);
            wsResult.SetHasToInterrupt(hasToInterrupt);
        }
        lock (this)
        {
            m_WSResult = wsResult;
        }
    }

    /// <summary>
    /// Determines whether the returnCode means there is an error
    /// </summary>
    /// <param name="errorCode">Internal error code.</param>
    /// <returns><c>true</c> if the parameter means an error; otherwise, <c>false</c>.</returns>
    public abstract bool IsError(int errorCode);

    /// <summary>
    /// Gets the web service result object.
    /// </summary>
    /// <returns>The web service result object.</returns>
    protected WSResult GetWSResult()
    {
        WSResult result = null;
        lock (this)
        {
            result = m_WSResult;
        }
        return result;
    }
    /// <summary>
    /// Writes the request.
    /// </summary>
    /// <returns>The request.</returns>
    protected abstract string WriteRequest();
    /// <summary>
    /// Determines whether call must be in thread.
    /// </summary>
    /// <returns><c>true</c> if call must be in thread; otherwise, <c>false</c>.</returns>
    protected abstract bool CallInThread();
    /// <summary>
    /// Does the request and gets the response
    /// </summary>
    /// <returns>The web service string response.</returns>
    /// <param name="request">The web service string request.</param>
    protected abstract string Request(string request);
    /// <summary>
    /// Reads the web service response.
    /// </summary>
    /// <param name="response">The string web service response.</param>
    protected abstract WSResult ReadResponse(string response);
    /// <summary>
    /// Allows to get a request summary. Override this method if a WS is desired to log it's request summary.
    /// </summary>
    /// <returns>A description string.</returns>
    protected abstract string RequestSummary();
    /// <summary>
    /// Allows to get a response summary. Override this method if a WS is desired to log it's response summary.
    /// </summary>
    /// <returns>A description string.</returns>
    protected abstract string ResponseSummary();
    /// <summary>
    /// Gets the offset error to apply to the error code for a subordinated web service
    /// </summary>
    /// <returns>The error offset for this subordinated web service</returns>
    protected abstract int ErrorOffset();

    /// <summary>
    /// Get Error information from the internal code provided
    /// </summary>
    protected abstract void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt);

    /// <summary>
    /// Censor the specified uncensored.
    /// </summary>
    /// <param name="uncensored">String to be censored.</param>
    private static string Censor(string uncensored)
    {
        string result = uncensored;
        foreach (string censor in m_CensorStrings)
        {
            result = CensorForNode(result, censor);
        }
        return result;
    }
    /// <summary>
    /// Censors for node.
    /// </summary>
    /// <returns>The for node.</returns>
    /// <param name="uncensored">Uncensored.</param>
    /// <param name="nodeName">Node name.</param>
    private static string CensorForNode(string uncensored, string nodeName)
    {
        try
        {
            string opening = "<" + nodeName + ">";
            string closing = "</" + nodeName + ">";
            // Only the first occurrence is censored. Example: "<A>abcd</A>" gives start 3, finish
            // 7-3=4, so "<A>###(4 characters)###</A>".
            int start = uncensored.IndexOf(opening) + opening.Length;
            int finish = uncensored.IndexOf(closing) - start;
            // A missing or empty node leaves finish at or below zero and the text unchanged.
            if (finish > 0)
            {
                return uncensored.Substring(0, start) + "###(" + finish + " characters)###" + uncensored.Substring(start + finish);
            }
            return uncensored;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error censoring log: " + e);
            // On failure the whole log text is dropped rather than logged uncensored.
            return "";
        }
    }

    /// <summary>
    /// Gets the enable web services key configuration value
    /// </summary>
    /// <returns>The enable web services configuration level</returns>
    protected int GetEnableWebServicesLevel()
    {
        int enableWebservicesDefaultLevel = 1;
        int enableWebservicesConfigurationLevel;
        // The result is never below 1; lower or missing configured values give 1.
        Configuration.TryGetValue("Configuration_EnableWebservices", out enableWebservicesConfigurationLevel);
        return Mathf.Max(enableWebservicesDefaultLevel, enableWebservicesConfigurationLevel);
    }
    /// <summary>
    /// Gets the formatted exception.
    /// </summary>
    /// <returns>The formatted exception.</returns>
    /// <param name="e">The exception.</param>
    private string GetFormattedException(Exception e)
    {
        return "[" + e.GetType() + "]" + e.Message + "\n---------Exception details---------\nStackTrace:\n" + e.StackTrace + "\nRequest:\n" + GetRequest() + "\nResponse:\n" + GetResponse() + "\n-------------";
    }
    /// <summary>
    /// Reads the fake request from the configuration or the corresponding file.
    /// </summary>
    /// <returns>The fake request.</returns>
    protected virtual string ReadFakeRequest()
    {
        string fakeRequest = string.Empty;
        string fakeRequestKey = GetFakeRequestKey();
        // An empty key turns the canned request off.
        if (!string.IsNullOrEmpty(fakeRequestKey))
        {
            try
            {
                Configuration.TryGetValue(fakeRequestKey, out fakeRequest);
            }
            catch (TellaDor.Exceptions.SMKException e)
            {
                Debug.Log(e.ToString());
            }
            // The configuration value wins; the file is read only when it is empty.
            if (string.IsNullOrEmpty(fakeRequest))
            {
                fakeRequest = ReadFake(fakeRequestKey);
            }
        }
        return fakeRequest;
    }
    /// <summary>
    /// Reads the fake response from the configuration or the corresponding file.
    /// </summary>
    /// <returns>The fake response.</returns>
    protected virtual string ReadFakeResponse()
    {
        string fakeResponse = string.Empty;
        string fakeResponseKey = GetFakeResponseKey();
        if (!string.IsNullOrEmpty(fakeResponseKey))
        {
            try
            {
                Configuration.TryGetValue(fakeResponseKey, out fakeResponse);
            }
            catch (TellaDor.Exceptions.SMKException e)
            {
                Debug.Log(e.ToString());
            }
            if (string.IsNullOrEmpty(fakeResponse))
            {
                fakeResponse = ReadFake(fakeResponseKey);
            }
        }
        return fakeResponse;
    }
    /// <summary>
    /// Reads the string from file.
    /// </summary>
    /// <returns>The string from file.</returns>
    /// <param name="file">File.</param>
    public string ReadStringFromFile(string file)
    {
        string xmlSource = string.Empty;
        try
        {
            // Any read failure yields an empty string, which callers treat as no canned data.
            StreamReader sr = new StreamReader(file);
            StringReader sw = new StringReader(sr.ReadToEnd());
            xmlSource = sw.ReadToEnd();
            sw.Close();
            sr.Close();                                                                                     
        }
        catch (Exception) { }
        return xmlSource;
    }

    public XmlDocument ReadXMLDocumentFromString(string xmlSource)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external resources referenced by the XML are not fetched.
        xmlDocument.XmlResolver = null;
        try
        {
            xmlDocument.LoadXml(xmlSource);
        }
        catch (Exception e)
        {
            Debug.LogError("WS: ReadXMLDocumentFromString error --> " + e.ToString());
        }
        return xmlDocument;
    }

    public static void WriteFileFromString(string file, string xmlSource)
    {
        if (File.Exists(file))
        {
            File.Delete(file);
        }
        using (StreamWriter outfile = new StreamWriter(file))
        {
            outfile.Write(xmlSource);
            outfile.Close();
        }
    }
    /// <summary>
    /// Writes the string from xml document.
    /// </summary>
    /// <returns>The string from xml document.</returns>
    /// <param name="xmlDocument">Xml document.</param>
    public static string WriteStringFromXMLDocument(XmlDocument xmlDocument)
    {
        return xmlDocument.OuterXml;
    }
    /// <summary>
    /// Reads the web service response from the corresponding file and increments the response index in the fake file.
    /// </summary>
    /// <returns>The response file.</returns>
    protected string ReadFake(string file)
    {
        string webServiceResponse = string.Empty;
        // The file sits two folders above the data folder and is named after the key with ".xml".
        string filePath = Application.dataPath + "/../../" + file + ".xml";
        string xmlSource = ReadStringFromFile(filePath);
        if (!string.IsNullOrEmpty(xmlSource))
        {
            XmlDocument xmlDocument = ReadXMLDocumentFromString(xmlSource);
            if (xmlDocument != null)
            {
                // The stored index marks the last transaction served; the next one is served,
                // wrapping to 0 when missing. Example: index 2 with transactions 0..2 reads 3,
                // finds none, serves 0 and stores 0.
                int index = WSFakeReader.ReadTransactionIndex(xmlDocument);
                index++;
                webServiceResponse = WSFakeReader.ReadTransactionOfIndex(xmlDocument, index);
                if (!string.IsNullOrEmpty(webServiceResponse))
                {
                    WSFakeReader.WriteTransactionIndex(ref xmlDocument, index);
                    // The file is rewritten so the next call continues from this transaction.
                    WriteFileFromString(filePath, WriteStringFromXMLDocument(xmlDocument));
                }
                else 
                {
                    index = 0; // we read the first one as in the first call we already incremented from zero. ie: the 2nd call will read the 2nd one
                    webServiceResponse = WSFakeReader.ReadTransactionOfIndex(xmlDocument, index);
                    if (!string.IsNullOrEmpty(webServiceResponse))
                    {
                        WSFakeReader.WriteTransactionIndex(ref xmlDocument, index);
                        WriteFileFromString(filePath, WriteStringFromXMLDocument(xmlDocument));
                    }
                }
            }
        }
        return webServiceResponse;
    }

    /// <summary>
    /// Gets the not started transaction state translated message
    /// </summary>
    /// <returns> The not started transaction state translated message</returns>
    protected virtual string GetNotStartedTransactionStateMessage()
    {
        return "ws_generic_NotStarted";
    }
    /// <summary>
    /// Allows WS classes to override a message shown while writing the request
    /// </summary>
    /// <returns> A state message translated </returns>
    protected virtual string GetWrittingRequestStateMessage()
    {
        return "ws_generic_WrittingRequest";
    }
    /// <summary>
    /// Allows to WS classes to override a message shown while waiting for response
    /// </summary>
    /// <returns> A state message translated </returns>
    protected virtual string GetWaitingForResponseStateMessage()
    {
        return "ws_generic_WaitingForResponse";
    }
    /// <summary>
    /// Allows to WS classes to override a message shown while reading the received response
    /// </summary>
    /// <returns> A state message translated </returns>
    protected virtual string GetReadingResponseStateMessage()
    {
        return "ws_generic_ReadingResponse";
    }
    /// <summary>
    /// Allows to WS classes to override a message shown at the end of a transaction
    /// </summary>
    /// <returns> A state message translated </returns>
    protected virtual string GetFinishedTransactionStateMessage()
    {
        return "ws_generic_Finished";
    }
}

/*
 * Fills the SimFleetManagerWS hooks with a native diagnostic call. Request ignores the request
 * text and calls SMKDiagnosticTool.checkParameters, and ReadResponse parses that text with
 * SMKDiagnosticTool.ReadCheckParametersResponse. IsError judges codes with cerberus.isOKNoActive
 * instead of the base class's isOK.
 */
#region Using Directives
using System;
using System.Resources;
using System.Runtime.InteropServices;

using ContextParamKeys;


using TellaDor.Configuration;
using TellaDor.Exceptions;
#endregion

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// A WebService for CheckParameters
    /// </summary>
    public class CheckParametersWS : SimFleetManagerWS
    {
        public CheckParametersWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {
        }

        /// <summary>
        /// IsError needs cerberus, which only the three-argument constructor sets.
        /// </summary>
        public CheckParametersWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        protected override string GetFakeRequestKey()
        {
            return string.Empty;
        }

        protected override string GetFakeResponseKey()
        {
            return string.Empty;
        }

        protected override string WriteRequest()
        {
            return "<Empty/>";
        }

        protected override bool CallInThread()
        {
            return false;
        }

        /// <summary>
        /// Copies the native result into a managed string by reading ANSI characters up to the
        /// first null byte.
        /// </summary>
        protected override string Request(string request)
        {
            return Marshal.PtrToStringAnsi(SMKDiagnosticTool.checkParameters());

        }

        /// <summary>
        /// The parser's result and this service go into WSResult; unlike the cerberus-based
        /// services, no separate return message is passed.
        /// </summary>
        protected override WSResult ReadResponse(string response)
        {
            WSResult result = new WSResult(SMKDiagnosticTool.ReadCheckParametersResponse(response), this);
            return result;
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
            return 5500;
        }

        public override bool IsError(int errorCode)
        {
            return !cerberus.isOKNoActive(errorCode);
        }


    }
}

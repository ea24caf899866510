/*
 * Launcher variant of the HWID service. Request ignores its request and calls cerberus.GetHWID,
 * and ReadResponse parses the reply with ReadGetHWIDResponse and fetches the return message
 * separately. GetHWID exposes the value cerberus extracted for the summary. It uses the same fake
 * keys, error offset and isOKNoActive check as GetHWIDWS, and its GetError maps errors under group
 * 33 exactly as the base class does.
 */
#region Using Directives
using System;
using System.Resources;

using ContextParamKeys;


using TellaDor.Configuration;
using TellaDor.Exceptions;
#endregion

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// A WebService for GetHWID
    /// </summary>
    public class GetHWIDLauncherWS : SimFleetManagerWS
    {
        public GetHWIDLauncherWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {
        }

        public GetHWIDLauncherWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        /// <summary>
        /// Resolves the descriptor for group 33 from the internal code and message and copies it
        /// out through GetErrorAux.
        /// </summary>
        protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
        {
            groupErrorCode = (33).ToString();
            errorCode = internalErrorCode.ToString();
            ErrorDescriptor errorDesc = errorresolver.GetErrorDescriptor(33, internalErrorCode, internalErrorMessage);
            GetErrorAux(errorDesc, out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
        }
        protected override string GetFakeRequestKey()
        {
            return "fakeGetHWIDRequest";
        }

        protected override string GetFakeResponseKey()
        {
            return "fakeGetHWIDResponse";
        }

        protected override string WriteRequest()
        {
            // A fixed empty element; Request sends nothing from it.
            return "<Empty/>";
        }

        protected override bool CallInThread()
        {
            return false;
        }

        protected override string Request(string request)
        {
            return cerberus.GetHWID();

        }

        protected override WSResult ReadResponse(string response)
        {
            WSResult result = new WSResult(cerberus.ReadGetHWIDResponse(response), cerberus.GetReturnMessagefromHWID(), this);
            return result;
        }

        protected override string RequestSummary()
        {
            return string.Empty;
        }

        protected override string ResponseSummary()
        {
            // Example: an id of ABC yields "HWID:ABC".
            return "HWID:"+GetHWID();
        }

        public string GetHWID()
        {
            return cerberus.GetHWIDfromHWID();
        }

        protected override int ErrorOffset()
        {
            return 5300;
        }

        public override bool IsError(int errorCode)
        {
            // Uses isOKNoActive rather than the base isOK when deciding whether a code is an
            // error.
            return !cerberus.isOKNoActive(errorCode);
        }

    }
}

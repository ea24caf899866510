/*
 * Reads the hardware id through cerberus. Request ignores its argument and calls cerberus.GetHWID,
 * and ReadResponse parses the result with ReadGetHWIDResponse and fetches the return message in a
 * separate call. ResponseSummary prints the id from GetHWID. Errors go through the base class's
 * group-33 mapping, but IsError uses isOKNoActive.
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
    public class GetHWIDWS : SimFleetManagerWS
    {
        public GetHWIDWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {
        }

        public GetHWIDWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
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
            return "<Empty/>";
        }

        protected override bool CallInThread()
        {
            return false;
        }

        /// <summary>
        /// The request text from WriteRequest plays no part in this call.
        /// </summary>
        protected override string Request(string request)
        {
            return cerberus.GetHWID();

        }

        protected override WSResult ReadResponse(string response)
        {
            // The parsed result and the return message come from two separate cerberus calls.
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
            // Same offset as GetHWIDLauncherWS.
            return 5300;
        }

        public override bool IsError(int errorCode)
        {
            // Replaces the base isOK check with isOKNoActive.
            return !cerberus.isOKNoActive(errorCode);
        }

    }
}

/*
 * Reads the serial number through cerberus. Request calls cerberus.GetSerial and ignores its
 * argument, and ReadResponse parses the reply with ReadGetSerialNumberResponse and fetches the
 * return message in a second call. ResponseSummary prints the serial that cerberus extracted.
 * Errors use the base class's group-33 mapping, while IsError uses isOKNoActive.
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
    /// A WebService for GetSerialNumber
    /// </summary>
    public class GetSerialNumberWS : SimFleetManagerWS
    {

        public GetSerialNumberWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {
        }

        public GetSerialNumberWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        protected override string GetFakeRequestKey()
        {
            return "fakeGetSerialNumberRequest";
        }

        protected override string GetFakeResponseKey()
        {
            return "fakeGetSerialNumberResponse";
        }

        protected override string WriteRequest()
        {
            return "<Empty/>";
        }

        protected override bool CallInThread()
        {
            return false;
        }

        protected override string Request(string request)
        {
            // The request text from WriteRequest is not passed on.
            return cerberus.GetSerial();

        }

        protected override WSResult ReadResponse(string response)
        {
            // The parsed result and the return message come from separate cerberus calls.
            WSResult result = new WSResult(cerberus.ReadGetSerialNumberResponse(response), cerberus.GetReturnMessagefromSerialNumber(), this);

            return result;
        }

        protected override string RequestSummary()
        {
            return string.Empty;
        }

        protected override string ResponseSummary()
        {
            // Example: a serial of S1 yields "SERIAL: S1".
            return "SERIAL: " + cerberus.GetSerialNumberfromSerialNumber();
        }

        protected override int ErrorOffset()
        {
            return 5400;
        }

        public override bool IsError(int errorCode)
        {
            // Replaces the base isOK check with isOKNoActive.
            return !cerberus.isOKNoActive(errorCode);
        }

    }
}

/*
 * Launcher variant of the serial-number service. Request calls cerberus.GetSerial without using
 * its argument, and ReadResponse parses that reply with ReadGetSerialNumberResponse and fetches
 * the return message separately. ResponseSummary prints the serial that cerberus extracted. Apart
 * from its GetError override, which maps errors under group 33 exactly as the base does, it
 * matches GetSerialNumberWS: same fake keys, offset and isOKNoActive check.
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
    /// A WebService for GetSerialNumber, works with Launcher
    /// </summary>
    public class GetSerialNumberLauncherWS : SimFleetManagerWS
    {

        public GetSerialNumberLauncherWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {
        }

        public GetSerialNumberLauncherWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        /// <summary>
        /// Copies the group-33 descriptor for the internal code and message into all four outputs
        /// via GetErrorAux.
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
            return "fakeGetSerialNumberRequest";
        }

        protected override string GetFakeResponseKey()
        {
            return "fakeGetSerialNumberResponse";
        }

        protected override string WriteRequest()
        {
            // Fixed empty element; Request never reads it.
            return "<Empty/>";
        }

        protected override bool CallInThread()
        {
            return false;
        }

        protected override string Request(string request)
        {
            return cerberus.GetSerial();

        }

        protected override WSResult ReadResponse(string response)
        {
            WSResult result = new WSResult(cerberus.ReadGetSerialNumberResponse(response), cerberus.GetReturnMessagefromSerialNumber(), this);

            return result;
        }

        protected override string RequestSummary()
        {
            return string.Empty;
        }

        protected override string ResponseSummary()
        {
            // Example: a serial of S1 yields "SERIAL: S1", with a space after the colon, unlike
            // the HWID summary.
            return "SERIAL: " + cerberus.GetSerialNumberfromSerialNumber();
        }

        protected override int ErrorOffset()
        {
            return 5400;
        }

        public override bool IsError(int errorCode)
        {
            // Uses isOKNoActive in place of the base isOK.
            return !cerberus.isOKNoActive(errorCode);
        }

    }
}

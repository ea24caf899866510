/*
 * Launcher variant of CheckSimWS. It builds its request with cerberus.WriteCheckSimLauncherRequest
 * and sends it through cerberus.CheckSim; if the response comes back null or empty, it calls
 * CheckSim once more before parsing. Errors are resolved under group 33 by errorresolver, and
 * IsError keeps the base isOK check.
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
    /// A WebService for CheckSims, to Launcher
    /// </summary>
    public class CheckSimLauncherWS : SimFleetManagerWS
    {
        public CheckSimLauncherWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {
        }

        public CheckSimLauncherWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        /// <summary>
        /// All four outputs are taken from the descriptor that errorresolver returns for group 33,
        /// the internal code and the internal message.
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
            return "fakeCheckSimLauncherRequest";
        }

        protected override string GetFakeResponseKey()
        {
            return "fakeCheckSimLauncherResponse";
        }

        protected override string WriteRequest()
        {
            return cerberus.WriteCheckSimLauncherRequest();
        }

        protected override bool CallInThread()
        {
            return false;
        }

        /// <summary>
        /// The request parameter is not used; CheckSim receives whatever GetRequest returns.
        /// </summary>
        protected override string Request(string request)
        {
            string response = cerberus.CheckSim(GetRequest());
            return response;

        }

        protected override WSResult ReadResponse(string response)
        {
            // A null or empty response triggers a second CheckSim call, whose result is parsed as
            // is, even if it is empty again.
            if (string.IsNullOrEmpty(response))
            {
                response = cerberus.CheckSim(GetRequest());
            }
            // The return message is fetched from cerberus by a separate call rather than taken
            // from the response text.
            WSResult result = new WSResult(cerberus.ReadCheckSimResponse(response), cerberus.GetReturnMessagefromCHECKSIM(), this);

            return result;
        }

        protected override string RequestSummary()
        {
            return string.Empty;
        }

        protected override string ResponseSummary()
        {
            // Example output: "AUTHENTICATION: X BATCH:True EXECUTE:False UPDATE: True", with the
            // bools printed by their default ToString.
            return "AUTHENTICATION: " + cerberus.GetAuthenticationType() +
                " BATCH:" + cerberus.isBatch() + " EXECUTE:" + cerberus.IsExecutionAllowed() + " UPDATE: " + cerberus.IsUpdateAllowed();
        }

        protected override int ErrorOffset()
        {
            return 5100;
        }

        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            return cerberus.GetAuthenticationType();
        }

    }
}

/*
 * SimFleetManagerWS is the shared base for the SimFleet services. It keeps the cerberus and
 * errorresolver collaborators, enables the service only when the web-service level is at least 1,
 * maps errors through errorresolver under group 33, and supplies the generic state-message keys.
 * CheckSimWS fills in its hooks: it writes the request with cerberus.WriteCheckSimRequest, sends
 * it through cerberus.CheckSim, and parses the reply with ReadCheckSimResponse plus a separate
 * return message.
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
    public abstract class SimFleetManagerWS : WS
    {

        /// <summary>
        /// Set only by the three-argument constructor; IsError and the subclasses' request hooks
        /// call it.
        /// </summary>
        protected ICerberus cerberus;
        protected ErrorResolver errorresolver;

        public SimFleetManagerWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base()
        {
            this.cerberus = cerberus;
            this.errorresolver = errorresolver;
            this.Configuration = Configuration;
        }

        /// <summary>
        /// Passes only the callback to WS; cerberus and errorresolver stay null, so the hooks that
        /// use them need the other constructor.
        /// </summary>
        public SimFleetManagerWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        protected override void Init()
        {

        }

        protected override bool IsEnabled()
        {
            // Example: a level of 0 or below disables the service; 1 or higher enables it.
            if (GetEnableWebServicesLevel() < 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Inverts cerberus.isOK; several subclasses replace this with isOKNoActive.
        /// </summary>
        public override bool IsError(int errorCode)
        {
            return !cerberus.isOK(errorCode);
        }

        /// <summary>
        /// Copies the descriptor's group code, error code, message and MustInterrupExecution flag
        /// into the outputs.
        /// </summary>
        protected void GetErrorAux(ErrorDescriptor error, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
        {
            groupErrorCode = error.GroupCode.ToString();
            errorCode = error.ErrorCode.ToString();
            errorMessage = error.ErrorMessage;
            hasToInterrupt = error.MustInterrupExecution;

        }

        /// <summary>
        /// Always asks errorresolver for group 33 with the internal code and message, so every
        /// service that keeps this override reports errors in that group.
        /// </summary>
        protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
        {
            groupErrorCode = (33).ToString();
            errorCode = internalErrorCode.ToString();
            ErrorDescriptor errorDesc = errorresolver.GetErrorDescriptor(33, internalErrorCode, internalErrorMessage);
            GetErrorAux(errorDesc, out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);

        }

        /// <summary>
        /// Each state hook returns a fixed key; no subclass shown overrides them, so all SimFleet
        /// services report the same state texts.
        /// </summary>
        protected override string GetNotStartedTransactionStateMessage()
        {
            return "ws_generic_NotStarted";
        }

        protected override string GetWrittingRequestStateMessage()
        {
            return "ws_generic_WrittingRequest";
        }

        protected override string GetWaitingForResponseStateMessage()
        {
            return "ws_generic_WaitingForResponse";
        }

        protected override string GetReadingResponseStateMessage()
        {
            return "ws_generic_ReadingResponse";
        }

        protected override string GetFinishedTransactionStateMessage()
        {
            return "ws_generic_Finished";
        }
    }

    /// <summary>
    /// A WebService for CheckSims
    /// </summary>
    public class CheckSimWS : SimFleetManagerWS
    {

        public CheckSimWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration Configuration)
            : base(cerberus, errorresolver, Configuration)
        {

        }

        public CheckSimWS(Action<WSResult> responseTarget)
            : base(responseTarget)
        {
        }

        protected override string GetFakeRequestKey()
        {
            return "fakeCheckSimRequest";
        }

        protected override string GetFakeResponseKey()
        {
            return "fakeCheckSimResponse";
        }

        protected override string WriteRequest()
        {
            return cerberus.WriteCheckSimRequest();
        }

        protected override bool CallInThread()
        {
            return false;
        }

        /// <summary>
        /// Ignores its parameter and sends whatever GetRequest returns.
        /// </summary>
        protected override string Request(string request)
        {
            string response = cerberus.CheckSim(GetRequest());
            return response;

        }

        protected override WSResult ReadResponse(string response)
        {
            // The parse result and the return message come from two separate cerberus calls.
            WSResult result = new WSResult(cerberus.ReadCheckSimResponse(response), cerberus.GetReturnMessagefromCHECKSIM(), this);

            return result;
        }

        protected override string RequestSummary()
        {
            return string.Empty;
        }

        protected override string ResponseSummary()
        {
            // Reports the authentication type and the batch, execute and update flags, e.g.
            // "AUTHENTICATION: X BATCH:False EXECUTE:True UPDATE: True".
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

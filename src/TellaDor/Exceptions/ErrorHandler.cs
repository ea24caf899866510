/*
 * Turns an error group and code into a popup on the simulator's PlayMaker state machine, then
 * sends a log entry. It gets the descriptor from the resolver and builds a PopUpData with a
 * localized message. It stores that data in the FSM's gLoginError variable, fires gOnError, and
 * logs with the current simulator's serial number and HWID when they are known. The FSM is fetched
 * on the first call and kept.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using SMKCOM;
using System;

namespace TellaDor.Exceptions
{
    public class ErrorHandler : IErrorHandler
    {
        private readonly FsmFactory fsmFactory;
        private readonly ErrorResolver errorResolver;
        private readonly ILocalizationService localization;
        private readonly IContextService context;
        private PlayMakerFSM fsm;

        public ErrorHandler(FsmFactory factory, ErrorResolver errorResolver, ILocalizationService loc, IContextService context)
        {
            this.fsmFactory = factory;
            this.errorResolver = errorResolver;
            this.localization = loc;
            this.context = context;
        }

        public void RaiseError(int errGroup, int errCode, String exceptionMessage)
        {
            if (fsm == null)
            {
                fsm = fsmFactory.GetSimulatorFsm().GetComponent<PlayMakerFSM>();
            }

            ErrorDescriptor descriptor = errorResolver.GetErrorDescriptor(errGroup, errCode, exceptionMessage);
            PopUpData data = UnityEngine.ScriptableObject.CreateInstance<PopUpData>();
            // The button count follows the descriptor: 0 when the error must interrupt execution,
            // otherwise 1.
            data.buttons = descriptor.MustInterrupExecution ? 0 : 1;
            data.message = String.Format("{0} [{1}.{2}] \n {3} \n {4}", localization.Get("error_code"), errGroup, errCode, localization.Get(descriptor.ErrorMessage), descriptor.TechMessage);
            data.title = "Error";
            // When the FSM is already in its Error state, the call returns here, so neither a
            // second popup event nor the log entry is sent.
            if (fsm.ActiveStateName == "Error")
            {
                return;
            }

            FsmObject FsmObject = fsm.FsmVariables.GetFsmObject("gLoginError");
            if (FsmObject != null)
            {
                FsmObject.Value = data;
            }
            fsm.SendEvent("gOnError");
            // The integer group is cast to GROUP_TAGS only to get a name for the log; a group with
            // no matching member prints as its number.
            GROUP_TAGS group = (GROUP_TAGS)errGroup;
            // Missing simulator info gives an empty HWID and an empty serial number in the log.
            string hwid = context.CurrentSimulatorInfo != null ? context.CurrentSimulatorInfo.HWID : string.Empty;
            LOG.sendLog(context.CurrentSimulatorInfo != null ? context.CurrentSimulatorInfo.SerialNumber : string.Empty, hwid, "Exception", data.message, DateTime.Now.ToString("yyyyMMddhhmmss"), group.ToString(), true);
        }
    }
}

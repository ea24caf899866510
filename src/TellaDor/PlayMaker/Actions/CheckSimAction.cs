/*
 * Validates the simulator through the SimFleet service and routes the FSM to eventContinue or
 * eventError. ExecuteSimFleetOperation, called from the base OnEnter, attaches three result
 * handlers and starts validation. Each handler detaches itself after one result and either records
 * success in its flag or stores an error popup and fires eventError. TryValidate runs after every
 * success and continues only when all three flags are set. It then publishes the service's HWID,
 * serial number and IP as a SimulatorInfo to the context service and to storeSimulatorInfo.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.HUD;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK SimFleet")]
    public class CheckSimAction : SimFleetFsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        public FsmObject storeSimulatorInfo;
        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        /// <summary>
        /// Each flag is set by the matching handler on a successful result; TryValidate needs all
        /// three.
        /// </summary>
        bool hwidValidated = false;
        bool serialnumberValidated = false;
        bool checksimValidated = false;

        private readonly string logTag = typeof(CheckSimAction).ToString();

        public override void ExecuteSimFleetOperation()
        {
            Debug.Log(logTag + " Executing SimFleet Operation: CheckSim");

            // Handlers are attached before the call so that results raised while the validation
            // runs are received.
            SimFleetService.OnHWIdResult += HandleHWIDResult;
            SimFleetService.OnSerialNumberResult += HandleSerialNumberResult;
            SimFleetService.OnCheckSimResult += HandleCheckSimResult;
            try
            {
                SimFleetService.SynchronousValidateSystem();
            }
            catch (Exception e)
            {
                // A thrown exception is reported with the fixed title "ERROR: 32.5" and the
                // exception message, through the same popup variable the handlers use.
                Debug.Log(logTag + " " + e.Message);
                var data5 = ScriptableObject.CreateInstance<PopUpData>();
                data5.title = string.Format("ERROR: {0}.{1}", 32, 5);
                data5.message = e.Message;
                // The popup goes into the FSM variable whose name matches storeInteropResultsIn,
                // looked up in this action's FSM rather than written through the field itself.
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = data5;
                Fsm.Event(eventError);
            }

        }

        void HandleHWIDResult(WSResult result)
        {
            SimFleetService.OnHWIdResult -= HandleHWIDResult;
            // HWID and serial number results fail when GetHasToInterrupt is true, whereas the
            // check-sim result uses IsError.
            if (result.GetHasToInterrupt())
            {
                Debug.LogError(logTag + " Operation HandleHWIDResult failed");
                
                Debug.Log(logTag + " Raise " + eventError.Name);
                
                var data = ScriptableObject.CreateInstance<PopUpData>();
                // The title joins group error code and return code with a dot; a group code of 3
                // with return code 7 gives "ERROR: 3.7".
                data.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode().ToString();
                data.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = data;
                Fsm.Event(eventError);
            }
            else
            {
                hwidValidated = true;

                TryValidate();
            }
        }
        
        void HandleSerialNumberResult(WSResult result)
        {
            SimFleetService.OnSerialNumberResult -= HandleSerialNumberResult;
            if (result.GetHasToInterrupt())
            {
                Debug.LogError(logTag + " Operation HandleSerialNumberResult failed");
                
                Debug.Log(logTag + " Raise " + eventError.Name);

                var data3 = ScriptableObject.CreateInstance<PopUpData>();
                data3.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode().ToString();
                data3.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = data3;
                Fsm.Event(eventError);
            }
            else
            {
                serialnumberValidated = true;

                TryValidate();
            }
        }

        void HandleCheckSimResult(WSResult result)
        {
            // Once any handler fails, its flag stays false and the handler is detached, so
            // TryValidate can no longer reach eventContinue.
            SimFleetService.OnCheckSimResult -= HandleCheckSimResult;
            if (result.IsError())
            {
                Debug.LogError(logTag + " Operation HandleCheckSimResult failed");
                
                Debug.Log(logTag + " Raise " + eventError.Name);
                
                var data = ScriptableObject.CreateInstance<PopUpData>();
                data.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode().ToString();
                data.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = data;
                Fsm.Event(eventError);
            }
            else
            {
                checksimValidated = true;

                TryValidate();
            }
        }

        void TryValidate()
        {
            if (hwidValidated && serialnumberValidated && checksimValidated)
            {
                // A new SimulatorInfo ScriptableObject is created each time, and the same instance
                // is shared by the context service and storeSimulatorInfo.
                var simulatorInfo = ScriptableObject.CreateInstance<TellaDor.Services.SimulatorInfo>();                
                simulatorInfo.HWID = SimFleetService.HWID;
                simulatorInfo.SerialNumber = SimFleetService.SerialNumber;
                simulatorInfo.IP = SimFleetService.IP;
                ContextService.CurrentSimulatorInfo = simulatorInfo;
                storeSimulatorInfo.Value = simulatorInfo;
                Debug.Log(logTag + " Operation ValidateAction successfull");
                Debug.Log(logTag + " Raise " + eventError.Name);
                Fsm.Event(eventContinue);
            }
        }
    }
}

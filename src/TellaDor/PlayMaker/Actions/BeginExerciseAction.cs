/*
 * Starts an exercise through the interop service and turns its asynchronous result into a
 * PlayMaker event. ExecuteInteropOperation subscribes a handler and then calls BeginExercise. The
 * handler unsubscribes, keeps the result and puts either EventContinue or EventError into the
 * inherited nextEvent. On a later OnUpdate, if the error event is pending and not yet fired, a
 * popup payload is built from the stored result before the base update runs.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.HUD;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class BeginExerciseAction : InteropFsmStateAction
    {
        /// <summary>
        /// Prefix for every log line of this action; it is the full type name, namespace included.
        /// </summary>
        private readonly string logTag = typeof(BeginExerciseAction).ToString();

        #region Public Fields

        [UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent EventError;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject StoreInteropResultsIn;

        #endregion Public Fields

        #region PlayMaker Functions

        public override void OnUpdate()
        {
            // Acts only after a result has chosen an event and while the inherited nextEventFired
            // flag is still false.
            if (nextEvent != null && !nextEventFired)
            {
                if (nextEvent == EventError)
                {
                    // Puts the failure message into a popup titled Error and stores it in
                    // StoreInteropResultsIn, where the FSM can read it.
                    PopUpData popUpData = ScriptableObject.CreateInstance<PopUpData>();
                    popUpData.buttons = (storedResult.HasToInterrupt) ? 0 : 1; // In the case of an interrupt, we will leave the scene to the home screen.
                    popUpData.message = storedResult.Message;
                    popUpData.title = "Error";
                    StoreInteropResultsIn.Value = popUpData;
                }
            }
            base.OnUpdate();
        }

        #endregion Functions PlayMaker

        #region Other Functions

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: BeginExerciseAction");

            // Subscribing before BeginExercise is called means a result raised during that call is
            // still caught.
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.BeginExercise();
        }

        private void HandleOnInteropResult(IInterOpResult result)
        {
            // Removes itself first, so it handles exactly one result and a later operation's
            // result cannot change this action's event.
            InteropService.OnInteropResult -= HandleOnInteropResult;
            storedResult = result;

            if (result.Success)
            {
                Debug.Log(logTag + "Operation BeginExerciseAction successfull");
                Debug.Log(logTag + " Raise " + EventContinue.Name);

                // The value is the local clock as a yyyy-MM-dd HH:mm:ss string, not a DateTime.
                ContextService.SetVariableValue("SessionBeginTime", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)); // set session begin time same time as new one on beginexecrcise. Important for variable logic
                nextEvent = EventContinue;
            }
            else
            {
                Debug.LogError(logTag + " Operation BeginExerciseAction fail");
                Debug.LogError(logTag + " Raise " + EventError.Name);
                nextEvent = EventError;
            }
        }

        #endregion Other Functions
    }
}

/*
 * Ends the exercise through the interop service, passing the result object held in an FSM
 * variable, and leaves the state by a continue or an error event. The callback stores the reply in
 * the inherited storedResult and picks the event. On an error, the next update builds a popup for
 * storeInteropResultsIn before the base class fires the event once.
 */
using TellaDor.HUD;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Interop")]
    public class EndExerciseAction : InteropFsmStateAction
    {
        [UIHint(UIHint.Variable)] public FsmEvent EventContinue;
        [UIHint(UIHint.Variable)] public FsmEvent EventError;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        public FsmObject ExerciseResult;

        private readonly string logTag = typeof(EndExerciseAction).ToString();

        public override void OnUpdate()
        {
            // This runs only in the update before the base class fires the chosen event, so the
            // popup is written once. The callback sets storedResult before nextEvent, so
            // storedResult is already filled here.
            if (nextEvent != null && !nextEventFired)
                if (nextEvent == EventError)
                {
                    var popupResult = (PopUpData) ScriptableObject.CreateInstance(typeof(PopUpData));
                    // An error that has to interrupt gets a popup with zero buttons; any other
                    // error gets one button.
                    popupResult.buttons = storedResult.HasToInterrupt ? 0 : 1;
                    popupResult.message = storedResult.Message;
                    popupResult.title = "Error";

                    storeInteropResultsIn.Value = popupResult;
                }

            // Keep this call after the popup step: it marks the event as fired, and if it ran
            // first the block above would be skipped.
            base.OnUpdate();
        }

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: EndExerciseAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.EndExercise((IExerciseResult) ExerciseResult.Value);
        }

        private void HandleOnInteropResult(IInterOpResult result)
        {
            InteropService.OnInteropResult -= HandleOnInteropResult;
            storedResult = result;
            if (result.Success)
            {
                Debug.Log(logTag + " Operation EndExerciseAction successfull");
                Debug.Log(logTag + " Raise " + EventContinue.Name);
                nextEvent = EventContinue;
            }
            else
            {
                Debug.LogError(logTag + " Operation EndExerciseAction fail");
                Debug.LogError(logTag + " Raise " + EventError.Name);
                nextEvent = EventError;
            }
        }
    }
}

/*
 * Ends the current exercise through the interop service's EndExercise call. It then queues
 * EventContinue as the next event once any interop result arrives.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class CancelExerciseAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(EndExerciseAction).ToString();

        #region Public Fields

        [UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;

        public FsmObject ExerciseResult;

        #endregion Public Fields

        #region Other Functions

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: EndExerciseAction");

            InteropService.OnInteropResult += HandleOnInteropResult;
            ExerciseResult = null;
            InteropService.EndExercise((IExerciseResult)(object)ExerciseResult);
        }

        /// <summary>
        /// The result's content is ignored: success and failure both lead to EventContinue.
        /// </summary>
        private void HandleOnInteropResult(TellaDor.Services.Interop.IInterOpResult result)
        {
            nextEvent = EventContinue;
        }

        #endregion Other Functions
    }
}

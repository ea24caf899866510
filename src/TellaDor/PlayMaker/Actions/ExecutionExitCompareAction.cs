/*
 * Compares the exit cause held in an FSM object variable with a cause chosen in the inspector,
 * then sends the Equal or the Different event. The comparison runs once when the state is entered,
 * and again on every update only when EveryFrame is set.
 */
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Exercise")]
    public class ExecutionExitCompareAction : FsmStateAction
    {
        [RequiredField] public FsmObject ExerciseExitCauseResult;
        public ExecutionExitCause ExitCause;
        public bool EveryFrame;

        [Tooltip("Event sent if Exit Cause is equal")]
        public FsmEvent Equal;

        [Tooltip("Event sent if Exit Cause is different")]
        public FsmEvent Different;

        public override void Reset()
        {
            ExerciseExitCauseResult = null;
            ExitCause = ExecutionExitCause.EXERCISE_DONE;
            Equal = null;
            Different = null;
        }

        public override void OnEnter()
        {
            CompareExitCause();

            if (!EveryFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            CompareExitCause();
        }

        public override string ErrorCheck()
        {
            // An empty string means no problem. The message appears only when neither event is
            // assigned, because the comparison would then send nothing.
            if (FsmEvent.IsNullOrEmpty(Equal) && FsmEvent.IsNullOrEmpty(Different))
                return "Action sends no events!";
            return "";
        }

        private void CompareExitCause()
        {
            // The variable must hold an ExerciseResultConfiguration; the cast throws for any other
            // type.
            var exerciseResult = (ExerciseResultConfiguration) ExerciseExitCauseResult.Value;
            if (ExitCause != exerciseResult.ExerciseExitCause)
            {
                if (Different != null) Fsm.Event(Different);
            }
            else
            {
                if (Equal != null) Fsm.Event(Equal);
            }
        }
    }
}

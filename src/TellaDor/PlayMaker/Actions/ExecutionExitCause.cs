/*
 * The reasons an execution ended: time-outs, escape or cancel, exercise or unit done, and three
 * demo variants; EXERCISE_TIME_OUT is zero.
 */
namespace TellaDor.PlayMaker.Actions
{
    public enum ExecutionExitCause
    {
        EXERCISE_TIME_OUT,
        SESSION_TIME_OUT,
        INACTIVITY_TIME_OUT,
        ESCAPE_PRESSED,
        CANCEL_PRESSED,
        EXERCISE_DONE,
		UNIT_DONE,
        ESCAPE_PRESSED_DEMO,
        INACTIVITY_TIME_OUT_DEMO,
        SESSION_TIME_OUT_DEMO
    }
}

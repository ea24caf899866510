/*
 * Sends sendEvent to eventTarget when the Bool variable equals the configured boolValue. Without
 * everyFrame it checks once on enter and finishes. With everyFrame it checks on enter and again
 * each frame, and can send the event repeatedly.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[ActionTarget(typeof(PlayMakerFSM), "eventTarget", false)]
	[ActionTarget(typeof(GameObject), "eventTarget", false)]
	[Tooltip("Sends an Event if bool param is true. NOTE: To send events between FSMs they must be marked as Global in the Events Browser.")]
	public class SendEventIfBoolValue : FsmStateAction
	{
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[RequiredField]
		[Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		public FsmEvent sendEvent;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to check.")]
		public FsmBool boolVariable;

		/// <summary>
		/// The event fires when boolVariable matches this value, so setting this to false sends the
		/// event while the variable is false.
		/// </summary>
		[Tooltip("boolVariable value. If it is true, send event.")]
		public bool boolValue;

		[Tooltip("Repeat every frame. Rarely needed, but can be useful when sending events to other FSMs.")]
		public bool everyFrame;

		public override void Reset()
		{
			eventTarget = null;
			sendEvent = null;
			boolVariable = null;
			everyFrame = false;
			boolValue = false;
		}

		public override void OnEnter()
		{
			// For example, with boolValue true and the variable false, nothing is sent.
			if (boolVariable.Value == boolValue) 
				Fsm.Event (eventTarget, sendEvent);
			if (!everyFrame)
				Finish();
		}

		public override void OnUpdate()
		{
			if (!everyFrame)
				Finish();
			else 
				if (boolVariable.Value == boolValue) 
					Fsm.Event (eventTarget, sendEvent);
		}
	}
}

/*
 * Compares two Bool variables and passes either the equal or the not-equal event to Fsm.Event. It
 * runs once on enter, or every frame with everyFrame. ErrorCheck reports a setup where neither
 * event is assigned.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Compares 2 Booleans and sends Events based on the result.
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class BoolCompare : FsmStateAction
	{
		[RequiredField]
		public FsmBool boolean1;
		[RequiredField]
		public FsmBool boolean2;

		[Tooltip("Event sent if bool 1 equals bool 2")]
		public FsmEvent equal;

		[Tooltip("Event sent if bool 1 does not equal bool 2")]
		public FsmEvent notEqual;

		public bool everyFrame;

		public override void Reset()
		{
			boolean1 = false;
			boolean2 = false;
			equal = null;
			notEqual = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoIntCompare();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoIntCompare();
		}

		/// <summary>
		/// Each call picks exactly one of the two events. With everyFrame set, the same event is
		/// raised again every frame while the values stay unchanged.
		/// </summary>
		void DoIntCompare()
		{
			if (boolean1.Value == boolean2.Value)
			{
				Fsm.Event(equal);
			}
			else
			{
				Fsm.Event(notEqual);
			}
		}
		
		public override string ErrorCheck()
		{
			return (FsmEvent.IsNullOrEmpty(equal) &&
				FsmEvent.IsNullOrEmpty(notEqual)) ? "Action sends no events!" : "";
		}
	}
}

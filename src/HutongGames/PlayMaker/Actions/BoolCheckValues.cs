/*
 * Sends one event when every listed Bool variable matches the plain bool at the same index. The
 * check runs once on enter, and again each frame while everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Tests if the given Bool Variables have their needed values.")]
	public class BoolCheckValues : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variables to check.")]
		public FsmBool[] boolVariables;
		
		[Tooltip("The values of the variables.")]
		public bool[] variableValues;
		
		[Tooltip("Event to send if the Bool variables values are the needed ones.")]
		public FsmEvent sendEvent;
		
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			variableValues = null;
			boolVariables = null;
			sendEvent = null;
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			NeededValues();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			NeededValues();
		}

		void NeededValues()
		{
			// If the arrays are empty or differ in length, the check does nothing. For example,
			// three variables with two values never sends the event.
			if(boolVariables.Length <= 0 || boolVariables.Length != variableValues.Length)
				return;
			
			for(int i = 0; i < boolVariables.Length; i++)
			{
				if(boolVariables[i].Value != variableValues[i])
				{
					break;
				}
				else if(i == (boolVariables.Length - 1))
				{
					// This is reached only when the loop gets to the last index with no mismatch,
					// so every pair must agree before the event is sent.
					Fsm.Event(sendEvent);
					break;
				}
			}
		}
	}
}

/*
 * Stores true in the Bool variable only when the String variable is the exact text "true", and
 * false for any other text. It runs once on enter, or every frame with everyFrame.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Convert)]
	[HutongGames.PlayMaker.Tooltip("Converts an String value to an Int value.")]
	public class ConvertStringToBool : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The String variable to convert to an boolean.")]
		public FsmString stringVariable;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Store the result in an Int variable.")]
		public FsmBool boolVariable;

		[Tooltip("Repeat every frame. Useful if the String variable is changing.")]
		public bool everyFrame;
		

		public override void Reset()
		{
			boolVariable = null;
			stringVariable = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoConvertStringToBool();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoConvertStringToBool();
		}

		void DoConvertStringToBool()
		{
			// string.Equals(string) compares ordinally and is case-sensitive, so "True", "TRUE" or
			// " true" all store false.
			boolVariable.Value = stringVariable.Value.Equals("true");
		}
	}
}

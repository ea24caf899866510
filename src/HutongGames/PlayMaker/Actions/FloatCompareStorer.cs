/*
 * Compares two Float variables and writes three Bool results: equal within a tolerance, strictly
 * less, and strictly greater. It runs once on enter, or every frame with everyFrame, and
 * overwrites all three outputs on each pass.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Stores Booleans based on the comparison of 2 Floats.")]
	public class FloatCompareStorer : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The first float variable.")]
		public FsmFloat float1;
		
		[RequiredField]
		[Tooltip("The second float variable.")]
		public FsmFloat float2;
		
		[RequiredField]		
		[Tooltip("Tolerance for the Equal test (almost equal).\nNOTE: Floats that look the same are often not exactly the same, so you often need to use a small tolerance.")]
		public FsmFloat tolerance;
			
		[Tooltip("Bool stored if Float 1 equals Float 2 (within Tolerance)")]
		public FsmBool equal;
		
		[Tooltip("Bool stored if Float 1 is less than Float 2")]
		public FsmBool lessThan;
		
		[Tooltip("Bool stored if Float 1 is greater than Float 2")]
		public FsmBool greaterThan;
		
		[Tooltip("Repeat every frame. Useful if the variables are changing and you're waiting for a particular result.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			float1 = 0f;
			float2 = 0f;
			tolerance = 0f;
			equal = null;
			lessThan = null;
			greaterThan = null;
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			DoCompare();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			DoCompare();
		}
		
		void DoCompare()
		{
			// Equality tests the absolute difference against the tolerance. For example, 1.0 and
			// 1.05 with tolerance 0.1 store equal as true, while a tolerance of 0 counts only
			// identical values.
			equal.Value   = Mathf.Abs(float1.Value - float2.Value) <= tolerance.Value;
			// The less and greater tests ignore the tolerance, so in that example lessThan is also
			// true. Equal can therefore be true alongside one of the other two results.
			lessThan.Value    = float1.Value < float2.Value;
			greaterThan.Value = float1.Value > float2.Value;
		}
	}
}

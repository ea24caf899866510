using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Use this action to check if the first value reaches de X percentage to achieve or not the second value
    /// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Sends Events based on the comparison of 2 Floats.")]
	public class FloatCompareWithPercentage : FsmStateAction
	{
        #region Public Properties
		[RequiredField]
		[Tooltip("The first float variable.")]
		public FsmFloat float1;
		
		[RequiredField]
		[Tooltip("The second float variable.")]
		public FsmFloat float2;

        /// <summary>
        /// This is given in percent, so 10 means ten percent, not 0.1. At 0, any difference sends
        /// an event.
        /// </summary>
        [Tooltip("Tolerance for the percentage.")]
        public FsmFloat tolerancePercentage;
		
		[Tooltip("Event sent if Float 1 is less than Float 2")]
		public FsmEvent lessThan;
		
		[Tooltip("Event sent if Float 1 minus the X percentage is greater than Float 2")]
		public FsmEvent greaterThan;
		
		[Tooltip("Repeat every frame. Useful if the variables are changing and you're waiting for a particular result.")]
		public bool everyFrame;
        #endregion

        /// <summary>
        /// Reset the values
        /// </summary>
		public override void Reset()
		{
			float1 = 0f;
			float2 = 0f;
            tolerancePercentage = 0f;
			lessThan = null;
			greaterThan = null;
			everyFrame = false;
		}
		
        /// <summary>
        /// Unity / Playmaker Enter Function
        /// </summary>
		public override void OnEnter()
		{
			DoCompare();
			
			// With everyFrame set, comparing continues until the state exits, sending an event
			// each frame that float2 lies outside the band.
			if (!everyFrame)
			{
				Finish();
			}
		}
		
        /// <summary>
        /// Unity / Playmaker OnUpdate
        /// </summary>
		public override void OnUpdate()
		{
			DoCompare();
		}
		
        /// <summary>
        /// Do the compare to get the correct output
        /// </summary>
		void DoCompare()
		{
            // The band is a percentage of float1, not float2. For example, float1 100 with 10
            // percent sends lessThan when float2 is above 110 and greaterThan when float2 is below
            // 90. Values inside the band, edges included, send no event.
            if (Mathf.Abs(float1.Value) * tolerancePercentage.Value/100 + float1.Value < float2.Value)
			{
				Fsm.Event(lessThan);
			}
            else if ((float1.Value - Mathf.Abs(float1.Value) * tolerancePercentage.Value / 100f) > float2.Value)
			{
				Fsm.Event(greaterThan);
			}
		}

        /// <summary>
        /// Check if the given configuration is a feasible one
        /// </summary>
        /// <returns></returns>
		public override string ErrorCheck()
		{
			// This warns only when both events are unset.
			return (FsmEvent.IsNullOrEmpty(lessThan) &&
				FsmEvent.IsNullOrEmpty(greaterThan)) ? "Action sends no events!" : "";
		}
	}
}

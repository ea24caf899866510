/*
 * Forces a garbage collection on entering the state when collectionOn is true, then finishes in
 * the same frame.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Garbage Collection.
	/// </summary>
	[ActionCategory("Garbage Collection")]
	[Tooltip("Request a collection explicitly")]
	public class GarbageCollection : FsmStateAction
	{
		[Tooltip("Allow Garbage Collection")]
		public FsmBool collectionOn;


		public override void Reset()
		{
			collectionOn = true;
		}

		public override void OnEnter()
		{
			// When collectionOn is false, the action only finishes.
			if (collectionOn.Value)
				System.GC.Collect();

			Finish();
		}
	}

}

/*
 * PlayMaker action that logs its Awake, OnEnter and OnUpdate callbacks. It never calls Finish, so
 * OnUpdate logs every frame while its state is active.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Test")]
	public class TestPMAction : FsmStateAction
	{
		public override void Awake()
		{
			base.Awake();
			Debug.Log("Awake");
		}

		public override void OnEnter()
		{
			base.OnEnter();
			Debug.Log("OnEnter");
		}

		public override void OnUpdate()
		{
			Debug.Log("OnUpdate");
		}
	}
}

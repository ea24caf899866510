/*
 * Four network service actions: restart discovery under a new name, start the network, stop the
 * network, and stop discovery. Only the discovery restart spans several frames; the others call
 * the service and finish in the same frame.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
#pragma warning disable 0649
namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR NetworkService")]
	public class StartDiscovery : FsmStateAction
	{
		[Inject]
		INetworkService networkService;
		[Inject]
		IContextService context;
		[Inject]
		ISimFleetService simfleet;

		/// <summary>
		/// Status advertised through discovery, converted to text with ToString.
		/// </summary>
		[SerializeField]
		public SimulatorStatus simStatus;

		public override void OnEnter()
		{
			base.OnEnter();
			Execute();
		}

		private void Execute()
		{
			StartCoroutine(ChangeDiscovery());
		}
	
		/// <summary>
		/// The name is "PI" on a client station, and the current student's name otherwise.
		/// </summary>
		IEnumerator ChangeDiscovery()
		{
			string name = networkService.IsClient() ? "PI" : context.CurrentStudent.Name;
            // Discovery is stopped and restarted with a quarter-second pause on each side. The
            // action finishes only after the second pause, about half a second after entry.
            networkService.StopDiscovery();
			yield return new WaitForSeconds(0.25f);
			// The advertisement carries the name, the status text and the simfleet serial number.
			networkService.StartDiscovery(name, simStatus.ToString(), simfleet.SerialNumber);
			yield return new WaitForSeconds(0.25f);
			Finish();
		}
	}

	[ActionCategory("JALTALOR NetworkService")]
	public class StartNetAction : FsmStateAction
	{
		[Inject]
		INetworkService networkService;

		public override void OnEnter()
		{
			base.OnEnter();
			Execute();
		}

		private void Execute()
		{
			networkService.StartNetwork();
			Finish();
		}
	}

	[ActionCategory("JALTALOR NetworkService")]
	public class StopNetAction : FsmStateAction
	{
		[Inject]
		INetworkService networkService;

		public override void OnEnter()
		{
			base.OnEnter();
			Execute();
		}

		private void Execute()
		{
			networkService.StopNetwork();
			Finish();
		}
	}

	[ActionCategory("JALTALOR NetworkService")]
	public class StopDiscovery : FsmStateAction
	{
		[Inject]
		INetworkService networkService;

		public override void OnEnter()
		{
			base.OnEnter();
			Execute();
		}

		private void Execute()
		{
			networkService.StopDiscovery();
			Finish();
		}
	}
}

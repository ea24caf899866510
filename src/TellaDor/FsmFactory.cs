/*
 * Instantiates the simulator and login state-machine prefabs through the Zenject container, using
 * prefab resource names read from configuration. It then has each prefab's FsmInjector inject its
 * actions. Each prefab is created on first request and cached, and the Get methods return the
 * cached object, or null before creation.
 */
namespace TellaDor {
	using TellaDor.Configuration;
	using System.Xml.Serialization;
	using UnityEngine;
	using Zenject;

	public class FsmFactory {
		private DiContainer container;
		private IConfiguration configuration;
		private GameObject simulatorFsm;
		private GameObject loginFsm;

		public FsmFactory (DiContainer container, IConfiguration configuration) {
			this.container = container;
			this.configuration = configuration;

		}

		public GameObject CreateAndInjectSimulatorFsm ()
		{
			// Unity's == null is also true for a destroyed GameObject, so a destroyed simulator
			// FSM is built again on the next call.
			if (simulatorFsm == null) {
				string fsmName;
				configuration.TryGetValue("Product_SimulatorFsmPrefabName", out fsmName);
				Debug.Log ("Instantiating Simulator FSM [" + fsmName + "] for product [" + configuration.GetValue ("Product_Key") + "]");
				simulatorFsm = container.InstantiatePrefabResource (fsmName);
				FsmInjector fsmInjector = simulatorFsm.GetComponent<FsmInjector> ();
				fsmInjector.InjectFsmActions ();
			}

			return simulatorFsm;
		}

		public GameObject GetSimulatorFsm() {
			return simulatorFsm;
		}

		public GameObject CreateAndInjectLoginFsm ()
		{
			if (loginFsm == null) {
				string fsmName;
				configuration.TryGetValue("Product_LoginFsmPrefabName", out fsmName);
				string cntry;
				configuration.TryGetValue("Configuration_Country", out cntry);

				Debug.Log ("Instantiating Simulator FSM [" + fsmName + "] for product [" + configuration.GetValue ("Product_Key") + "_" + cntry + "]");
				loginFsm = container.InstantiatePrefabResource (fsmName);
				FsmInjector fsmInjector = loginFsm.GetComponent<FsmInjector> ();
				fsmInjector.InjectFsmActions ();
			}

			return loginFsm;
		}

		public GameObject GetLoginFsm() {
			return loginFsm;
		}
	}
}

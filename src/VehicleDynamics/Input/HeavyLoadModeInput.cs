/*
 * Every Update polls the heavy-load button and sets the mode active exactly while the button is
 * held.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class HeavyLoadModeInput : VehicleComponentInput<IHeavyLoadMode>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int HeavyLoadModeID = 505;
		
		public override void Update()
		{
			component.SetActive(inputService.GetButton(HeavyLoadModeID));
		}
	}
}

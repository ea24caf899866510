/*
 * Maps a pickup's transfer case, differential lock and chains onto its ITransfer component each
 * frame. The transfer state comes from two held switches: with neither held the state is 2H, the
 * first switch gives 4H even if the second is also held, and the second alone gives 4L. The
 * matching flag is set true and the other two false. SetChains is called once per fresh press of
 * the chains button.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class Pickup4x4Input : VehicleComponentInput<ITransfer>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int trans1 = 264;

		[ActionIdProperty(typeof(RewiredActions))]
		public int trans2 = 265;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int rdlock = 67;

		[ActionIdProperty(typeof(RewiredActions))]
		public int rotaryLights = 447;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int chains = 266;

		public override void Update()
		{
			component.SetTransferInput(GetTransferStatus());
			component.SetDifferentialBlock(inputService.GetButton(rdlock));
			if (inputService.GetButtonDown(chains))
				SetChains();
		}

		TransferState GetTransferStatus()
		{
			var transferHigh = inputService.GetButton(trans1);
			var transferLow = inputService.GetButton(trans2);

			if (!transferHigh && !transferLow)
			{
				component.SetTwoH(true);
				component.SetFourH(false);
				component.SetFourL(false);
				return TransferState.TwoH;
			}
			if (transferHigh)
			{
				component.SetTwoH(false);
				component.SetFourH(true);
				component.SetFourL(false);
				return TransferState.FourH;
			}
			component.SetTwoH(false);
			component.SetFourH(false);
			component.SetFourL(true);
			return TransferState.FourL;
		}

		void SetChains()
		{
			component.SetChains();
		}

	}
}

/*
 * Each frame sets the right and then the left stabilizer from a pair of up and down buttons.
 */
using Rewired;
using TellaDor.Services;
using VehicleDynamics;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class StabilizersInput : VehicleComponentInput<IStabilizers>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int stabilizerLeftUpInputID = 271;

		[ActionIdProperty(typeof(RewiredActions))]
		public int stabilizerLeftDownInputID = 272;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int stabilizerRightUpInputID = 276;

		[ActionIdProperty(typeof(RewiredActions))]
		public int stabilizerRightDownInputID = 277;

		public override void Update()
		{
			float rightInput = GetInput(stabilizerRightUpInputID, stabilizerRightDownInputID);
			component.SetRightInput(rightInput);
			float leftInput = GetInput(stabilizerLeftUpInputID, stabilizerLeftDownInputID);
			component.SetLeftInput(leftInput);
		}

		/// <summary>
		/// Up maps to -1 and down to +1. Up is checked first, so holding both gives -1, and holding
		/// neither gives 0.
		/// </summary>
		float GetInput(int actionIdUp, int actionIdDown)
		{
			var upButton = inputService.GetButton(actionIdUp);
			if (upButton)
				return -1f;

			var downButton = inputService.GetButton(actionIdDown);
			if (downButton)
				return 1f;

			return 0f;
		}
	}
}

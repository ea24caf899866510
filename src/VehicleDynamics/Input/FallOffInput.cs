/*
 * Each Update, a press of the fall-off button makes the rider fall off when standing and get up
 * when fallen.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class FallOffInput : BaseInputModule
	{
        [ActionIdProperty(typeof(RewiredActions))]
        public int fallOffId = 242;

        private IFallOff fallOffController;
        
        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            
            fallOffController = v.GetInteriorComponent<IFallOff>();
        }

        public override void Update()
		{
			// GetButtonDown fires once per press, so holding the button does not keep toggling.
			if (inputService.GetButtonDown(fallOffId))
			{
				if (!fallOffController.IsFallOff)
				{
					fallOffController.FallOff();
				}
				else
				{
					fallOffController.GetUp();
				}
			}
        }
	}
}

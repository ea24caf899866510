/*
 * Extends the key input for scooters with the motorcycle block rules plus one more. Once the key
 * is out of Off, ignition stays blocked until the rear brake is held.
 */
namespace VehicleDynamics.Input
{
    using System;

    [Serializable]
    public class ScooterIgnitionInput : VehicleKeyInput
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int killSwitchButton = 233;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int kickStandButton = 234;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int RearBrake = 232;

        private IGearbox gearbox;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);

            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        public override void FixedUpdate()
        {
            var ignitionBlocked = GetIgnitionBlocked();
            ignitionController.SetBlocked(ignitionBlocked);

            var keyStatus = GetKeyStatus();
            ignitionController.SetKeyStatus(keyStatus);
        }

        /// <summary>
        /// The new modifier hides the inherited GetIgnitionBlocked, so FixedUpdate above calls this
        /// version.
        /// </summary>
        private new bool GetIgnitionBlocked()
        {
            if (inputService.GetButton(killSwitchButton))
            {
                return true;
            }

            if (inputService.GetButton(kickStandButton) && gearbox.Gear() != 0)
            {
                return true;
            }

            // Example: with the key not Off and the rear brake released, ignition is blocked, and
            // holding the rear brake lifts the block. With the key Off, this rule never blocks.
            return !inputService.GetButton(RearBrake) && GetKeyStatus() != IgnitionState.Off;
        }
    }
}

/*
 * Extends the key input for motorcycles with a block rule. Ignition is blocked while the kill
 * switch is held, or while the kickstand button is held with a gear engaged.
 */
namespace VehicleDynamics.Input
{
    using System;

    [Serializable]
    public class MotorcycleIgnitionInput : VehicleKeyInput
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int killSwitchButton = 233;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int kickStandButton = 234;

        private IGearbox gearbox;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);

            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        /// <summary>
        /// The block is applied before the key status on each physics step, so the controller
        /// already has the current block when the key state arrives.
        /// </summary>
        public override void FixedUpdate()
        {
            var ignitionBlocked = GetIgnitionBlocked();
            ignitionController.SetBlocked(ignitionBlocked);

            var keyStatus = GetKeyStatus();
            ignitionController.SetKeyStatus(keyStatus);
        }

        /// <summary>
        /// The kill switch is checked first. With the kickstand held, gear 0 leaves ignition free,
        /// and any other gear value, such as 1 or -1, blocks it.
        /// </summary>
        private bool GetIgnitionBlocked()
        {
            if (inputService.GetButton(killSwitchButton))
            {
                return true;
            }

            bool kickStandPressed = inputService.GetButton(kickStandButton);

            if (kickStandPressed && gearbox.Gear() != 0)
            {
                return true;
            }

            return false;
        }
    }
}

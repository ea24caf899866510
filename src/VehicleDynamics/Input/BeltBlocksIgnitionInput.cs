/*
 * Each physics step turns a belt button and two key buttons into ignition commands. The belt state
 * blocks or unblocks ignition through the blocker component, with this module passed as the
 * blocking source, and the key buttons become a key state that is handed to the ignition
 * controller.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class BeltBlocksIgnitionInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int key1Button = 30;
        [ActionIdProperty(typeof(RewiredActions))]
        public int key2Button = 31;
        [ActionIdProperty(typeof(RewiredActions))]
        public int belt = 32;


        protected IIgnitionController ignitionController;
        protected IIgnitionControllerWithBlocker ignitionControllerWithBlocker;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            ignitionController = v.GetInteriorComponent<IIgnitionController>();
            ignitionControllerWithBlocker = v.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            
        }

        public override void FixedUpdate()
        {
            // Set on every step, so letting go of the belt button blocks ignition again on the
            // next step.
            ignitionControllerWithBlocker.SetBlocked(this, !inputService.GetButton(belt));
            var state = GetKeyStatus();
            ignitionController.SetKeyStatus(state);
        }

        /// <summary>
        /// Key 1 not held gives Off whatever key 2 does; key 1 held alone gives Drive; both held
        /// give Ignite.
        /// </summary>
        protected IgnitionState GetKeyStatus()
        {
            bool key1Pressed = inputService.GetButton(key1Button);
            bool key2Pressed = inputService.GetButton(key2Button);
            if (!key1Pressed)
            {
                return IgnitionState.Off;
            }
            else if(!key2Pressed)
            {
                return IgnitionState.Drive;
            }
            
            return IgnitionState.Ignite;
        }
    }
}

/*
 * Handles gear selection in two ways. A table of actions, polled on every Update, sets a fixed
 * manual gear when one of them is pressed. Four step buttons have their press events turned into
 * gearbox state machine events, which are dropped while the throttle is above 0.7. Init looks up
 * the gearbox, state machine and vehicle input, and adds the subscriptions that Dispose removes.
 */
namespace VehicleDynamics.Input
{
    using System;
    using TellaDor.Services;

    /// <summary>
    /// Input class to handle gears from HUD.
    /// </summary>
    [Serializable]
    public class SimpleGearInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int up = 46;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int down = 49;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int middleUp = 48;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int middleDown = 50;

        private IGearbox gearbox;
        private IGearStateMachine gearboxStateMachine;
        private IVehicleInput vehicleInput;

        /// <summary>
        /// Each entry pairs an action with the manual gear it selects. The array must be assigned
        /// because Update reads its Length.
        /// </summary>
        public BaseInputModule.InputToValue[] gearId;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            this.gearbox = v.GetInteriorComponent<IGearbox>();
            this.gearboxStateMachine = v.GetInteriorComponent<IGearStateMachine>();
            vehicleInput = v.GetInteriorComponent<IVehicleInput>();

            inputService.SubscribeButtonPressed(OnGear, up);
            inputService.SubscribeButtonPressed(OnGear, middleUp);
            inputService.SubscribeButtonPressed(OnGear, middleDown);
            inputService.SubscribeButtonPressed(OnGear, down);
        }

        public override void Update() {
            // Entries are checked in array order. If several go down in the same frame, each is
            // applied in turn and the last one is set last.
            for (int idx = 0; idx < gearId.Length; idx++) {
                if (inputService.GetButtonDown(gearId[idx].actionId)) {
                    gearbox.SetManualGear(gearId[idx].value);
                }
            }            
        }

        /// <summary>
        /// Shared by all four step buttons; the action id of the event picks the event type.
        /// </summary>
        private void OnGear(InputEventData obj)
        {
            if (HasThrottleBlocking())
            {
                return;
            }

            // Any id that is not up, middleUp or middleDown falls through to FullDown, which is
            // how the down button is handled. If two fields share an id, the earlier test wins.
            GearboxStateMachine.Event evt;

            if (obj.GetActionId() == up)
            {
                evt = GearboxStateMachine.Event.FullUp;
            }
            else
            if (obj.GetActionId() == middleUp)
            {
                evt = GearboxStateMachine.Event.MiddleUp;
            }
            else
            if (obj.GetActionId() == middleDown)
            {
                evt = GearboxStateMachine.Event.MiddleDown;
            }
            else
            {
                evt = GearboxStateMachine.Event.FullDown;
            }

            gearboxStateMachine.NextGear(evt);
        }

        /// <summary>
        /// Blocks only above 0.7. For example, a throttle of 0.7 still shifts and 0.71 does not.
        /// </summary>
        private bool HasThrottleBlocking()
        {
            if (vehicleInput.Throttle() > 0.7f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes only when gearbox is set. Init assigns gearbox before subscribing, so a
        /// module whose Init never ran skips the removal.
        /// </summary>
        public override void Dispose()
        {
            if (gearbox != null)
            {
                inputService.UnsubscribeButtonPressed(OnGear, up);
                inputService.UnsubscribeButtonPressed(OnGear, middleUp);
                inputService.UnsubscribeButtonPressed(OnGear, middleDown);
                inputService.UnsubscribeButtonPressed(OnGear, down);
            }
        }
    }
}

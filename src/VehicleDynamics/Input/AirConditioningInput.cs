/*
 * Maps cabin air-conditioning controls onto the vehicle's IAirConditioning component. Init seeds
 * the four lever axes and the air switch from their current input values. After that, the levers
 * follow axis events and the air switch follows press and release events. Fan speed has no events:
 * Update polls two buttons every frame and combines them into one of four states. The air switch
 * is both polled in Update and event-driven, so the component sees its live value each frame
 * either way.
 */
using Rewired;
using Zenject;
using IInputService = TellaDor.Services.IInputService;

namespace VehicleDynamics.Input
{
    public class AirConditioningInput : VehicleComponentInput<IAirConditioning>
    {      
        [ActionIdProperty(typeof(RewiredActions))]
        public int airLever1 = 556;

        [ActionIdProperty(typeof(RewiredActions))]
        public int airLever2 = 557;

        [ActionIdProperty(typeof(RewiredActions))]
        public int airLever3 = 558;

        [ActionIdProperty(typeof(RewiredActions))]
        public int airLever4 = 559;

        [ActionIdProperty(typeof(RewiredActions))]
        public int fanSpeed0 = 560;

        [ActionIdProperty(typeof(RewiredActions))]
        public int fanSpeed1 = 562;

        [ActionIdProperty(typeof(RewiredActions))]
        public int airSwitch = 561;

        /// <summary>
        /// Seeding here makes the component match the physical controls before any axis event
        /// fires. Without it, levers would keep their defaults until first moved.
        /// </summary>
        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            component.SetAirLever1(inputService.GetAxis(airLever1));
            component.SetAirLever2(inputService.GetAxis(airLever2));
            component.SetAirLever3(inputService.GetAxis(airLever3));
            component.SetAirLever4(inputService.GetAxis(airLever4));
            component.SetAirSwitch(inputService.GetButton(airSwitch));
        }
        
        /// <summary>
        /// GetFanSpeedStatus is called each frame because fan speed is never subscribed to, so this
        /// is its only path to the component.
        /// </summary>
        public override void Update()
        {
            component.SetFanSpeed(GetFanSpeedStatus());
            component.SetAirSwitch(inputService.GetButton(airSwitch));
        }

        /// <summary>
        /// Called through the VehicleComponentInput base. Every subscription here must have a
        /// matching removal in UnsubscribeToInputEvents, or handlers outlive the module.
        /// </summary>
        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(AirSwitchPressed, airSwitch);
            inputService.SubscribeButtonReleased(AirSwitchPressed, airSwitch);
            inputService.SubscribeAxis(SetAirLever1, airLever1);
            inputService.SubscribeAxis(SetAirLever2, airLever2);
            inputService.SubscribeAxis(SetAirLever3, airLever3);
            inputService.SubscribeAxis(SetAirLever4, airLever4);
        }

        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(AirSwitchPressed, airSwitch);
            inputService.UnsubscribeButtonReleased(AirSwitchPressed, airSwitch);
            inputService.UnsubscribeAxis(SetAirLever1, airLever1);
            inputService.UnsubscribeAxis(SetAirLever2, airLever2);
            inputService.UnsubscribeAxis(SetAirLever3, airLever3);
            inputService.UnsubscribeAxis(SetAirLever4, airLever4);
        }

        /// <summary>
        /// Two buttons form a 2-bit code, with fanSpeed0 as the high bit. Neither held gives zero.
        /// Only fanSpeed1 held gives one. Only fanSpeed0 held gives two. Both held gives three.
        /// </summary>
        private FanSpeedState GetFanSpeedStatus()
        {
            bool fanSpeed0Pressed = inputService.GetButton(fanSpeed0);
            bool fanSpeed1Pressed = inputService.GetButton(fanSpeed1);

            if (!fanSpeed0Pressed && !fanSpeed1Pressed) return FanSpeedState.zero;
            if (!fanSpeed0Pressed && fanSpeed1Pressed) return FanSpeedState.one;
            if (fanSpeed0Pressed && !fanSpeed1Pressed) return FanSpeedState.two;
            return FanSpeedState.three;
        }

        /// <summary>
        /// Bound to both press and release. Reading the live button gives true on press and false
        /// on release.
        /// </summary>
        private void AirSwitchPressed(InputEventData obj)
        {
            var pressed = inputService.GetButton(airSwitch);
            component.SetAirSwitch(pressed);
        }

        /// <summary>
        /// Each lever handler ignores the event data and rereads the axis, so the value sent is the
        /// current one.
        /// </summary>
        private void SetAirLever1(InputEventData obj)
        {
            component.SetAirLever1(inputService.GetAxis(airLever1));
        }

        private void SetAirLever2(InputEventData obj)
        {
            component.SetAirLever2(inputService.GetAxis(airLever2));
        }

        private void SetAirLever3(InputEventData obj)
        {
            component.SetAirLever3(inputService.GetAxis(airLever3));
        }

        private void SetAirLever4(InputEventData obj)
        {
            component.SetAirLever4(inputService.GetAxis(airLever4));
        }
    }
}

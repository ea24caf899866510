/*
 * Connects the snow plow controls to the plow component. Blade, floating-mode and salt switches
 * are event driven: each handler is attached to both press and release and rereads the live button
 * state, so one handler covers both edges. On every Update, the salt spreader level is polled and
 * the snow height under the plow is sampled from the physics environment. When the vehicle service
 * reports the vehicle ready, the switch handlers run once to match buttons already held. Dispose
 * removes the button subscriptions added in Init.
 */
namespace VehicleDynamics.Input
{
    using System;
    using TellaDor.Services;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    [Serializable]
    public class SnowPlowInput : BaseInputModule
    {
        /// <summary>
        /// Resolved in Init. Every handler and Update write to it, so Init must run before any of
        /// them.
        /// </summary>
        private ISnowPlow snowPlowController;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BladeUpId = 236;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BladeDownId = 237;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int turnLeftBladeToTheLeftId = 238;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int turnLeftBladeToTheRightId = 239;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int turnRightBladeToTheLeftId = 240;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int turnRightBladeToTheRightId = 241;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int bladeControlId = 249;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int floatingModeId = 250;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int saltControlId = 251;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int saltSpreaderLevelId = 259;

        /// <summary>
        /// Both fields are filled by Zenject injection, which must happen before Init, because Init
        /// uses the vehicle service and Update uses the environment.
        /// </summary>
        [Inject]
        private IPhysicEnvironmentService environment;

        [Inject]
        IVehicleService vehicleService;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // Press and release both route to the same handler. The handler ignores the event and
            // reads the button, so the component gets true on press and false on release.
            inputService.SubscribeButtonPressed(BladeControlPressed, bladeControlId);
            inputService.SubscribeButtonReleased(BladeControlPressed, bladeControlId);

            inputService.SubscribeButtonPressed(FloatingModePressed, floatingModeId);
            inputService.SubscribeButtonReleased(FloatingModePressed, floatingModeId);

            inputService.SubscribeButtonPressed(SaltControlPressed, saltControlId);
            inputService.SubscribeButtonReleased(SaltControlPressed, saltControlId);

            // Up and down both write the single lift input, and each handler checks only its own
            // button, so the latest event decides. For example, with up held, pressing and then
            // releasing down leaves lift at 0.
            inputService.SubscribeButtonPressed(BladeUpPressed, BladeUpId);
            inputService.SubscribeButtonPressed(BladeDownPressed, BladeDownId);
            inputService.SubscribeButtonReleased(BladeUpPressed, BladeUpId);
            inputService.SubscribeButtonReleased(BladeDownPressed, BladeDownId);


            // All four wing buttons share one handler that recomputes both wing inputs from the
            // live button states on any press or release.
            inputService.SubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheLeftId);
            inputService.SubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheRightId);

            inputService.SubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheLeftId);
            inputService.SubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheRightId);

            inputService.SubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheLeftId);
            inputService.SubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheRightId);

            inputService.SubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheLeftId);
            inputService.SubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheRightId);

            // Resolved after subscribing. The vehicle-ready callback below then syncs the switch
            // states.
            snowPlowController = v.GetInteriorComponent<ISnowPlow>();
            vehicleService.SubscribeVehicleReady(SetInitialStateControls);
        }

        /// <summary>
        /// Runs the switch handlers with a blank event, which they ignore, so the component matches
        /// buttons already held when the vehicle became ready. Lift and wing inputs are not synced
        /// here.
        /// </summary>
        private void SetInitialStateControls()
        {
            BladeControlPressed(new InputEventData());
            FloatingModePressed(new InputEventData());
            SaltControlPressed(new InputEventData());
        }

        private void TurnBladePressed(InputEventData obj)
        {
            bool leftThePlow_Left = inputService.GetButton(turnLeftBladeToTheLeftId);
            bool leftThePlow_Right = inputService.GetButton(turnLeftBladeToTheRightId);

            bool rightThePlow_Left = inputService.GetButton(turnRightBladeToTheLeftId);
            bool rightThePlow_Right = inputService.GetButton(turnRightBladeToTheRightId);

            // Left takes priority when both buttons of a wing are held. Both held gives -1, only
            // the right button gives 1, and neither gives 0.
            float angleLeftPlowWing = leftThePlow_Left ? -1 : leftThePlow_Right ? 1 : 0;
            float angleRightPlowWing = rightThePlow_Left ? -1 : rightThePlow_Right ? 1 : 0;

            snowPlowController.SetTurnInput(angleLeftPlowWing, angleRightPlowWing);
        }

        private void BladeUpPressed(InputEventData obj)
        {
            bool val = inputService.GetButton(BladeUpId);
            snowPlowController.SetLiftInput(val ? 1 : 0);
        }

        private void BladeDownPressed(InputEventData obj)
        {
            bool val = inputService.GetButton(BladeDownId);
            snowPlowController.SetLiftInput(val ? -1 : 0);
        }

        /// <summary>
        /// Turns the salt spreader on or off to match the held state of the button. The spread
        /// level is set separately from the axis in Update.
        /// </summary>
        private void SaltControlPressed(InputEventData obj)
        {
            bool val = inputService.GetButton(saltControlId);
            snowPlowController.SaltSpreader.SetOn(val);
        }

        private void FloatingModePressed(InputEventData obj)
        {
            bool val = inputService.GetButton(floatingModeId);
            snowPlowController.SetFloatingMode(val);
        }

        private void BladeControlPressed(InputEventData obj)
        {
            bool val = inputService.GetButton(bladeControlId);
            snowPlowController.EnableBladeControl(val);
        }

        /// <summary>
        /// The spreader level axis is passed through unchanged every frame, whether or not the
        /// spreader is on.
        /// </summary>
        public override void Update()
        {
            var spreaderMode = inputService.GetAxis(saltSpreaderLevelId);
            snowPlowController.SaltSpreader.SetSaltSpreaderInput(spreaderMode);

            SetSnowHeight();
        }

        /// <summary>
        /// Reads the plow position each frame and asks the environment for the snow height there,
        /// so the component works with the height at its latest position.
        /// </summary>
        private void SetSnowHeight()
        {
            var position = snowPlowController.Position;
            var snowHeight = environment.GetSnowHeight(position);
            snowPlowController.SetSnowHeight(snowHeight);
        }

        /// <summary>
        /// Skips when no input service is held. Otherwise it removes every button subscription from
        /// Init, each with the same handler and action.
        /// </summary>
        public override void Dispose()
        {
            if (inputService == null)
            {
                return;
            }

            inputService.UnsubscribeButtonPressed(BladeControlPressed, bladeControlId);
            inputService.UnsubscribeButtonPressed(FloatingModePressed, floatingModeId);
            inputService.UnsubscribeButtonPressed(SaltControlPressed, saltControlId);
            inputService.UnsubscribeButtonReleased(BladeControlPressed, bladeControlId);
            inputService.UnsubscribeButtonReleased(FloatingModePressed, floatingModeId);
            inputService.UnsubscribeButtonReleased(SaltControlPressed, saltControlId);

            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheLeftId);
            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheRightId);
            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheLeftId);
            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheRightId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheLeftId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheRightId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheLeftId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheRightId);
            inputService.UnsubscribeButtonPressed(BladeUpPressed, BladeUpId);
            inputService.UnsubscribeButtonPressed(BladeDownPressed, BladeDownId);
            inputService.UnsubscribeButtonReleased(BladeUpPressed, BladeUpId);
            inputService.UnsubscribeButtonReleased(BladeDownPressed, BladeDownId);
        }
    }
}

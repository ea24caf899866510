/*
 * Drives a kickstand component from one button, using press and release events instead of polling.
 */
namespace VehicleDynamics.Input
{
    using System;
    using TellaDor.Services;
    using UnityEngine;
    using VehicleDynamics;

    [Serializable]
    public class kickstandInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int kickstandId = 234;

        private IKickstand kickStand;

        /// <summary>
        /// The current button state is applied before subscribing because the events only report
        /// changes. Without this step, a button already held when Init runs would go unseen until
        /// its next press or release.
        /// </summary>
        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            kickStand = v.GetInteriorComponent<IKickstand>();

            var pressed = inputService.GetButton(kickstandId);
            kickStand.Mount(pressed);

            inputService.SubscribeButtonPressed(OnMount, kickstandId);
            inputService.SubscribeButtonReleased(OnDismount, kickstandId);
        }

        private void OnMount(InputEventData obj)
        {
            kickStand.Mount(true);
        }

        private void OnDismount(InputEventData obj)
        {
            kickStand.Mount(false);
        }

        /// <summary>
        /// Returns early when no input service is held, since there is nothing to unsubscribe.
        /// Otherwise it removes the same handler and action pairs that Init added.
        /// </summary>
        public override void Dispose()
        {
            if (inputService == null)
            {
                return;
            }

            inputService.UnsubscribeButtonPressed(OnMount, kickstandId);
            inputService.UnsubscribeButtonReleased(OnDismount, kickstandId);
        }
    }
}

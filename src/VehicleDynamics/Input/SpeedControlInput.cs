/*
 * Maps pedal axes and cruise-control lever actions onto the vehicle's speed-control device. Init
 * fetches the device, subscribes the lever button to Preselect and lever-up to Deactive, and
 * builds two press timers. Each frame, Update forwards pedal values and then branches on the
 * device state. While preselected, a released back or front lever activates the current mode with
 * the current or the memorized speed. While active, press durations on those levers adjust the
 * limit or cruise speed.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class SpeedControlInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int brakePedal;
        [ActionIdProperty(typeof(RewiredActions))]
        public int throttlePedal = 26;
        [ActionIdProperty(typeof(RewiredActions))]
        public int clutchPedal = 27;
        [ActionIdProperty(typeof(RewiredActions))]
        public int retarerLever0 = 74;

        [ActionIdProperty(typeof(RewiredActions))]
        public int leverButton = 217;
        [ActionIdProperty(typeof(RewiredActions))]
        public int leverFront = 214;
        [ActionIdProperty(typeof(RewiredActions))]
        public int leverBack = 215;
        [ActionIdProperty(typeof(RewiredActions))]
        public int leverUp = 216;

        private ISpeedControlDevice speedControl;

        /// <summary>
        /// Each timer classifies one lever's press duration against LONG_PRESSED_TIME.
        /// </summary>
        private SignalTime backLeverPressedTime;
        private SignalTime frontLeverPressedTime;

        private const float LONG_PRESSED_TIME = 1;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            speedControl = v.GetInteriorComponent<ISpeedControlDevice>();

            inputService.SubscribeButtonPressed((obj) => speedControl.Preselect(), leverButton);
            inputService.SubscribeButtonPressed((obj) => speedControl.Deactive(), leverUp);

            backLeverPressedTime = new SignalTime(LONG_PRESSED_TIME);
            frontLeverPressedTime = new SignalTime(LONG_PRESSED_TIME);
        }

        public override void Update()
        {
            // Nothing runs while disabled, including the pedal forwarding.
            if (!enabled)
            {
                return;
            }

            // Pedals are forwarded before the state branches, so other systems get pedal input
            // whether or not speed control is engaged.
            SetPedals();

            // Preselection takes priority: a device that reports both flags only changes status
            // here.
            if (speedControl.IsPreselected)
            {
                ChangeStatus();
            }
            else if (speedControl.IsActive)
            {
                ChangeSpeed();
            }
        }

        private void ChangeStatus()
        {
            if (speedControl.CurrentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                // Button-up, not button-down, so activation happens on release of the lever. The
                // back lever takes precedence if both are released in the same frame.
                if (inputService.GetButtonUp(leverBack))
                {
                    speedControl.ActiveAndSetCurrentSpeedAsSpeedLimit();
                }
                else if (inputService.GetButtonUp(leverFront))
                {
                    speedControl.ActiveAndSetMemorizedSpeedAsSpeedLimit();
                }
            }
            else if (speedControl.CurrentMode == SpeedControlDevice.Mode.CruiseControl)
            {
                if (inputService.GetButtonUp(leverBack))
                {
                    speedControl.ActiveAndSetCurrentSpeedAsCruiseSpeed();
                }
                else if (inputService.GetButtonUp(leverFront))
                {
                    speedControl.ActiveAndSetMemorizedSpeedAsCruiseSpeed();
                }
            }
        }

        private void ChangeSpeed()
        {
            // Both timers are fed every frame while active. That lets them judge each lever press
            // as short or long.
            backLeverPressedTime.SetSignalTime(inputService.GetButtonTimePressed(leverBack));
            frontLeverPressedTime.SetSignalTime(inputService.GetButtonTimePressed(leverFront));

            if (speedControl.CurrentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                // Back lever raises and front lever lowers; the two levers are checked
                // independently, so both can act in one frame.
                if (backLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.IncreaseSpeedLimit();
                }
                else if (backLeverPressedTime.IsLongTimePulse)
                {
                    speedControl.LongIncreaseSpeedLimit();
                }

                if (frontLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.DecreaseSpeedLimit();
                }
                else if (frontLeverPressedTime.IsLongTimePulse)
                {
                    speedControl.LongDecreaseSpeedLimit();
                }
            }
            else if (speedControl.CurrentMode == SpeedControlDevice.Mode.CruiseControl)
            {
                if (backLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.IncreaseCruiseSpeed();
                }
                else if (backLeverPressedTime.IsLongTime)
                {
                    speedControl.ContinuousIncreaseCruiseSpeed();
                }

                if (frontLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.DecreaseCruiseSpeed();
                }
                else if (frontLeverPressedTime.IsLongTime)
                {
                    speedControl.ContinuousDecreaseCruiseSpeed();
                }
            }
        }

        private void SetPedals()
        {
            // Returns silently if Init has not yet supplied the service or device.
            if (ObjectUtil.IsNull(inputService) || ObjectUtil.IsNull(speedControl))
                return;

            float throttle = inputService.GetAxis(throttlePedal);
            float brake = inputService.GetAxis(brakePedal);
            float clutch = inputService.GetAxis(clutchPedal);
            // Inverted: retarding is true while the retarder action is not held.
            bool retarding = !inputService.GetButton(retarerLever0);

            speedControl.SetOtherSystemsInput(throttle, brake, clutch, retarding);
        }
    }

}

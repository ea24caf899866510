/*
 * Drives the front, rear and longitudinal locks of the vehicle's differential lock component from
 * three buttons. Init copies each button's current held state into its lock, and pressed and
 * released events then switch the lock on and off, so each lock follows its own button. The
 * subscribe and unsubscribe overrides register and remove the same six handler and action pairs.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class DifferentialLockInput : VehicleComponentInput<IDifferentialLock>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int FrontDiffLock = 486;
        [ActionIdProperty(typeof(RewiredActions))]
        public int RearDiffLock = 488;
        [ActionIdProperty(typeof(RewiredActions))]
        public int LongDiffLock = 487;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // This initial sync lets a button that is already held when the vehicle is assigned
            // turn its lock on without waiting for a press event.
            component.SetFronLockActive(inputService.GetButton(FrontDiffLock));
            component.SetRearLockActive(inputService.GetButton(RearDiffLock));
            component.SetLongLockActive(inputService.GetButton(LongDiffLock));
        }

        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(LongPressed, LongDiffLock);
            inputService.SubscribeButtonPressed(FrontPressed, FrontDiffLock);
            inputService.SubscribeButtonPressed(RearPressed, RearDiffLock);

            inputService.SubscribeButtonReleased(LongReleased, LongDiffLock);
            inputService.SubscribeButtonReleased(FrontReleased, FrontDiffLock);
            inputService.SubscribeButtonReleased(RearReleased, RearDiffLock);
        }

        /// <summary>
        /// Each line mirrors one in SubscribeToInputEvents with the same handler and action id, so
        /// adding a lock needs a pair in both methods.
        /// </summary>
        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(LongPressed, LongDiffLock);
            inputService.UnsubscribeButtonPressed(FrontPressed, FrontDiffLock);
            inputService.UnsubscribeButtonPressed(RearPressed, RearDiffLock);
            
            inputService.UnsubscribeButtonReleased(LongReleased, LongDiffLock);
            inputService.UnsubscribeButtonReleased(FrontReleased, FrontDiffLock);
            inputService.UnsubscribeButtonReleased(RearReleased, RearDiffLock);
        }

        /// <summary>
        /// The handlers ignore the event data; a press sets the lock on and the matching release
        /// sets it off.
        /// </summary>
        private void LongPressed(InputEventData obj)
        {
            component.SetLongLockActive(true);
        }
        
        private void FrontPressed(InputEventData obj)
        {
            component.SetFronLockActive(true);
        }
        
        private void RearPressed(InputEventData obj)
        {
            component.SetRearLockActive(true);
        }

        private void LongReleased(InputEventData obj)
        {
            component.SetLongLockActive(false);
        }
        
        private void FrontReleased(InputEventData obj)
        {
            component.SetFronLockActive(false);
        }
        
        private void RearReleased(InputEventData obj)
        {
            component.SetRearLockActive(false);
        }
    }
}

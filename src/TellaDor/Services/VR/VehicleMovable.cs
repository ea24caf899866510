/*
 * Base for behaviours that move part of a vehicle model from an input action. Start subscribes one
 * callback to both press and release of signal, and OnDestroy removes it. Every event is forwarded
 * to the subclass's OnValueChanged with the event's action id, axis and button state.
 */
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public abstract class VehicleMovable : BaseUserVehicleBehaviour
    {
        [Inject] protected IInputService inputService;
        public Transform transformToMove;

        public string helpName = "";

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int signal = 11;
        public abstract void OnValueChanged(int signal, float axisValue, bool pressedValue);
        void Start()
        {
            SubscribeToInput();
        }

        void OnDestroy()
        {
            UnsubscribeToInput();
        }

        protected virtual void SubscribeToInput()
        {
            // Press and release share one callback; the button state carried in the event tells
            // them apart.
            inputService.SubscribeButtonPressed(InputCallback, signal);
            inputService.SubscribeButtonReleased(InputCallback, signal);
        }

        protected virtual void UnsubscribeToInput()
        {
            inputService.UnsubscribeButtonPressed(InputCallback, signal);
            inputService.UnsubscribeButtonReleased(InputCallback, signal);
        }

        protected void InputCallback(InputEventData data)
        {
            OnValueChanged(data.GetActionId(), data.GetAxis(), data.GetButton());
        }

        public Vector3 ApplyValueOnAxis(Axis axis, Vector3 baseValue, float valueToApply)
        {
            if (axis == Axis.X)
            {
                baseValue.x = valueToApply;
            }

            if (axis == Axis.Y)
            {
                baseValue.y = valueToApply;
            }

            if (axis == Axis.Z)
            {
                baseValue.z = valueToApply;
            }
            return baseValue;
        }
    }
}

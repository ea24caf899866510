/*
 * Base for descriptor-driven vehicle controls that are plain objects. Start, Update and End are
 * public and must be called by whoever holds the component, and the base wires press and release
 * events for the descriptor's Signal to OnValueChanged. Subclasses either keep this wiring or
 * override SubscribeToInput and poll in Update instead.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableComponent
    {
        protected readonly IInputService InputService;
        private readonly VehicleMovableDescriptor _descriptor;
        public string HelpName = "";

        protected VehicleMovableComponent(IInputService inputService, VehicleMovableDescriptor descriptor)
        {
            InputService = inputService;
            _descriptor = descriptor;
        }

        public void Start()
        {
            SubscribeToInput();
        }

        public void End()
        {
            UnsubscribeToInput();
        }

        /// <summary>
        /// The current axis and button state are pushed once before subscribing, so the part
        /// matches the hardware before any event arrives.
        /// </summary>
        protected virtual void SubscribeToInput()
        {
            OnValueChanged(_descriptor.Signal, InputService.GetAxis(_descriptor.Signal), InputService.GetButton(_descriptor.Signal));
            InputService.SubscribeButtonPressed(InputCallback, _descriptor.Signal);
            InputService.SubscribeButtonReleased(InputCallback, _descriptor.Signal);
        }

        protected virtual void UnsubscribeToInput()
        {
            InputService.UnsubscribeButtonPressed(InputCallback, _descriptor.Signal);
            InputService.UnsubscribeButtonReleased(InputCallback, _descriptor.Signal);
        }

        protected void InputCallback(InputEventData data)
        {
            OnValueChanged(data.GetActionId(), data.GetAxis(), data.GetButton());
        }

        protected virtual void OnValueChanged(int signal, float axisValue, bool pressedValue){}

        public virtual void Update()
        {
            
        }

        /// <summary>
        /// Vector3 is a value type, so the changed copy is returned and must be assigned back; an
        /// axis other than X, Y or Z leaves it unchanged.
        /// </summary>
        protected Vector3 ApplyValueOnAxis(Axis axis, Vector3 baseValue, float valueToApply)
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

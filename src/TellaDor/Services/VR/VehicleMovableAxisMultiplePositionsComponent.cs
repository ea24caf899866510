/*
 * Sets one rotation axis to a descriptor entry's angle. At start, any listed button that is
 * already held applies its angle; after that only presses are subscribed, and Update restores the
 * Signal entry's angle whenever no other listed button is held.
 */
using System.Linq;
using TellaDor.Vehicles;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisMultiplePositionsComponent : VehicleMovableComponent
    {
        private readonly VehicleMovableAxisMultiplePositionsDescriptor _descriptor;

        protected override void SubscribeToInput()
        {
            foreach (var v in _descriptor.Values)
            {
                if (InputService.GetButton(v.signal))
                {
                    OnValueChanged(v.signal, InputService.GetAxis(v.signal), true);
                }
                InputService.SubscribeButtonPressed(InputCallback, v.signal);
            }
        }

        protected override void UnsubscribeToInput()
        {
            foreach (var v in _descriptor.Values)
            {
                InputService.UnsubscribeButtonPressed(InputCallback, v.signal);
            }
        }

        protected override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(signal);
        }

        public override void Update()
        {
            foreach (var v in _descriptor.Values)
            {
                // The Signal entry's own button is skipped here, so holding it never blocks the
                // rest angle.
                if (v.signal != _descriptor.Signal)
                {
                    if (InputService.GetButton(v.signal))
                    {
                        return;
                    }
                }
            }

            Apply(_descriptor.Signal);
        }

        private void Apply(int signal)
        {
            // The first matching entry wins; no match leaves the transform as it is.
            var p = _descriptor.Values.Where(_ => _.signal == signal).ToList();
            if (!p.Any())
            {
                return;
            }
            
            _descriptor.TransformToMove.localEulerAngles = ApplyValueOnAxis(_descriptor.ButtonAxis,
                _descriptor.TransformToMove.localEulerAngles, p[0].graphicValue);
        }

        public VehicleMovableAxisMultiplePositionsComponent(IInputService inputService, VehicleMovableDescriptor descriptor) : base(inputService, descriptor)
        {
            _descriptor = descriptor as VehicleMovableAxisMultiplePositionsDescriptor;
        }
    }
}

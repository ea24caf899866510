/*
 * Sets one rotation axis to the angle of whichever listed button is active, and the entry for the
 * signal field serves as the rest angle. Every listed signal is subscribed for press and release,
 * and Update reapplies the rest angle on each frame in which no other listed button is held.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [System.Obsolete("Use UserVehicleBehaviours to handle hardware controls -> VehicleHandlesVehicleBehaviour + descriptores ")]
    public class VehicleMovableAxisMultiplePositions : VehicleMovable
    {
        public Axis buttonAxis = Axis.Y;
        public List<SignalValue>  values= new List<SignalValue>();
        protected override void SubscribeToInput()
        {
            foreach (var v in values)
            {
                inputService.SubscribeButtonPressed(InputCallback, v.signal);
                inputService.SubscribeButtonReleased(InputCallback, v.signal);
            }
        }
        protected override void UnsubscribeToInput()
        {
            foreach (var v in values)
            {
                inputService.UnsubscribeButtonPressed(InputCallback, v.signal);
                inputService.UnsubscribeButtonReleased(InputCallback, v.signal);
            }
        }
        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(signal);
        }
        void Update()
        {
            foreach (var v in values)
            {
                if (v.signal != signal)
                {
                    if (inputService.GetButton(v.signal))
                    {
                        return;
                    }
                }
            }
            Apply(signal);
        }
        private void Apply(int signal)
        {
            // Only the first entry for a signal counts, and a signal with no entry leaves the part
            // unchanged; press or release state is not consulted. Example with entries A 0 and B
            // 15 and signal A: pressing B sets 15, and once B is up the next Update sets 0.
            var p = values.Where(_ => _.signal == signal).ToList();
            if (!p.Any())
            {
                return;
            }
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, p[0].graphicValue);
        }
    }
}

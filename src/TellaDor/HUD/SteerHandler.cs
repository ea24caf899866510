/*
 * Steering variant of PedalHandler that takes a signed value: a positive value fills FillImage, a
 * negative value fills FillImageLeft with its magnitude, and zero sets both to 0.
 */
using static TellaDor.Services.DriverTargetService;
using UnityEngine;

namespace TellaDor.HUD
{
    public class SteerHandler : PedalHandler
    {
        private HDES_SteerDescriptor _steerDescriptor;
        public SteerHandler(HDES_SteerDescriptor steerDescriptor, HDES_PedalDescriptor pedalDescriptor) : base(pedalDescriptor)
        {
            _steerDescriptor = steerDescriptor;
            _pedalDescriptor = pedalDescriptor;
        }

        /// <summary>
        /// Without a fill image nothing updates, the target colour included; the target check
        /// receives the signed value.
        /// </summary>
        internal override void FillUpdate(float value)
        {
            if (_steerDescriptor.FillImage == null)
            {
                return;
            }
            if (value >= 0)
            {
                _steerDescriptor.FillImage.fillAmount = value;
            }
            if (value <= 0)
            {
                _steerDescriptor.FillImageLeft.fillAmount = Mathf.Abs(value);
            }

            if (_pedalDescriptor.HasTarget)
            {
                UpdateTarget(value);
            }
        }
    }
}

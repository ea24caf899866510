/*
 * Drives a pedal bar from the main vehicle's brake input, reusing the shared HCOM_PedalHandler
 * setup.
 */
using static TellaDor.Services.DriverTargetService;
using TMPro;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_BrakeHandler : HCOM_PedalHandler
    {
        private HDES_BrakeDescriptor _descriptor;

        public HCOM_BrakeHandler(HDES_BrakeDescriptor brakeDescriptor)
        {
            _descriptor = brakeDescriptor;
        }

        /// <summary>
        /// Sets the descriptor first because the base call builds the PedalHandler from it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_BrakeDescriptor>();
            _pedalDescriptor = _descriptor;

            base.InitializeComponent(screen, descriptor);
        }

        private void Update()
        {
            _pedalHandler.FillUpdate(mainVehicleInput.Brake());
        }
    }
}

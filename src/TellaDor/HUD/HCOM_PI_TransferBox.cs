/*
 * Polls telemetry every frame and mirrors the transfer box on the panel: the tortoise and neutral
 * images, the dashboard switch icon and a set of range toggles. CheckValues compares each reading
 * with a cached value and acts only when it changes. The tortoise and neutral images are lit only
 * when their reading is 1 and the dashboard switch reading is 1. SetTransferBoxParam picks the
 * range toggle from the transfer box type input.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_TransferBox : GenericPanelHandlerPI
    {
        /// <summary>
        /// Starts at -1 so that the first reading, including 0, selects a toggle.
        /// </summary>
        private float _transferBoxTypeToggle = -1;

        private HDES_PI_TransferBox _descriptor;
        private float _tortoiseMod = 0;
        private float _keyActiveValue = 0;
        private float _transferBoxNeutral = 0;
        /// <summary>
        /// descriptor must be an HDES_PI_TransferBox, or the cast throws.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PI_TransferBox)descriptor;
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
        protected override void InitDict()
        {
            // Images missing from the descriptor are not registered, and ApplyOnPanel then ignores
            // their ids.
            if (_descriptor.TrasmissionModImage != null)
            {
                AddSprite(TelemetryId.GearTortu, _descriptor.TrasmissionModImage);
            }
            if (_descriptor.TrasmissionModIcon != null)
            {
                AddSprite(TelemetryId.DashboardSwitch, _descriptor.TrasmissionModIcon);
            }
            if (_descriptor.TransferBoxNeutralImage != null)
            {
                AddSprite(TelemetryId.TransferBoxNeutral, _descriptor.TransferBoxNeutralImage);
            }
        }
        protected override void Update()
        {
            base.Update();

            CheckValues();
        }


        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
        }


        protected override void ApplyOnPanel(TelemetryId id, float value)
        {
            // The conversion runs before the lookup, so an id without images still goes through
            // ParseDataToT.
            bool newValue = (bool)ParseDataToT(value, typeof(bool));

            if (!sprites.ContainsKey(id))
            {
                return;
            }

            foreach (Image image in sprites[id])
            {
                SetActive(image, newValue);
            }
        }

        private void CheckValues()
        {

            if (_telemetryService.TryGetValue(TelemetryId.GearTortu, out float tortoise) && tortoise != _tortoiseMod)
            {
                // The cache holds the masked value: a raw 1 with the switch off stores 0, so the
                // raw value keeps differing and 0 is re-applied every frame until the switch turns
                // on.
                _tortoiseMod = tortoise == 1 && _keyActiveValue == 1 ? 1 : 0;
                ApplyOnPanel(TelemetryId.GearTortu, _tortoiseMod);
            }

            if (_telemetryService.TryGetValue(TelemetryId.TransferBoxNeutral, out float transfBoxNeutral) && transfBoxNeutral != _transferBoxNeutral)
            {
                _transferBoxNeutral = transfBoxNeutral == 1 && _keyActiveValue == 1 ? 1 : 0;
                ApplyOnPanel(TelemetryId.TransferBoxNeutral, _transferBoxNeutral);
            }

            if (_telemetryService.TryGetValue(TelemetryId.TransferBoxTypeInput, out float transfBoxTypeToggle) && transfBoxTypeToggle != _transferBoxTypeToggle)
            {
                _transferBoxTypeToggle = transfBoxTypeToggle;
                SetTransferBoxParam();
            }

            // The switch is checked last, so a switch change reaches the tortoise and neutral
            // images on the next frame.
            if (_telemetryService.TryGetValue(TelemetryId.DashboardSwitch, out float keyActive) && keyActive != _keyActiveValue)
            {
                _keyActiveValue = keyActive;
                ApplyOnPanel(TelemetryId.DashboardSwitch, _keyActiveValue);

                if (_keyActiveValue == 0)
                {
                    // Resetting the caches makes a raw 1 differ on the next frame, which then
                    // applies 0 and turns those images off.
                    _tortoiseMod = 0;
                    _transferBoxNeutral = 0;
                }
            }

        }

        private void SetTransferBoxParam()
        {
            // The float is compared with exactly 0, 1 and 2; any other reading leaves the toggles
            // unchanged.
            switch (_transferBoxTypeToggle)
            {
                case 0:
                    _descriptor.TransmissionLowToggle.isOn = true;
                    break;
                case 1:
                    _descriptor.TransmissionNeutralToggle.isOn = true;
                    break;
                case 2:
                    // Panels without a high toggle switch the low toggle off for this reading
                    // instead.
                    if(_descriptor.TransmissionHighToggle != null)
                    _descriptor.TransmissionHighToggle.isOn = true;
                    else
                        _descriptor.TransmissionLowToggle.isOn = false;
                    break;
            }
        }

    }
}

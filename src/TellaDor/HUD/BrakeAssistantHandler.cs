/*
 * Drives a single brake-assistant image from device status and warning-level events. Status
 * decides through alpha whether the icon is visible at all, and mode recolours it. The yellow and
 * orange modes also blink the icon by toggling its Image component on a coroutine owned by this
 * handler. Status must be applied before mode, because UpdateMode reads Status to keep a disabled
 * icon transparent.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
 
namespace TellaDor.HUD {
    /// <summary>
    /// ADAS brake assistant handler
    /// </summary>
    public class BrakeAssistantHandler {
        /// <summary>
        /// Coroutine Service
        /// </summary>
        protected ICoroutineService _coroutineService;
        /// <summary>
        /// Set to try to stop the coroutine bolling
        /// </summary>
        private bool _changeMode;
 
        private readonly HDES_BrakeAssistant _descriptor;
 
        /// <summary>
        /// Brake assistant handler constructor
        /// </summary>
        /// <param name="descriptor">Brake assistant HUD descriptor</param>
        /// <param name="coroutineService">coroutine service instance</param>
        public BrakeAssistantHandler(HDES_BrakeAssistant descriptor, ICoroutineService coroutineService) {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }
        public BrakeAssistantDevice.Status Status { get; private set; }
 
        /// <summary>
        /// An unknown enum value, such as one cast from an unexpected telemetry number, throws
        /// instead of being ignored.
        /// </summary>
        internal void OnBrakeAssitantStatus(BrakeAssistantDevice.Status status) {
            Status = status;
            switch (status) {
                case BrakeAssistantDevice.Status.ENABLED:
                    SetActive(_descriptor.BrakeAssistant, true);
                    break;
                case BrakeAssistantDevice.Status.DISABLED:
                    // Disabling stops any blink and re-enables the Image component so it is not
                    // left switched off mid-blink, then makes it transparent.
                    _coroutineService.StopAllCoroutines(this);
                    _descriptor.BrakeAssistant.enabled = true;
                    SetActive(_descriptor.BrakeAssistant, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("status", status, null);
            }
        }
 
        internal void OnBrakeAssitantMode(BrakeAssistantDevice.Mode mode) {
            _changeMode = true;
            switch (mode) {
                case BrakeAssistantDevice.Mode.GREEN:
                    UpdateMode(_descriptor.GreenColor);
                    break;
                case BrakeAssistantDevice.Mode.YELLOW:
                    UpdateMode(_descriptor.YellowColor);
                    // Blink half-period in seconds; orange blinks faster at 0.15.
                    _coroutineService.StartCoroutine(this, Animation(0.2f));
            
                    break;
                case BrakeAssistantDevice.Mode.ORANGE:
                    UpdateMode(_descriptor.OrangeColor);
                    _coroutineService.StartCoroutine(this, Animation(0.15f));
                    break;
                case BrakeAssistantDevice.Mode.RED:
                    UpdateMode(_descriptor.RedColor);
                    break;
                case BrakeAssistantDevice.Mode.DEFAULT:
                    UpdateMode(_descriptor.DefaultColor);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }
 
        /// <summary>
        /// Every mode change stops the running blink and re-enables the Image before recolouring.
        /// While the assistant is disabled, the new colour's alpha is replaced by 0, so a mode
        /// event cannot reveal a disabled icon.
        /// </summary>
        private void UpdateMode(Color color) {
            _coroutineService.StopAllCoroutines(this);
            _descriptor.BrakeAssistant.enabled = true;
            if (Status == BrakeAssistantDevice.Status.DISABLED) {
                color.a = 0f;
            }
            _descriptor.BrakeAssistant.color = color;
        }
 
        /// <summary>
        /// Alternates the Image on and off every seconds until _changeMode becomes true. The flag
        /// is cleared here because OnBrakeAssitantMode sets it before starting this coroutine. With
        /// 0.2, one on-off cycle takes 0.4 seconds.
        /// </summary>
        private IEnumerator<float> Animation(float seconds) {
            _changeMode = false;
            while (!_changeMode) {
                yield return CoroutineUtils.WaitForSeconds(seconds);
                _descriptor.BrakeAssistant.enabled = true;
                yield return CoroutineUtils.WaitForSeconds(seconds);
                _descriptor.BrakeAssistant.enabled = false;
            }
        }
 
        /// <summary>
        /// Changes alpha only, keeping the mode colour's RGB.
        /// </summary>
        public void SetActive(Image sprite, bool set) {
            var color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }
    }
}

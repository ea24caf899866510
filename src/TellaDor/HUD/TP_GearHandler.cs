using System;
using TellaDor.Services;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    /// <summary>
    /// Paints the gear of the telemetry panel (<see cref="HDES_TP_Gear"/>): the mode text, the big
    /// gear (the automatic position, or the gear of a manual or temporal manual mode) and the
    /// little gear (the gear engaged under an automatic drive position, or the preselected gear,
    /// which blinks while it waits). Nothing is shown with the engine off unless the key is at the
    /// start position. While the gearbox is shifting the last gear stays on screen.
    /// </summary>
    public class TP_GearHandler
    {
        private const string AutomaticModeText = "AUTO";
        private const string ManualModeText = "MAN";
        private const string TemporalModeText = "M";
        private const float BlinkPeriod = 0.5f;

        private readonly HDES_TP_Gear _descriptor;
        private readonly VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        private readonly ICoroutineService _coroutineService;
        private bool _blinking;
        private bool _blinkVisible = true;

        public TP_GearHandler(HDES_TP_Gear descriptor, VehicleDatabase.UserVehicleHelper userVehicleHelper, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _userVehicleHelper = userVehicleHelper;
            _coroutineService = coroutineService;
        }

        public bool IsAutomatic { get; set; }
        public bool IsManual { get; set; }
        public bool IsPreselectedGear { get; set; }
        public bool IsGearboxShifting { get; set; }
        public int Gear { get; set; }
        public int GearInSecuencial { get; set; }
        /// <summary>
        /// A <see cref="GearboxAutomaticGear"/> value.
        /// </summary>
        public int AutomaticGear { get; set; }
        /// <summary>
        /// An automatic gearbox driven by hand for a while (shown as manual).
        /// </summary>
        public bool IsTemporalMode { get; set; }
        public bool IsStartPositionKey { get; set; }
        public bool IsEngineRunning { get; set; }

        /// <summary>
        /// Redraws the mode and both gears from the current values.
        /// </summary>
        public void SetGear()
        {
            if (_descriptor == null || IsGearboxShifting)
            {
                return;
            }

            if (!IsEngineRunning && !IsStartPositionKey)
            {
                SetText(_descriptor.Mode, string.Empty);
                ShutOff(_descriptor.BigGears);
                ShutOff(_descriptor.LittleGears);
                _blinking = false;
                return;
            }

            if (IsAutomatic && !IsTemporalMode)
            {
                SetText(_descriptor.Mode, AutomaticModeText);
                SetLedText(_descriptor.BigGears, Enum.GetName(typeof(GearboxAutomaticGear), AutomaticGear) ?? string.Empty);
                bool drives = AutomaticGear == (int)GearboxAutomaticGear.D || AutomaticGear == (int)GearboxAutomaticGear.M;
                if (drives && Gear > 0)
                {
                    SetNumberGear(_descriptor.LittleGears, Gear);
                }
                else
                {
                    ShutOff(_descriptor.LittleGears);
                }
                _blinking = false;
                return;
            }

            SetText(_descriptor.Mode, IsTemporalMode ? TemporalModeText : ManualModeText);
            SetNumberGear(_descriptor.BigGears, Gear);

            if (IsPreselectedGear && GearInSecuencial != Gear)
            {
                SetNumberGear(_descriptor.LittleGears, GearInSecuencial);
                StartBlinking();
            }
            else
            {
                _blinking = false;
                ShutOff(_descriptor.LittleGears);
            }
        }

        /// <summary>
        /// Forward gears are grouped by the vehicle's HUD multiplier (ranges): with 2, gears 3 and 4
        /// both show 2, the short arrow for the odd one and the long arrow for the even one.
        /// Neutral shows "N" and reverse "R".
        /// </summary>
        private void SetNumberGear(AbstractHComponentDescriptor.LedGearText ledGear, int gear)
        {
            if (ledGear == null)
            {
                return;
            }
            int multiplier = GetMultiplier();
            bool isOdd = Math.Abs(gear) % multiplier == 1;
            bool showArrows = multiplier > 1 && gear > 0;
            SetActive(ledGear.ShortGearArrow, showArrows && isOdd);
            SetActive(ledGear.LongGearArrow, showArrows && !isOdd);

            if (gear == 0)
            {
                SetText(ledGear.Gear, "N");
            }
            else if (gear < 0)
            {
                SetText(ledGear.Gear, "R");
            }
            else
            {
                SetText(ledGear.Gear, ((isOdd ? gear + 1 : gear) / multiplier).ToString());
            }
        }

        private int GetMultiplier()
        {
            if (_userVehicleHelper == null)
            {
                return 1;
            }
            HUDVehicleData hudData = _userVehicleHelper.HudData;
            return hudData != null && hudData.multiplier > 1 ? hudData.multiplier : 1;
        }

        private void SetLedText(AbstractHComponentDescriptor.LedGearText ledGear, string text)
        {
            if (ledGear == null)
            {
                return;
            }
            SetActive(ledGear.ShortGearArrow, false);
            SetActive(ledGear.LongGearArrow, false);
            SetText(ledGear.Gear, text);
        }

        private void ShutOff(AbstractHComponentDescriptor.LedGearText ledGear)
        {
            SetLedText(ledGear, string.Empty);
        }

        /// <summary>
        /// Blinks the little gear every half second until the preselection ends.
        /// </summary>
        private void StartBlinking()
        {
            if (_blinking || _coroutineService == null)
            {
                return;
            }
            _blinking = true;
            _blinkVisible = true;
            _coroutineService.CallDelayed(BlinkPeriod, Blink);
        }

        private void Blink()
        {
            Text text = _descriptor.LittleGears != null ? _descriptor.LittleGears.Gear : null;
            if (!_blinking || !IsPreselectedGear)
            {
                _blinking = false;
                if (text != null)
                {
                    text.enabled = true;
                }
                return;
            }
            _blinkVisible = !_blinkVisible;
            if (text != null)
            {
                text.enabled = _blinkVisible;
            }
            _coroutineService.CallDelayed(BlinkPeriod, Blink);
        }

        private static void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }

        private static void SetActive(Image image, bool active)
        {
            if (image != null)
            {
                HUDTools.SetActive(image.gameObject, active);
            }
        }
    }
}

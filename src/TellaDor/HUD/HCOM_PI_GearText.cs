/*
 * Shows the current gear from GearShift telemetry as text. The raw gear is divided by the
 * vehicle's HUD multiplier, with odd positive values rounded up first. It is then optionally
 * relabeled with "L" and shifted numbers when the logear or loPreviousGear flag is set. Update
 * redraws only when the raw value changes, and the text is empty when the engine is off unless the
 * key state is 0.
 */
using TellaDor.Services.Telemetry;
using System;
using TMPro;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_GearText : GenericPanelHandlerPI
    {
        private UserVehicleHelper _userVehicleHelper;
        private HDES_PI_GearText _gearDescriptor;

        [Inject] private IVehicleService _vehicleService;

        private int _currentGear;
        private int _lastRawGear;
        private int _multiplier = 1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _gearDescriptor = (HDES_PI_GearText)descriptor;

            base.InitializeComponent(screen, descriptor);

            _vehicleService.SubscribeVehicleReady(OnServiceReady);

            Initialized = true;
        }

        private void OnServiceReady()
        {
            // Until the vehicle is ready, _multiplier stays 1 and _userVehicleHelper stays null,
            // and SetGear skips the low-gear rules of its HudData.
            _multiplier = _vehicleService.RemoteStaticInfo.HudData.multiplier;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
        }

        protected override void SetInitialValues()
        {
            SetGear(GetValue<int>(TelemetryId.GearShift, 0));
        }

        private void SetGear(int value)
        {
            _lastRawGear = value;
            // Equivalent to IsEngineRunning or KeyState == 0.
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                // With multiplier 2, raw 3 is odd, so (3 + 1) / 2 = 2, and raw 4 gives 2 as well.
                // Negative raw values pass through unchanged. With multiplier 1, any value % 1 is
                // 0, so the raw value is shown as is.
                bool isOdd = Math.Abs(value) % _multiplier == 1;
                _currentGear = value < 0 ? value : ((isOdd ? value + 1 : value) / _multiplier);

                if (_userVehicleHelper != null && _userVehicleHelper.HudData.logear)
                {
                    if (_currentGear == 0)
                    {
                        _gearDescriptor.GearText.text = "0";
                        return;
                    }

                    if (_currentGear < 0)
                    {
                        _gearDescriptor.GearText.text = "R";
                        return;
                    }
                    // Under logear, gears 1 and 2 both show "L" and higher gears drop by one, so
                    // gear 3 shows "2".
                    _gearDescriptor.GearText.text = _currentGear == 1 || _currentGear == 2 ? "L" : (_currentGear - 1).ToString();

                    return;
                }

                if (_userVehicleHelper != null && _userVehicleHelper.HudData.loPreviousGear)
                {
                    if (_currentGear == 0)
                    {
                        _gearDescriptor.GearText.text = "0";
                        return;
                    }

                    if (_currentGear < 0)
                    {
                        _gearDescriptor.GearText.text = "R";
                        return;
                    }
                    // Under loPreviousGear, gears 1 and 2 show "L" and higher gears drop by two,
                    // so gear 3 shows "1".
                    _gearDescriptor.GearText.text = _currentGear == 1 || _currentGear == 2 ? "L" : (_currentGear - 2).ToString();

                    return;
                }

                _gearDescriptor.GearText.text = _currentGear.ToString();
            }
            else
            {
                _gearDescriptor.GearText.text = string.Empty;
            }
        }

        protected override void Update()
        {
            base.Update();

            if (_telemetryService.TryGetValue(TelemetryId.GearShift, out float value))
            {
                // The float telemetry value is truncated toward zero before comparing.
                int gear = (int)value;
                // Only redraws on a change. _lastRawGear holds the last raw value passed to
                // SetGear, so it is compared with the raw value here.
                if (_lastRawGear != gear)
                {
                    SetGear(gear);
                }
            }
        }
    }
}

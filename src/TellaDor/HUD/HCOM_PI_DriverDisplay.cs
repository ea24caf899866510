/*
 * Shows the same driver display texts as the data bus version, but polls a telemetry service on
 * every Update. It compares each reading with a cached copy and calls the matching handler only
 * when the reading changed. The visibility rules are the same: texts show while the engine runs,
 * during the initial animation, or at key 0 with the engine off, and blanking a text stops all
 * coroutines. Current and average fuel consumption are read from telemetry inside one-second and
 * five-second loops, gated by the sufficient-speed flag and engine state.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_DriverDisplay : GenericPanelHandlerPI
    {
        private HDES_TP_DriverDisplay _descriptor;
        private DriverDisplay _driverDisplay;

        /// <summary>
        /// Last readings seen by CheckValues; because they start at 0, a first reading of exactly 0
        /// calls no handler.
        /// </summary>
        private float _odometer;
        private float _autonomy;
        private float _distanceTraveled;
        private float _averageVelocity;
        private float _timeTravelInSeconds;
        /// <summary>
        /// Set only through OnSufficientMeanSpeed and OnSufficientSpeed, which CheckValues calls
        /// when the telemetry flag flips.
        /// </summary>
        private bool _sufficientMeanSpeed;
        private bool _sufficientSpeed;

        /// <summary>
        /// Handles of the fuel loops, kept so that each restart stops the previous loop.
        /// </summary>
        IEnumerator<float> _fuelCoroutine;
        IEnumerator<float> _avgFuelCoroutine;

        /// <summary>
        /// Autonomy above 999 is shown as the empty autonomy text.
        /// </summary>
        private const float VISUAL_LIMIT_AUTONOMY = 999f;
        private const float DEFAULT_ZERO = 0f;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_DriverDisplay)descriptor;
            _driverDisplay = new DriverDisplay();
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void DisplayIndicators(bool state)
        {
            SetDatabusValues(state);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // During the initial animation, with a logo present, only the logo is toggled and the
            // texts keep their content.
            bool componentReadyForForceAnimation = _descriptor.BrandLogo.IsNotNull() && IsInitialAnimation;
            if (componentReadyForForceAnimation)
            {
                SetActive(_descriptor.BrandLogo, state);
                return;
            }

            SetDatabusValues(state);
        }

        private void SetDatabusValues(bool state)
        {
            if (_descriptor.BrandLogo.IsNotNull())
            {
                SetActive(_descriptor.BrandLogo, state);
            }

            // Reads each value with 0 as the default and pushes it through the same handlers the
            // polling uses; the fuel methods check for a missing text themselves.
            OnOdometer(GetValue(TelemetryId.Odometer, DEFAULT_ZERO));
            OnAutonomy(GetValue(TelemetryId.Autonomy, DEFAULT_ZERO));
            OnDistanceTraveled(GetValue(TelemetryId.DistanceTraveled, DEFAULT_ZERO));
            OnAverageVelocity(GetValue(TelemetryId.AverageVelocity, DEFAULT_ZERO));
            OnTimeTravelInSeconds(GetValue(TelemetryId.TimeTravelInSeconds, DEFAULT_ZERO));
            SetFuelConsumption();
            SetAverageFuelConsumption();
        }

        private void SetTextValue(Text text, float value)
        {
            if (text.IsNull())
            {
                return;
            }

            // Key 0 with the engine off still shows values; any other off state blanks the text
            // and stops all coroutines.
            bool ignitionKeyInInitialState = KeyState == 0 && !IsEngineRunning;
            if (IsEngineRunning || IsInitialAnimation || ignitionKeyInInitialState)
            {
                _driverDisplay.SetKilometersTextValue(text, value);
                return;
            }

            CheckCoroutines();
            _driverDisplay.ShutOffDisplay(text);
        }

        private void SetTimeTextValue(Text text, float value)
        {
            if (text.IsNull())
            {
                return;
            }

            bool ignitionKeyInInitialState = KeyState == 0 && !IsEngineRunning;
            if (IsEngineRunning || IsInitialAnimation || ignitionKeyInInitialState)
            {
                _driverDisplay.SetTimeTextValue(text, value);
                return;
            }

            CheckCoroutines();
            _driverDisplay.ShutOffDisplay(text);
        }

        private void OnOdometer(float data)
        {
            if (_descriptor.OdometerText.IsNotNull())
            {
                SetTextValue(_descriptor.OdometerText, data);
            }
        }

        /// <summary>
        /// The parameter has the same name as the cached field and hides it inside this method.
        /// </summary>
        private void OnAutonomy(float _autonomy)
        {
            if (_descriptor.AutonomyText.IsNull())
            {
                return;
            }

            // Without sufficient mean speed the text is shut off. With it, a value over 999, such
            // as 1200, shows the empty autonomy text in visible states, and anything up to 999 is
            // written as a number.
            if (_sufficientMeanSpeed)
            {
                if (_autonomy > VISUAL_LIMIT_AUTONOMY)
                {
                    bool ignitionKeyInInitialState = KeyState == 0 && !IsEngineRunning;
                    if (IsEngineRunning || IsInitialAnimation || ignitionKeyInInitialState)
                    {
                        _driverDisplay.SetEmptyAutonomyText(_descriptor.AutonomyText);
                        return;
                    }
                    _driverDisplay.ShutOffDisplay(_descriptor.AutonomyText);
                    return;
                }
                SetTextValue(_descriptor.AutonomyText, _autonomy);
            }
            else
            {
                _driverDisplay.ShutOffDisplay(_descriptor.AutonomyText);
            }
        }

        private void OnDistanceTraveled(float data)
        {
            if (_descriptor.DistanceTraveledText.IsNotNull())
            {
                SetTextValue(_descriptor.DistanceTraveledText, data);
            }
        }

        private void OnAverageVelocity(float data)
        {
            if (_descriptor.AverageDistanceText.IsNotNull())
            {
                SetTextValue(_descriptor.AverageDistanceText, data);
            }
        }

        private void OnTimeTravelInSeconds(float data)
        {
            if (_descriptor.TimeTravelText.IsNotNull())
            {
                SetTimeTextValue(_descriptor.TimeTravelText, data);
            }
        }

        private void SetFuelConsumption()
        {
            // Returns early when the text is absent, so SetDatabusValues can call this
            // unconditionally.
            if (_descriptor.CurrentFuelConsumptionText.IsNull())
            {
                return;
            }

            if (IsEngineRunning || IsInitialAnimation)
            {
                if (_sufficientSpeed)
                {
                   // A new one-second loop starts on each call while the speed flag is set, and
                   // the earlier loop is stopped first.
                   coroutineService.StopCoroutine(this, _fuelCoroutine);
                   _fuelCoroutine = coroutineService.StartCoroutine(this, SetFuelCoroutine(1f));
                }
                else
                {
                    // Below sufficient speed the one-second loop stops and the text shows the
                    // no-check text.
                    coroutineService.StopCoroutine(this, _fuelCoroutine);
                    _driverDisplay.SetNoCheckFuelText(_descriptor.CurrentFuelConsumptionText);
                }
            }
            else
            {
                // The text is shut off without stopping the loop; a running loop exits once its
                // own engine-or-animation test fails.
                _driverDisplay.ShutOffDisplay(_descriptor.CurrentFuelConsumptionText);
            }
        }

        /// <summary>
        /// Stores the flag before refreshing, so SetFuelConsumption sees the new value; CheckValues
        /// only calls this on a change, so the loops are not restarted every frame.
        /// </summary>
        private void OnSufficientSpeed(bool data)
        {
            _sufficientSpeed = data;

            if (_descriptor.CurrentFuelConsumptionText.IsNotNull())
            {
                SetFuelConsumption();
            }

            if (_descriptor.AverageFuelConsumptionText.IsNotNull())
            {
                SetAverageFuelConsumption();
            }
        }

        private void SetAverageFuelConsumption()
        {
            if (_descriptor.AverageFuelConsumptionText.IsNull())
            {
                return;
            }

            if (IsEngineRunning || IsInitialAnimation)
            {
                // The average loop restarts regardless of the speed flag, stopping the previous
                // handle first.
                coroutineService.StopCoroutine(this, _avgFuelCoroutine);
                _avgFuelCoroutine = coroutineService.StartCoroutine(this, SetAvgFuelCoroutine(5f));
                return;
            }
            _driverDisplay.ShutOffDisplay(_descriptor.AverageFuelConsumptionText);
        }

        private void OnSufficientMeanSpeed(bool data)
        {
            // Only the flag changes; the autonomy text follows on the next polled autonomy change.
            _sufficientMeanSpeed = data;
        }

        public void CheckCoroutines()
        {
            // One StopAllCoroutines call ends both fuel loops, whichever handle is set.
            if (_fuelCoroutine.IsNotNull() || _avgFuelCoroutine.IsNotNull())
            {
                coroutineService.StopAllCoroutines(this);
                _fuelCoroutine = null;
            }
        }

        private IEnumerator<float> SetFuelCoroutine(float seconds)
        {
            while (IsEngineRunning || IsInitialAnimation)
            {
                // Reads telemetry fresh each second with 0 as the default, so a missing reading is
                // written as 0.
                float fuelValue = GetValue(TelemetryId.FuelConsumption, DEFAULT_ZERO);
                _driverDisplay.SetFuelTextValue(_descriptor.CurrentFuelConsumptionText, fuelValue);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private IEnumerator<float> SetAvgFuelCoroutine(float seconds)
        {
            while (IsEngineRunning || IsInitialAnimation)
            {
                // A mean of 0 or less, including a missing reading, shows the no-check text.
                bool fuelConsumption = GetValue(TelemetryId.AverageFuelConsumption, DEFAULT_ZERO) > 0;
                if (fuelConsumption)
                {
                    float fuelValue = GetValue(TelemetryId.AverageFuelConsumption, DEFAULT_ZERO);
                    _driverDisplay.SetFuelTextValue(_descriptor.AverageFuelConsumptionText, fuelValue);
                }
                else
                {
                    _driverDisplay.SetNoCheckFuelText(_descriptor.AverageFuelConsumptionText);
                }

                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private void CheckValues()
        {
            // The float comparison is exact, so any change, however small, calls the handler; the
            // cache is updated before the call.
            if (_telemetryService.TryGetValue(TelemetryId.Odometer, out float value) && value != _odometer)
            {
                _odometer = value;
                OnOdometer(value);
            }

            if (_telemetryService.TryGetValue(TelemetryId.Autonomy, out float autonomy) && autonomy != _autonomy)
            {
                _autonomy = autonomy;
                OnAutonomy(autonomy);
            }

            if (_telemetryService.TryGetValue(TelemetryId.DistanceTraveled, out float distanceTravaled) && distanceTravaled != _distanceTraveled)
            {
                _distanceTraveled = distanceTravaled;
                OnDistanceTraveled(distanceTravaled);
            }

            if (_telemetryService.TryGetValue(TelemetryId.AverageVelocity, out float avgVelocity) && avgVelocity != _averageVelocity)
            {
                _averageVelocity = avgVelocity;
                OnAverageVelocity(avgVelocity);
            }

            if (_telemetryService.TryGetValue(TelemetryId.TimeTravelInSeconds, out float timeInSeconds) && timeInSeconds != _timeTravelInSeconds)
            {
                _timeTravelInSeconds = timeInSeconds;
                OnTimeTravelInSeconds(timeInSeconds);
            }

            // The speed flags arrive as floats: any nonzero value, such as 1, counts as true, and
            // the handler runs only when that differs from the stored flag.
            if (_telemetryService.TryGetValue(TelemetryId.SufficientSpeed, out float sufficientSpeedValue))
            {
                bool sufficientSpeed = sufficientSpeedValue != 0;
                if (sufficientSpeed != _sufficientSpeed)
                {
                    OnSufficientSpeed(sufficientSpeed);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.SufficientMeanSpeed, out float sufficientMeanSpeedValue))
            {
                bool sufficientMeanSpeed = sufficientMeanSpeedValue != 0; 
                if (sufficientMeanSpeed != _sufficientMeanSpeed)
                {
                    OnSufficientMeanSpeed(sufficientMeanSpeed);
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            // CheckValues runs after the base update on each Update call.
            CheckValues();
        }
    }
}

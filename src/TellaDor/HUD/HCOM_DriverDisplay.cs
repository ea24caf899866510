/*
 * Fills the driver display texts (odometer, autonomy, distance traveled, average velocity and trip
 * time) from data bus change events. It also runs two repeating coroutines that write current fuel
 * consumption every second and average consumption every five seconds, read from the vehicle's
 * fuel tank. A text is written while the engine runs, during the initial animation, or with the
 * key at 0 and the engine off; otherwise it is shut off and the coroutines are stopped.
 * DisplayIndicators and ForceDisplayIndicators push the current bus values through the same
 * handlers, and the speed flags from the bus gate the fuel and autonomy texts.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_DriverDisplay : GenericPanelHandler
    {
        private IFuelTank _fuelTank;
        private HDES_TP_DriverDisplay _descriptor;
        private DriverDisplay _driverDisplay;

        /// <summary>
        /// Last values of the SufficientMeanSpeed and SufficientSpeed bus keys; both are false
        /// until the first bool arrives.
        /// </summary>
        private bool _sufficientMeanSpeed;
        private bool _sufficientSpeed;

        /// <summary>
        /// Handles of the running fuel loops, kept so that a restart can stop the earlier loop
        /// first.
        /// </summary>
        IEnumerator<float> _fuelCoroutine;
        IEnumerator<float> _avgFuelCoroutine;

        /// <summary>
        /// Autonomy above 999 shows the empty autonomy text rather than a number.
        /// </summary>
        private const float VISUAL_LIMIT_AUTONOMY = 999f;
        private const float DEFAULT_ZERO = 0f;

        /// <summary>
        /// The fuel tank comes from the main vehicle's dynamics and is read by both fuel
        /// coroutines.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_DriverDisplay)descriptor;
            _driverDisplay = new DriverDisplay();
            base.InitializeComponent(screen, descriptor);

            _fuelTank = simulation.MainVehicle.Dynamics.GetInteriorComponent<IFuelTank>();

            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.Autonomy, OnAutonomy);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
            databus.SubscribeOnChangeValue(DataBusKey.AverageVelocity, OnAverageVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, OnTimeTravelInSeconds);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, OnSufficientMeanSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientSpeed, OnSufficientSpeed);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            // Removes the same seven handlers that SubscribeToBus added, key by key.
            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.Autonomy, OnAutonomy);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageVelocity, OnAverageVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, OnTimeTravelInSeconds);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, OnSufficientMeanSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientSpeed, OnSufficientSpeed);
        }

        protected override void DisplayIndicators(bool state)
        {
            SetDatabusValues(state);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // During the initial animation, with a logo present, only the logo is toggled and the
            // values are left as they are.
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

            // Replays the current value of each key, with 0 as the default, through the change
            // handlers so the texts match the bus without waiting for a change.
            OnOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, DEFAULT_ZERO)));
            OnAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, DEFAULT_ZERO)));
            OnDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, DEFAULT_ZERO)));
            OnAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, DEFAULT_ZERO)));
            OnTimeTravelInSeconds(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, DEFAULT_ZERO)));

            // Fuel texts are only touched when present, because the fuel methods here do not check
            // for null themselves.
            if (_descriptor.CurrentFuelConsumptionText.IsNotNull())
            {
                SetFuelConsumption();
            }

            if (_descriptor.AverageFuelConsumptionText.IsNotNull())
            {
                SetAverageFuelConsumption();
            }
        }

        private void SetTextValue(Text text, float value)
        {
            if (text.IsNull())
            {
                return;
            }

            // Key 0 with the engine off counts as visible, so values show before the engine
            // starts; any other off state blanks the text.
            bool ignitionKeyInInitialState = KeyState == 0 && !IsEngineRunning;
            if (IsEngineRunning || IsInitialAnimation || ignitionKeyInInitialState)
            {
                _driverDisplay.SetKilometersTextValue(text, value);
                return;
            }

            // Blanking any text also stops every coroutine of this component, both fuel loops
            // included.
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

        private void OnOdometer(DataBusObject data)
        {
            SetTextValue(_descriptor.OdometerText, (float)data.Value);
        }

        private void OnAutonomy(DataBusObject data)
        {
            if (_descriptor.AutonomyText.IsNull())
            {
                return;
            }

            // The unboxing cast needs a boxed float on the bus for this key.
            float _autonomy = (float)data.Value;
            // Without sufficient mean speed the autonomy text is shut off whatever the value; with
            // it, 1200 shows the empty autonomy text and 850 goes through SetTextValue.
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

        private void OnDistanceTraveled(DataBusObject data)
        {
            SetTextValue(_descriptor.DistanceTraveledText, (float)data.Value);
        }

        private void OnAverageVelocity(DataBusObject data)
        {
            SetTextValue(_descriptor.AverageDistanceText, (float)data.Value);
        }

        private void OnTimeTravelInSeconds(DataBusObject data)
        {
            SetTimeTextValue(_descriptor.TimeTravelText, (float)data.Value);
        }

        private void SetFuelConsumption()
        {
            // Outside running or initial animation the current-fuel text is shut off, but a loop
            // already running is not stopped here; it ends when its own loop condition fails.
            if (IsEngineRunning || IsInitialAnimation)
            {
                if (_sufficientSpeed)
                {
                    // Each call stops the previous one-second loop and starts a new one.
                    // The field keeps only the latest handle.
                    coroutineService.StopCoroutine(this, _fuelCoroutine);
                    _fuelCoroutine = coroutineService.StartCoroutine(this, SetFuelCoroutine(1f));
                }
                else
                {
                    // Below sufficient speed the loop is stopped and the text shows the no-check
                    // text instead of a number.
                    coroutineService.StopCoroutine(this, _fuelCoroutine);
                    _driverDisplay.SetNoCheckFuelText(_descriptor.CurrentFuelConsumptionText);
                }
            }
            else
            {
                _driverDisplay.ShutOffDisplay(_descriptor.CurrentFuelConsumptionText);
            }
        }

        private void OnSufficientSpeed(DataBusObject data)
        { 
            // Payloads that are not bool are ignored, leaving the flag and the fuel texts
            // unchanged.
            if (data.Value is bool)
            {
                _sufficientSpeed = (bool)data.Value;

                if (_descriptor.CurrentFuelConsumptionText.IsNotNull())
                {
                    SetFuelConsumption();
                }

                if (_descriptor.AverageFuelConsumptionText.IsNotNull())
                {
                    SetAverageFuelConsumption();
                }
            }
        }

        private void SetAverageFuelConsumption()
        {
            if (IsEngineRunning || IsInitialAnimation)
            {
                // Unlike the current-fuel loop, this one does not depend on sufficient speed; it
                // restarts whenever the engine runs or the animation plays.
                coroutineService.StopCoroutine(this, _avgFuelCoroutine);
                _avgFuelCoroutine = coroutineService.StartCoroutine(this, SetAvgFuelCoroutine(5f));
                return;
            }
            _driverDisplay.ShutOffDisplay(_descriptor.AverageFuelConsumptionText);
        }

        private void OnSufficientMeanSpeed(DataBusObject data)
        {
            if (data.Value is bool)
            {
                // Only the flag is stored; the autonomy text picks it up on the next Autonomy
                // change or display refresh.
                _sufficientMeanSpeed = (bool)data.Value;
            }
        }

        public void CheckCoroutines()
        {
            // StopAllCoroutines ends both fuel loops together when either handle is set.
            if (_fuelCoroutine.IsNotNull() || _avgFuelCoroutine.IsNotNull())
            {
                coroutineService.StopAllCoroutines(this);
                _fuelCoroutine = null;
            }
        }

        private IEnumerator<float> SetFuelCoroutine(float seconds)
        {
            // The loop ends on its own once the engine stops and the initial animation is over,
            // after at most one more wait.
            while (IsEngineRunning || IsInitialAnimation)
            {
                float fuelValue = _fuelTank.Consumption;
                _driverDisplay.SetFuelTextValue(_descriptor.CurrentFuelConsumptionText, fuelValue);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private IEnumerator<float> SetAvgFuelCoroutine(float seconds)
        {
            while (IsEngineRunning || IsInitialAnimation)
            {
                // A mean of 0 or less shows the no-check text in place of a number.
                bool fuelConsumption = _fuelTank.MeanConsumption > 0;
                if (fuelConsumption)
                {
                    float fuelValue = _fuelTank.MeanConsumption;
                    _driverDisplay.SetFuelTextValue(_descriptor.AverageFuelConsumptionText, fuelValue);
                }
                else
                {
                    _driverDisplay.SetNoCheckFuelText(_descriptor.AverageFuelConsumptionText);
                }

                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private void OnDestroy()
        {
            // Stops every coroutine this component started on the shared service.
            coroutineService.StopAllCoroutines(this);
        }
    }
}

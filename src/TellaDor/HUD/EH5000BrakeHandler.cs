/*
 * Shows the parking brake and load/dump brake lamps, and makes them blink when the brakes are
 * blocked or the gearbox is blocked with throttle above 0.1. Bus callbacks cache the
 * blocked-brake, blocked-gearbox and throttle values and call BrakeWarning, which starts or stops
 * one reusable blink coroutine. Lamp updates are skipped while the key state is -1 or while the
 * two-second lamp test started by the ignition key runs. Stopping the blink restores the steady
 * lamp states from the bus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class EH5000BrakeHandler : GenericPanelHandler
    {
        private HDES_EH5000_Brakes _descBrakes;

        protected bool _isEngineRunning;

        /// <summary>
        /// True during InitialAnimation; the lamp handlers and the blink loop check it so the test
        /// pattern is not overwritten.
        /// </summary>
        private bool _isInitialAnimation;
        /// <summary>
        /// Created once, so StartCoroutine and StopCoroutine act on the same iterator; restarting
        /// it resumes the loop with its last blink phase.
        /// </summary>
        private IEnumerator brakesCoroutine;
        /// <summary>
        /// Prevents starting the same iterator twice and stopping it when it is not running.
        /// </summary>
        private bool _brakesCoroutineRunning;
        private bool _areBrakesBlocked;
        private bool _isGearboxBlocked;
        private float _throttle;

        /// <summary>
        /// -1 is the starting value and the state in which the lamps are forced off.
        /// </summary>
        private int _keyState = -1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descBrakes = GetComponent<HDES_EH5000_Brakes>();
            brakesCoroutine = BrakeWarningCoroutine();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, HandBrakeUpdate);
            databus.SubscribeOnChangeValue(DataBusKey.LoadDumpBrake, DumpLoadBrakeUpdate);
            databus.SubscribeOnChangeValue(DataBusKey.BlockedBrake, BlockedBrake);
            databus.SubscribeOnChangeValue(DataBusKey.IsGearboxBlocked, BlockedGearbox);
            databus.SubscribeOnChangeValue(DataBusKey.GasPedal, Throttle);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, HandBrakeUpdate);
            databus.UnsubscribeOnChangeValue(DataBusKey.LoadDumpBrake, DumpLoadBrakeUpdate);
            databus.UnsubscribeOnChangeValue(DataBusKey.BlockedBrake, BlockedBrake);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsGearboxBlocked, BlockedGearbox);
            databus.UnsubscribeOnChangeValue(DataBusKey.GasPedal, Throttle);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Leaving -1 for the first time starts the two-second test; a later return to -1
            // forces the lamps off and stops the test.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2f);
            }
            else
            {
                if (_keyState != -1)
                {
                    _keyState = (int)dataBusObject.Value;
                    if (_keyState == -1)
                    {
                        ForceDisplayIndicators(false);
                        StopCoroutine("InitialAnimation");
                        // Reset here because the stopped coroutine never reaches its own reset
                        // line.
                        _isInitialAnimation = false;
                    }
                }
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        private void HandBrakeUpdate(DataBusObject dataBusObject)
        {
            if (_keyState != -1 && !_isInitialAnimation)
            { 
                // Lit while the hand brake is on, unless the blocked-brake value is set, in which
                // case the blink coroutine drives the lamp instead.
                SetActive(_descBrakes.ParkingBrake, (bool)dataBusObject.Value && !GetValue<bool>(DataBusKey.BlockedBrake, false));
            }
        }

        private void BlockedBrake(DataBusObject dataBusObject)
        {
            _areBrakesBlocked = (bool)dataBusObject.Value;
            BrakeWarning();
        }

        private void BlockedGearbox(DataBusObject dataBusObject)
        {
            _isGearboxBlocked = (bool)dataBusObject.Value;

            BrakeWarning();
        }

        private void Throttle(DataBusObject dataBusObject)
        {
            // Value must be a boxed float; each throttle change re-evaluates the warning.
            _throttle = (float)dataBusObject.Value;

            BrakeWarning();
        }

        private void DumpLoadBrakeUpdate(DataBusObject dataBusObject)
        {
            if (_keyState != -1 && !_isInitialAnimation)
            {
                SetActive(_descBrakes.LoadDumpBrake, (bool)dataBusObject.Value && !GetValue<bool>(DataBusKey.BlockedBrake, false));
            }
        }

        private void BrakeWarning()
        {
            // Example: with the gearbox blocked, throttle 0.3 starts blinking and dropping
            // throttle to 0.1 stops it, since the threshold is strictly above 0.1.
            if(_areBrakesBlocked || (_isGearboxBlocked && _throttle > 0.1f))
            {
                if (!_brakesCoroutineRunning)
                {
                    _brakesCoroutineRunning = true;
                    StartCoroutine(brakesCoroutine);
                }
            }
            else if(!_areBrakesBlocked)
            {
                // Together with the outer check, this is the negation of the start condition, so
                // blinking stops exactly when neither cause remains.
                if (!_isGearboxBlocked || _throttle <= 0.1f)
                {
                    if (_brakesCoroutineRunning)
                    {
                        _brakesCoroutineRunning = false;
                        StopCoroutine(brakesCoroutine);
                        // Steady states are restored only when lamps may show; during the test,
                        // InitialAnimation's final DisplayIndicators sets them.
                        if (_keyState != -1 && !_isInitialAnimation)
                        {
                            SetActive(_descBrakes.ParkingBrake, GetValue<bool>(DataBusKey.HandBrake, false));
                            SetActive(_descBrakes.LoadDumpBrake, GetValue<bool>(DataBusKey.LoadDumpBrake, false));
                        }
                    }
                }
            }
        }

        private IEnumerator BrakeWarningCoroutine()
        {
            bool lastStatus = false;
            while (true)
            {
                // While gated the phase does not advance, so blinking later resumes from the same
                // phase.
                if (_keyState != -1 && !_isInitialAnimation)
                {
                    // A lamp shows only on the on-phase and only when its brake is engaged, so an
                    // unengaged brake stays dark during the blink.
                    SetActive(_descBrakes.ParkingBrake, lastStatus && GetValue<bool>(DataBusKey.HandBrake, false));
                    SetActive(_descBrakes.LoadDumpBrake, lastStatus && GetValue<bool>(DataBusKey.LoadDumpBrake, false));
                    lastStatus = !lastStatus;
                }
                // The loop never ends on its own; BrakeWarning stops it.
                yield return new WaitForSeconds(0.3f);
            }
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (_keyState != -1 && !_isInitialAnimation)
            {
                // Every id routed here needs an entry in sprites, and its value must be a boxed
                // bool.
                foreach (Image image in sprites[dataBusObject.Id])
                {
                    SetActive(image, (bool)dataBusObject.Value);
                }
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            

            // state is the second argument of each read; a set blocked-brake value keeps both
            // lamps off.
            SetActive(_descBrakes.ParkingBrake, GetValue<bool>(DataBusKey.HandBrake, state) && !GetValue<bool>(DataBusKey.BlockedBrake, state));
            SetActive(_descBrakes.LoadDumpBrake, GetValue<bool>(DataBusKey.LoadDumpBrake, state) && !GetValue<bool>(DataBusKey.BlockedBrake, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {         
            SetActive(_descBrakes.ParkingBrake, state);
            SetActive(_descBrakes.LoadDumpBrake, state);
        }

        #region Keyswitch animation

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2f);
            }
            else
            {
                if (_keyState != -1)
                {
                    _keyState = (int)dataBusObject.Value;
                    if (_keyState == -1)
                    {
                        ForceDisplayIndicators(false);
                        StopCoroutine("InitialAnimation");
                        _isInitialAnimation = false;
                    }
                }
            }            
        }

        private IEnumerator InitialAnimation(float seconds)
        {
            // Set before the lamps are lit, so bus updates are ignored for the whole test.
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // Replaces the test pattern with the real states, passing false as the read argument.
            DisplayIndicators(false);
            _isInitialAnimation = false;
        }

        #endregion


        protected virtual void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }
    }
}

/*
 * Drives a four-digit LED tachometer. Each RPM change on the data bus lights one segment image per
 * digit position, showing the value rounded to a whole number. The ignition key controls the
 * panel. When the key leaves the off state (-1), every LED is lit for two seconds as a start-up
 * animation, and then the current RPM is drawn. When the key returns to -1, the LEDs are cleared
 * and the animation is cancelled. Digits are drawn only for key states 0 and 1, and not while the
 * animation runs.
 */
using System.Collections;
using UnityEngine;

namespace TellaDor.HUD
{
    public class DigitsRPMHandler : GenericPanelHandler
    {
        HDES_TP_LedRPM _descLedRPM;
        /// <summary>
        /// -1 means the key is off, and any other value is a key position taken from the bus.
        /// Starting at -1 makes the first key event that is not -1 run the start-up animation.
        /// </summary>
        int _keyState = -1;
        /// <summary>
        /// True for the length of the start-up animation. While it is set, RPM updates are ignored,
        /// so the all-lit pattern stays on screen.
        /// </summary>
        bool _isInitialAnimation;
        bool _isEngineRunning;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLedRPM = GetComponent<HDES_TP_LedRPM>();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.RPM, RPMDisplayBehaviour);
        }
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.RPM, RPMDisplayBehaviour);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
            // Redraws at once from the RPM already on the bus (0 if unset), so the digits show
            // without waiting for the next RPM change.
            if (_isEngineRunning)
                RPMDisplayBehaviour(new DataBusObject(DataBusKey.RPM, this.GetValue<float>(DataBusKey.RPM, 0f)));
        }
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Only a transition from -1 to another value starts the animation. Changes between two
            // values that are not -1 only update _keyState.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                // The coroutine is started by name so that the string form of StopCoroutine below
                // can cancel it if the key goes back to -1 within the two seconds.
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
                        EnableLed(false);
                        StopCoroutine("InitialAnimation");
                        _isInitialAnimation = false;
                    }
                }
            }
        }
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            EnableLed(false);
        }
        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            EnableLed(true);
            yield return new WaitForSeconds(seconds);
            // The flag is cleared before the redraw, because RPMDisplayBehaviour returns without
            // drawing while it is set.
            _isInitialAnimation = false;
            RPMDisplayBehaviour(new DataBusObject(DataBusKey.RPM, this.GetValue<float>(DataBusKey.RPM, 0f)));
        }

        public void RPMDisplayBehaviour(DataBusObject dataBusObject)
        {
            float rpm = (float)dataBusObject.Value;
            int num;
            // The "0000" format rounds to a whole number and pads to four digits, so 850.6 becomes
            // "0851". Characters 0 to 3 are then the thousands, hundreds, tens and units digits.
            string sNum = rpm.ToString("0000");

            if (_keyState == 0 || _keyState == 1)
            {
                if (!_isInitialAnimation)
                {
                    // In each group only the element whose index equals the digit is activated,
                    // and all others are switched off. For 1234, units lights index 4, tens 3,
                    // hundreds 2 and thousands 1.
                    for (int i = 0; i < _descLedRPM.Tachometer.NumbersUnit.Length; i++)
                    {
                        int.TryParse(sNum.Substring(3, 1), out num);
                        SetActive(_descLedRPM.Tachometer.NumbersUnit[i], i == num);
                    }
                    for (int i = 0; i < _descLedRPM.Tachometer.NumbersTen.Length; i++)
                    {
                        int.TryParse(sNum.Substring(2, 1), out num);
                        SetActive(_descLedRPM.Tachometer.NumbersTen[i], i == num);
                    }
                    for (int i = 0; i < _descLedRPM.Tachometer.NumbersHundred.Length; i++)
                    {
                        int.TryParse(sNum.Substring(1, 1), out num);
                        SetActive(_descLedRPM.Tachometer.NumbersHundred[i], i == num);
                    }
                    for (int i = 0; i < _descLedRPM.Tachometer.NumbersUnitThousand.Length; i++)
                    {
                        int.TryParse(sNum.Substring(0, 1), out num);
                        SetActive(_descLedRPM.Tachometer.NumbersUnitThousand[i], i == num);
                    }
                }
            }
        }
        /// <summary>
        /// The point and RPM indicator are switched only here, so they keep whatever state the last
        /// call left them in.
        /// </summary>
        private void EnableLed(bool state)
        {
            for (int i = 0; i < _descLedRPM.Tachometer.NumbersUnit.Length; i++)
                SetActive(_descLedRPM.Tachometer.NumbersUnit[i], state);
            for (int i = 0; i < _descLedRPM.Tachometer.NumbersTen.Length; i++)
                SetActive(_descLedRPM.Tachometer.NumbersTen[i], state);
            for (int i = 0; i < _descLedRPM.Tachometer.NumbersHundred.Length; i++)
                SetActive(_descLedRPM.Tachometer.NumbersHundred[i], state);
            for (int i = 0; i < _descLedRPM.Tachometer.NumbersUnitThousand.Length; i++)
                SetActive(_descLedRPM.Tachometer.NumbersUnitThousand[i], state);
            SetActive(_descLedRPM.Tachometer.Point, state);
            SetActive(_descLedRPM.Tachometer.RPMIndicator, state);        
        }

    }
}

/*
 * Drives the load panel's two readouts, the cargo in the vehicle and the amount unloaded on the
 * ground, from data bus values. Ignition key changes run the sequence. When the key leaves -1, a
 * two-second coroutine shows every element with the test patterns "888" and "8.888", then swaps in
 * the current cargo value and a zero unloaded value. When the key returns to -1, the coroutine is
 * cancelled and everything is hidden. The cargo and unloaded handlers rewrite their text on every
 * bus change, while visibility is set only along the ignition path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityUI = UnityEngine.UI;

namespace TellaDor.HUD
{
    public class EH5000LoadHandler : GenericPanelHandler
    {
        #region MembersAndProperties

        /// <summary>
        /// Last ignition key value seen; -1 counts as off and any other value as on. Only crossings
        /// of the -1 boundary trigger work in IndicatorsAnimation.
        /// </summary>
        private int _keyState = -1;

        /// <summary>
        /// Holds the panel's texts, icons and unit symbols; every display method here dereferences
        /// it.
        /// </summary>
        private HDES_EH5000_Load _descLoad;

        private bool _isEngineRunning;

        /// <summary>
        /// True only while InitialAnimation shows the test pattern; cleared when it finishes or
        /// when the key returns to -1.
        /// </summary>
        private bool _isInitialAnimation;

        #endregion

        #region PublicMethods
        
        /// <summary>
        /// The descriptor is fetched first because SetInitialValues and all the bus handlers
        /// dereference it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLoad = GetComponent<HDES_EH5000_Load>();

            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.CargoInVehicle, LoadUpdateOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, SandUnlodadedUpdateOnPanel);
        }

        /// <summary>
        /// Each removal passes the same handler as SubscribeToBus, so the pairs cancel one to one.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.CargoInVehicle, LoadUpdateOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, SandUnlodadedUpdateOnPanel);
        }

        /// <summary>
        /// Hides every load element at start; the texts get the test patterns but stay invisible
        /// until the key leaves -1.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Replaces the test pattern with live values. The load text is rebuilt through
        /// LoadUpdateOnPanel from GetValue with a 0 fallback, and the unloaded text is reset to
        /// "0". Visibility is left as ForceDisplayIndicators(true) set it.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            if (_descLoad.load != null)
            {
                LoadUpdateOnPanel(new DataBusObject(DataBusKey.CargoInVehicle, GetValue(DataBusKey.CargoInVehicle, 0f)));
            }
            if (_descLoad.unloadedTon != null)
            {
                _descLoad.unloadedTon.text = "0";
            }
        }

        /// <summary>
        /// Writes the test patterns into both texts and sets each icon, text and unit symbol to the
        /// same active state. A call with false hides the panel, and a call with true lights all
        /// segments at key on.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            //Load value 888
            if (_descLoad.truckLoadingIcon != null)
            {
                SetActive(_descLoad.truckLoadingIcon, state);
            }
            if (_descLoad.load != null)
            {
                _descLoad.load.text = "888";
            }
            SetActive((UnityUI.Graphic)_descLoad.load, state);
            if (_descLoad.tonsSymbol != null)
            {
                SetActive((UnityUI.Graphic)_descLoad.tonsSymbol, state);
            }

            //Unloaded value 8.888
            if (_descLoad.loadIcon != null)
            {
                SetActive(_descLoad.loadIcon, state);
            }
            if (_descLoad.unloadedTon != null)
            {
                _descLoad.unloadedTon.text = "8.888";
            }
            SetActive((UnityUI.Graphic)_descLoad.unloadedTon, state);
            if (_descLoad.tSymbol != null)
            {
                SetActive((UnityUI.Graphic)_descLoad.tSymbol, state);
            }
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // Coming from off: store the new value and start the intro only if it is an on value.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;

                if (_keyState != -1)
                {
                    // Started by name so that the StopCoroutine("InitialAnimation") below can
                    // cancel it; 2f is the seconds argument.
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else if (_keyState != -1)
            {
                // While on, every new value is stored but only a return to -1 acts; a change from
                // 0 to 1, for example, just updates _keyState.
                _keyState = (int)dataBusObject.Value;

                if (_keyState == -1)
                {
                    // Stopping the intro keeps its pending DisplayIndicators step from running
                    // after key off. The flag is reset here because the coroutine never reaches
                    // its own reset.
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
            }
        }

        /// <summary>
        /// Holds the test pattern for the given seconds, then switches to live values; if it is
        /// stopped during the wait, the rest never runs.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        private void LoadUpdateOnPanel(DataBusObject dataBusObject)
        {
            // Divides the cargo value by 1000 and floors it: 15750 becomes 15.75 and is shown as
            // "15".
            _descLoad.load.text = Mathf.FloorToInt(((float)dataBusObject.Value) * 0.001f).ToString();
        }

        /// <summary>
        /// Shows the unloaded amount with one decimal, truncated rather than rounded. The integer
        /// part comes from flooring the value, and the decimal digit from the value's own string
        /// form.
        /// </summary>
        private void SandUnlodadedUpdateOnPanel(DataBusObject dataBusObject)
        {
            int determinedReal;

            // Both branches give the floor, so determinedReal is always floor(value); 150.753
            // gives 150.
            if (Mathf.FloorToInt(((float)dataBusObject.Value)) != 0)
            {
                determinedReal = Mathf.FloorToInt(((float)dataBusObject.Value));
            }
            else
            {
                determinedReal = 0;
            }

            string realValue = determinedReal.ToString();

            // The culture-dependent ToString decides the separator; a comma or a point is searched
            // for.
            string sumedValueContainer = ((float)dataBusObject.Value).ToString();

            // '\0' marks a part that was not found in the string.
            char unit = '\0';
            char tenths = '\0';
            char hundredths = '\0';
            char thousandths = '\0';

            //Here i take the x.xxx of the sumedvalue into the value 
            int comma = sumedValueContainer.IndexOfAny(new[] { ',', '.' });

            // The first comma or point is taken as the decimal separator; unformatted
            // float.ToString() writes no group separators.
            if (comma >= 0)
            {
                // unit stores the separator itself, which is shown on the panel.
                unit = sumedValueContainer[comma];
                // Each digit is read only if it exists, so "150.7" leaves hundredths and
                // thousandths at '\0'.
                if (comma + 1 < sumedValueContainer.Length) tenths = sumedValueContainer[comma + 1];
                if (comma + 2 < sumedValueContainer.Length) hundredths = sumedValueContainer[comma + 2];
                if (comma + 3 < sumedValueContainer.Length) thousandths = sumedValueContainer[comma + 3];
            }

            string latestValue = realValue + unit + tenths + hundredths + thousandths; //150.753

            // Decimals are shown only when a separator and a tenths digit were found and the value
            // is at least 0.1; 0.05, for example, shows the floor "0".
            bool stillContentValue = unit != '\0' && tenths != '\0' && latestValue.Length >= 4 && ((float)dataBusObject.Value) >= 0.1f;

            // Keeps the integer part, the separator and one digit: realValue "150" with
            // latestValue "150.753" gives "150.7". A whole number such as 12 has no separator and
            // shows "12".
            _descLoad.unloadedTon.text = stillContentValue ? latestValue.Substring(0, realValue.Length + 2) : realValue;
        }

        #endregion
    }
}

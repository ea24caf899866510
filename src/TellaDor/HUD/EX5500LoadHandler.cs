/*
 * Shows cargo data on the EX5500 panel: the bucket fill percentage and the tonnes of sand unloaded
 * on the ground, both taken from data bus change events. An ignition key transition away from -1
 * runs a two-second coroutine. The coroutine shows every icon with placeholder texts, then
 * DisplayIndicators rewrites the texts from the current bus values. A return of the key to -1
 * hides everything. The two text updaters are not gated by the key state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class EX5500LoadHandler : GenericPanelHandler
    {
        HDES_EX5500_Load _descLoad;

        bool _isEngineRunning = false;
        bool _isInitialAnimation = false;

        /// <summary>
        /// -1 means the key is off; any other value starts or keeps the display on.
        /// </summary>
        int _keyState = -1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLoad = GetComponent<HDES_EX5500_Load>();

            base.InitializeComponent(screen, descriptor);
        }

        #region DataBusCallbacks
        protected override void InitDict()
        {
            base.InitDict();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.CargoFillRate, FillRateUpdateOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, SandUnlodadedUpdateOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.CargoFillRate, FillRateUpdateOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, SandUnlodadedUpdateOnPanel);
        }
        #endregion

        #region Indicators
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Rebuilds both texts by passing the current bus values, defaulting to 0, through the same
        /// handlers the subscriptions use. It checks for null first, because those handlers write
        /// the text without a check.
        /// </summary>
        void DisplayIndicators(bool state)
        {
            if (_descLoad.fillRate != null)
            {
                FillRateUpdateOnPanel(new DataBusObject(DataBusKey.CargoFillRate, GetValue<float>(DataBusKey.CargoFillRate, 0)));
            }

            if (_descLoad.unloadedTonOnDumper != null)
            {
                SandUnlodadedUpdateOnPanel(new DataBusObject(DataBusKey.SandUnloadedOnGround, GetValue<float>(DataBusKey.SandUnloadedOnGround, 0)));
            }
        }

        /// <summary>
        /// Texts are filled with fixed placeholder strings before their visibility is set, so the
        /// test shows full-width values. Optional icons are checked for null; the two texts are
        /// passed to SetActive without a check.
        /// </summary>
        void ForceDisplayIndicators(bool state)
        {
            if (_descLoad.bucketIcon != null)
            {
                SetActive(_descLoad.bucketIcon, state);
            }
            if (_descLoad.fillRate != null)
            {
                _descLoad.fillRate.text = "888";
            }
            SetActive(_descLoad.fillRate, state);

            if (_descLoad.percentajeSymbol != null)
            {
                SetActive(_descLoad.percentajeSymbol, state);
            }
            if (_descLoad.loadOnDumperIcon != null)
            {
                SetActive(_descLoad.loadOnDumperIcon, state);
            }
            if (_descLoad.unloadedTonOnDumper != null)
            {
                _descLoad.unloadedTonOnDumper.text = "8.888";
            }
            SetActive(_descLoad.unloadedTonOnDumper, state);
            if (_descLoad.tSymbol != null)
            {
                SetActive(_descLoad.tSymbol, state);
            }
        }

        /// <summary>
        /// From -1 to any other value starts the test by name, so StopCoroutine can cancel it by
        /// name. A return to -1 hides the display and clears the flag. Changes between two non-off
        /// values do nothing.
        /// </summary>
        void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;

                if (_keyState != -1)
                {
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else if (_keyState != -1)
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

        /// <summary>
        /// Waits the given seconds, which is 2 from both callers, before replacing the placeholders
        /// with real values.
        /// </summary>
        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);

            yield return new WaitForSeconds(seconds);

            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        /// <summary>
        /// The fraction is shown as a whole percentage, rounded down. For example, 0.456 becomes
        /// "45".
        /// </summary>
        void FillRateUpdateOnPanel(DataBusObject dataBusObject)
        {
            _descLoad.fillRate.text = Mathf.FloorToInt((float)dataBusObject.Value * 100).ToString();
        }

        void SandUnlodadedUpdateOnPanel(DataBusObject dataBusObject)
        {
            // Whole tonnes, rounded down; the ternary yields the same value as the floor itself.
            int entera = Mathf.FloorToInt((float) dataBusObject.Value) != 0 ? Mathf.FloorToInt((float) dataBusObject.Value) : 0;
            string toSplit = entera.ToString();
            // Uses the current culture's formatting, so the separator may be a point or a comma;
            // both are handled below.
            string toRnd = ((float)dataBusObject.Value).ToString();

            char a = '\0', b = '\0', c = '\0',d='\0';
            // A comma or point decimal separator is recognised, and it must be followed by at least
            // one digit; missing later digits become '0'. Otherwise a, b, c and d stay '\0'.
            int indexComa = toRnd.IndexOfAny(new[] { ',', '.' });
            if (indexComa >= 0 && indexComa + 1 < toRnd.Length)
            {
                a = toRnd[indexComa];
                b = toRnd[indexComa + 1];
                c = indexComa + 2 < toRnd.Length ? toRnd[indexComa + 2] : '0';
                d = indexComa + 3 < toRnd.Length ? toRnd[indexComa + 3] : '0';
            }
            

            toRnd = toSplit + a.ToString() + b.ToString() + c.ToString() + d.ToString();

            // Shows one decimal only when a separator was found and the value is at least 0.1. For
            // example, 3.456 builds "3.456" and displays "3.4", while 0.05 or 5 displays just the
            // integer part, "0" or "5".
            bool showSuccessor = a != '\0' && toRnd.Length >= 4 && (float)dataBusObject.Value >= 0.1f;
            _descLoad.unloadedTonOnDumper.text = showSuccessor ? toRnd.Substring(0, entera.ToString().Length + 2) : entera.ToString();
        }
        #endregion
    }
}

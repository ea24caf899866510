/*
 * Shows the automatic speed mode panel from data bus subscriptions. It has one image per mode
 * (off, cruise, retarder and their preselected forms), a retarder icon, km/h labels and a target
 * speed text. When the ignition moves from off (-1) to any other state, a two-second lamp test
 * runs through ForceDisplayIndicators(true). DisplayIndicators(false) then clears the mode images
 * and relights the one for the current AutoSpeedMode value. Mode updates are dropped while the key
 * is off or the lamp test runs. _isSpeedVisible and _isAutoRetarderMode are written by several
 * handlers and together decide whether the retarder icon shows.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class EH5000AutoSpeedModeHandler : GenericPanelHandler
    {
        HDES_EH5000_AutoSpeedMode _descAutoSpeedMode;

        bool _isEngineRunning;
        int _keyState = -1;
        bool _isInitialAnimation;
        

        /// <summary>
        /// Holds the IsSpeedSetActive value, which gates both the target speed text and the
        /// retarder icon.
        /// </summary>
        bool _isSpeedVisible;
        /// <summary>
        /// True only while the last mode drawn was Retarder. RetarderPreSelected does not set it.
        /// </summary>
        bool _isAutoRetarderMode;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descAutoSpeedMode = GetComponent<HDES_EH5000_AutoSpeedMode>();
            base.InitializeComponent(screen, descriptor);
            _isSpeedVisible = (bool) new DataBusObject(DataBusKey.IsSpeedSetActive, this.GetValue(DataBusKey.IsSpeedSetActive, false)).Value;
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.AutoSpeedMode, SetSpeedModeInPanel);
            // Both handlers receive the same IsSpeedSetActive value and both write it to
            // _isSpeedVisible, so the order they run in does not change the result.
            databus.SubscribeOnChangeValue(DataBusKey.IsSpeedSetActive, IsSpeedSetable);
            databus.SubscribeOnChangeValue(DataBusKey.IsSpeedSetActive, IsRetarderActive);
            databus.SubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, SetTargetSpeedInPanel);
        }
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.AutoSpeedMode, SetSpeedModeInPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsSpeedSetActive, IsSpeedSetable);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsSpeedSetActive, IsRetarderActive);
            databus.UnsubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, SetTargetSpeedInPanel);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
        }
        /// <summary>
        /// Only a change from -1 to another value starts the lamp test. Only a change from another
        /// value back to -1 blanks the panel and cancels it.
        /// </summary>
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int) dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2f);
            }
            else if (_keyState != -1)
            {
                _keyState = (int) dataBusObject.Value;
                if (_keyState == -1)
                {
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
            }
        }
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }
        /// <summary>
        /// Used to end the lamp test with state false. The mode images are cleared, then
        /// SetSpeedModeInPanel relights the current mode (0 if unset), and the km/h labels are set
        /// to the inverse of state.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descAutoSpeedMode.AutoCruise, state);
            SetActive(_descAutoSpeedMode.Off, state);
            SetActive(_descAutoSpeedMode.AutoRetard, state);
            SetActive(_descAutoSpeedMode.RetarderIcon, _isAutoRetarderMode);
            SetActive(_descAutoSpeedMode.AutoRetardPreselected, state);
            SetActive(_descAutoSpeedMode.AutoCruisePreselected, state);
            
            SetSpeedModeInPanel(new DataBusObject(DataBusKey.AutoSpeedMode, this.GetValue(DataBusKey.AutoSpeedMode, 0)));

            foreach (Text i in _descAutoSpeedMode.KmPerHourIconsInPanel)
                SetActive(i, !state);

            // Hidden when state is false. It reappears on the next IsSpeedSetActive or
            // TargetSpeedInKmH event.
            if (_descAutoSpeedMode.TargetSpeed != null)
                SetActive(_descAutoSpeedMode.TargetSpeed, state);

        }

        /// <summary>
        /// With true this is the lamp test pattern: Off, the retarder icon, the km/h labels and the
        /// target speed are lit while the other mode images stay dark. With false every element is
        /// hidden.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descAutoSpeedMode.AutoCruise, false);
            SetActive(_descAutoSpeedMode.Off, state);
            SetActive(_descAutoSpeedMode.AutoRetard, false);
            SetActive(_descAutoSpeedMode.RetarderIcon, state);
            SetActive(_descAutoSpeedMode.AutoRetardPreselected, false);
            SetActive(_descAutoSpeedMode.AutoCruisePreselected, false);

            foreach (Text i in _descAutoSpeedMode.KmPerHourIconsInPanel)
                SetActive(i, state);

            if (_descAutoSpeedMode.TargetSpeed != null)
                SetActive(_descAutoSpeedMode.TargetSpeed, state);
        }

        /// <summary>
        /// Repeats the OnIgnitionKey transitions for a key-state bus object.
        /// </summary>
        void IndicatorsAnimation(DataBusObject dataBusObject)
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
        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // Must be cleared before DisplayIndicators runs, because SetSpeedModeInPanel returns
            // early while the flag is set and no mode image would be relit.
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }
        void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        void SetSpeedModeInPanel(DataBusObject dataBusObject)
        {
            if (_keyState != -1 && !_isInitialAnimation)
            {
                // Only the first lit image found by ActiveImage is switched off before the image
                // for the new mode is lit. A value outside the five cases leaves no mode image
                // lit.
                if (ActiveImage() != null)
                    SetActive(ActiveImage(), false);

                VehicleDynamics.PreselectionAutoSpeedMode goal = (VehicleDynamics.PreselectionAutoSpeedMode)dataBusObject.Value;
                _isAutoRetarderMode = goal == VehicleDynamics.PreselectionAutoSpeedMode.Retarder;
                switch (goal)
                {
                    case VehicleDynamics.PreselectionAutoSpeedMode.Retarder:
                        SetActive(_descAutoSpeedMode.AutoRetard, true);
                        break;
                    case VehicleDynamics.PreselectionAutoSpeedMode.Off:
                        SetActive(_descAutoSpeedMode.Off, true);
                        break;
                    case VehicleDynamics.PreselectionAutoSpeedMode.Cruise:
                        SetActive(_descAutoSpeedMode.AutoCruise, true);
                        break;
                    case VehicleDynamics.PreselectionAutoSpeedMode.CruisePreselected:
                        SetActive(_descAutoSpeedMode.AutoCruisePreselected, true);
                        break;
                    case VehicleDynamics.PreselectionAutoSpeedMode.RetarderPreSelected:
                        SetActive(_descAutoSpeedMode.AutoRetardPreselected, true);
                        break;
                }
                // The icon needs both Retarder mode and IsSpeedSetActive. For example, Retarder
                // with IsSpeedSetActive false keeps it hidden.
                SetActive(_descAutoSpeedMode.RetarderIcon, _isSpeedVisible && _isAutoRetarderMode);

            }
        }

        /// <summary>
        /// Treats an image as lit when its color alpha is exactly 1. It checks Off, AutoCruise,
        /// AutoRetard, AutoCruisePreselected and AutoRetardPreselected in that order, and returns
        /// null when none is lit.
        /// </summary>
        Image ActiveImage()
        {
            if (_descAutoSpeedMode.Off.color.a == 1f)
                return _descAutoSpeedMode.Off;
            if (_descAutoSpeedMode.AutoCruise.color.a == 1f)
                return _descAutoSpeedMode.AutoCruise;
            if (_descAutoSpeedMode.AutoRetard.color.a == 1f)
                return _descAutoSpeedMode.AutoRetard;
            if (_descAutoSpeedMode.AutoCruisePreselected.color.a == 1f)
                return _descAutoSpeedMode.AutoCruisePreselected;
            if (_descAutoSpeedMode.AutoRetardPreselected.color.a == 1f)
                return _descAutoSpeedMode.AutoRetardPreselected;

            return null;
        }

        void setDefaultSpeedModeInPanel()
        {
            SetActive(_descAutoSpeedMode.Off, true);
            SetActive(_descAutoSpeedMode.AutoCruise, false);
            SetActive(_descAutoSpeedMode.AutoRetard, false);
            SetActive(_descAutoSpeedMode.AutoCruisePreselected, false);
            SetActive(_descAutoSpeedMode.AutoRetardPreselected, false);
        }

        /// <summary>
        /// Runs whatever the key state. The text is the value floored to an integer, so 59.9 shows
        /// "59".
        /// </summary>
        void SetTargetSpeedInPanel(DataBusObject dataBusObject)
        {
            SetActive(_descAutoSpeedMode.TargetSpeed, _isSpeedVisible);
            _descAutoSpeedMode.TargetSpeed.text = Mathf.FloorToInt((float)dataBusObject.Value).ToString();
        }

        void IsSpeedSetable(DataBusObject dataBusObject)
        {
            _isSpeedVisible = (bool)dataBusObject.Value;

            SetActive(_descAutoSpeedMode.TargetSpeed, _isSpeedVisible);
        }
        void IsRetarderActive(DataBusObject dataBusObject)
        {
            _isSpeedVisible = (bool)dataBusObject.Value;

            SetActive(_descAutoSpeedMode.RetarderIcon, _isSpeedVisible && _isAutoRetarderMode);
        }
    }
}

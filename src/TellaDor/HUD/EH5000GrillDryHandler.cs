/*
 * Shows a single grill-drying icon on a HUD panel from the GrillsDrying value on the data bus. The
 * drying state is read once when the component initializes, then kept up to date by a change
 * subscription. Turning the ignition key away from -1 runs a two-second lamp test with the icon
 * on, then shows the stored state. Going back to -1 hides the icon. Outside the lamp test, changes
 * are drawn only while the engine runs or the key state is 0 with the engine stopped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class EH5000GrillDryHandler : GenericPanelHandler
    {
        /// <summary>
        /// Holds the GrillDry image reference; fetched before the base initialization.
        /// </summary>
        protected HDES_EH5000_GrillDry _descGrillDry;
        
        /// <summary>
        /// Variable que se encargará de saber si el motor esta en marcha
        /// </summary>
        private bool _isEngineRunning;

        /// <summary>
        /// -1 is handled as key off and is the start value, so the first non -1 value counts as
        /// switching on.
        /// </summary>
        private int _keyState = -1;
        
        private bool _isInitialAnimation;

        /// <summary>
        /// Last known drying state. It is kept even while the icon cannot be drawn, so the end of
        /// the lamp test can show it.
        /// </summary>
        private bool _isGrillDrying;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descGrillDry = GetComponent<HDES_EH5000_GrillDry>();
            
            base.InitializeComponent(screen, descriptor);
            _isGrillDrying = (bool)new DataBusObject(DataBusKey.GrillsDrying, GetValue(DataBusKey.GrillsDrying, false)).Value;
            
            ForceDisplayIndicators(false);
            Initialized = true;
        }
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.GrillsDrying, UpdateIconInPanel);
        }
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.GrillsDrying, UpdateIconInPanel);

        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }
        //IgnitionKey bus subscriped
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Only the change away from -1 starts the lamp test. Later non -1 values are stored
            // with no new animation.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2.0f);
            }
            else
            {
                if (_keyState != -1)
                {
                    _keyState = (int)dataBusObject.Value;
                    // Key back to -1: hide the icon and stop a running lamp test so it cannot turn
                    // the icon back on afterwards.
                    if (_keyState == -1)
                    {
                        ForceDisplayIndicators(false);
                        StopCoroutine("InitialAnimation");
                        _isInitialAnimation = false;
                    }
                }
            }
        }

        protected override void DisplayIndicators(bool state)
        {

            SetActive(_descGrillDry.GrillDry, state);

        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descGrillDry.GrillDry, state);
        }
        
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                    StartCoroutine("InitialAnimation", 2.0f);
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
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // DisplayIndicators(false) hides the icon. The line after it then sets the stored
            // drying state, which the change handler skipped while the test ran.
            DisplayIndicators(false);
            _isInitialAnimation = false;

            SetActive(_descGrillDry.GrillDry, _isGrillDrying);

        }
        
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }


        private void UpdateIconInPanel(DataBusObject obj)
        {
            // The state is stored first, so a change that arrives during the lamp test or with the
            // key off is not lost.
            _isGrillDrying = (bool)obj.Value;
            
            // Example: key 0 with the engine stopped draws the icon; key 1 with the engine stopped
            // stores the value without drawing.
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))

            {
                if (!_isInitialAnimation)
                {
                    SetActive(_descGrillDry.GrillDry, _isGrillDrying);
                }
            }
        }
    }
}

/*
 * Drives the RPM gauge, a filled mask over the RPM bar, from ignition and RPM bus values.
 * Switching the key to Drive runs a two-second intro: the icon and speed texts appear with the
 * mask hidden, then the mask returns. Switching the key Off cancels the intro and hides the panel.
 * Each RPM change sets the mask's fill to the share of the range not reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using UnityUI = UnityEngine.UI;

namespace TellaDor.HUD
{
    public class EH5000RpmHandler : GenericPanelHandler
    {
        #region MembersAndProperties
        /// <summary>
        /// Last ignition state; RPM updates are ignored while it is Off.
        /// </summary>
        private VehicleDynamics.IgnitionState _keyState;

        private HDES_EH5000_RPM _descriptor;

        private bool _isEngineRunning;

        /// <summary>
        /// Set when the intro starts and cleared only on Off, so further Drive events while on do
        /// not restart it.
        /// </summary>
        private bool _isInitialAnimation;

        private VehicleDynamics.IEngine engine;

        #endregion

        #region PublicMethods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_EH5000_RPM>();
            engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IEngine>();

            base.InitializeComponent(screen, descriptor);

            _isInitialAnimation = false;
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.RPM, ChangeRPMBar);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.RPM, ChangeRPMBar);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            EnableRPMPanel(false);
        }
        #endregion

        #region PrivateMethods

        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            EnableRPMPanel(true);
            yield return new WaitForSeconds(seconds);
            // The mask reappears at the fill left by EnableRPMPanel or by RPM updates received
            // during the wait.
            SetActive(_descriptor.RPMMask, true);
        }

        private void EnableRPMPanel(bool state)
        {
            SetActive(_descriptor.RPMIcon, state);
            _descriptor.RPMMask.fillAmount = 1.0f;
            SetActive(_descriptor.RPMMask, !state);

            //kmPerHourImages
            foreach (UnityUI.Text image in _descriptor.kmPerHourImages)
            {
                SetActive((UnityUI.Graphic)image, state);
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            int keyState = (int)dataBusObject.Value;
            _keyState = (VehicleDynamics.IgnitionState)keyState;

            if (_keyState == VehicleDynamics.IgnitionState.Drive & _isInitialAnimation== false)
            {
                // Started by name so that StopCoroutine("InitialAnimation") on Off can cancel it.
                StartCoroutine("InitialAnimation", 2f);
                _isInitialAnimation = true;
            }
            else if (_keyState == VehicleDynamics.IgnitionState.Off)
            {
                StopCoroutine("InitialAnimation");
                EnableRPMPanel(false);
                _isInitialAnimation = false;
            }
        }

        private void ChangeRPMBar(DataBusObject obj)
        {
            if (_keyState == VehicleDynamics.IgnitionState.Off) return;
            var realval = (float)obj.Value;
            var maxvalue = _descriptor.maxRPMValue;

            float valRPM = realval / maxvalue;
            // The mask covers the part of the range not reached: with maxRPMValue 2500 and 1000
            // RPM, the fill is 1 - 0.4 = 0.6. Updates also arrive during the intro, while the mask
            // is hidden.
            _descriptor.RPMMask.fillAmount = 1 - valRPM;
        }

        #endregion
    }
}

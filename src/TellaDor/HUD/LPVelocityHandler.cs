/*
 * Drives a two-digit speed display. The velocity magnitude is formatted as "00", and its first two
 * characters each select one sprite, from NumbersTen and from NumbersUnit. The digits follow
 * velocity only while the key state is 0 or 1 and no lamp test is running. The lamp test lights
 * every digit sprite and the optional km/h indicator for 2 s, then draws the current velocity. An
 * engine-start value also redraws the current velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
	public class LPVelocityHandler : GenericPanelHandler
	{
        VehicleDynamics.IEngine engine;
        HDES_LP_Velocity _descVelocity;

        int _keyState = -1;
        bool _isEngineRunning, _isInitialAnimation;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
            _descVelocity = GetComponent<HDES_LP_Velocity>();
            base.InitializeComponent(screen, descriptor);
            
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, VelocityDisplayBehaviour);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, VelocityDisplayBehaviour);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            // Only an engine start triggers a redraw; an engine stop leaves the digits as they
            // are.
            if (_isEngineRunning)
            {
                VelocityDisplayBehaviour(new DataBusObject(DataBusKey.Velocity, GetValue<float>(DataBusKey.Velocity, 0f)));
            }
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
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
                    // Key back at -1 hides all digits and the km/h indicator.
                    EnableLed(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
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
            // Cleared before the redraw; otherwise VelocityDisplayBehaviour would skip the draw
            // because of its lamp-test guard.
            _isInitialAnimation = false;
            VelocityDisplayBehaviour(new DataBusObject(DataBusKey.Velocity, GetValue<float>(DataBusKey.Velocity, 0f)));
        }

        public void VelocityDisplayBehaviour(DataBusObject dataBusObject)
        {
            int auxInt;
            // Trace: -37.6 becomes 37.6, which formats as "38", giving units 8 and tens 3. A value
            // of 5.2 formats as "05". A value of 123 formats as "123", and only "1" and "2" are
            // used.
            float auxFloat = Mathf.Abs((float)dataBusObject.Value);
            string auxString = auxFloat.ToString("00");
            
            // Any other key state, including -1, leaves the digit sprites unchanged.
            if (_keyState == 0 || _keyState == 1)
            {
                if (!_isInitialAnimation)
                {
                    for (int i = 0; i < _descVelocity.Velocimeter.NumbersUnit.Length; i++)
                    {
                        // If parsing fails, auxInt becomes 0.
                        int.TryParse(auxString.Substring(1, 1), out auxInt);
                        SetActive(_descVelocity.Velocimeter.NumbersUnit[i], i == auxInt);
                    }
                    for (int i = 0; i < _descVelocity.Velocimeter.NumbersTen.Length; i++)
                    {
                        int.TryParse(auxString.Substring(0, 1), out auxInt);
                        SetActive(_descVelocity.Velocimeter.NumbersTen[i], i == auxInt);
                    }
                }
            }
        }

        void EnableLed(bool state)
        {
            for (int i = 0; i < _descVelocity.Velocimeter.NumbersUnit.Length; i++)
            {
                SetActive(_descVelocity.Velocimeter.NumbersUnit[i], state);
            }
            for (int i = 0; i < _descVelocity.Velocimeter.NumbersTen.Length; i++)
            {
                SetActive(_descVelocity.Velocimeter.NumbersTen[i], state);
            }
            // KmhIndicator is optional. VelocityDisplayBehaviour never touches it, so it stays lit
            // after the lamp test until the key returns to -1.
            if (_descVelocity.Velocimeter.KmhIndicator != null)
            {
                SetActive(_descVelocity.Velocimeter.KmhIndicator, state);
            }
        }
    }
}

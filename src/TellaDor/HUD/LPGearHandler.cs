/*
 * Shows gear state on the panel. A numbered gear sprite follows the Gear key, and Forward, Neutral
 * and Reverse sprites follow the AutomaticGear key as a VehiclePhysics Gearbox.AutomaticGear. Both
 * updates are ignored while the key is at -1 or while the 2-second lamp test runs, and
 * contra-rotation forces the neutral display. After the lamp test, DisplayIndicators picks the
 * automatic-mode sprite and replays the current bus values through SetGear and SetAutomaticGear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace TellaDor.HUD
{
	public class LPGearHandler : GenericPanelHandler
	{
		HDES_LP_Gear _descGear;

        int _keyState = -1;
        bool _isEngineRunning, _isInitialAnimation, _isContraRotating;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descGear = GetComponent<HDES_LP_Gear>();

            base.InitializeComponent(screen, descriptor);

			Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Gear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetAutomaticGear);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetAutomaticGear);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Same key transitions as the other LP handlers: leaving -1 starts the lamp test,
            // returning to -1 blanks the panel.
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
                    // A stopped coroutine never reaches its own reset of the flag, so it is
                    // cleared here; otherwise SetGear and SetAutomaticGear would stay blocked.
                    _isInitialAnimation = false;
                }
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        protected override void DisplayIndicators(bool state)
        {
            // Automatic and Manual are optional in the descriptor, so they are set only when
            // present.
            if (_descGear.Automatic != null)
            {
                SetActive(_descGear.Automatic, true);
            }
            if (_descGear.Manual != null)
            {
                SetActive(_descGear.Manual, false);
            }
            // The current bus values are replayed through the live handlers, with 0 and 3 as the
            // second GetValue argument.
            SetGear(new DataBusObject(DataBusKey.Gear, GetValue<int>(DataBusKey.Gear, 0)));
            SetAutomaticGear(new DataBusObject(DataBusKey.Gear, GetValue<int>(DataBusKey.AutomaticGear, 3)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // ForceDisplayIndicators(true) lights every sprite, including all numbered gears
            // through EnableGears, for the lamp test.
            if (_descGear.Automatic != null)
            {
                SetActive(_descGear.Automatic, state);
            }
            if (_descGear.Manual != null)
            {
                SetActive(_descGear.Manual, state);
            }       
            SetActive(_descGear.Reverse, state);
            SetActive(_descGear.Neutral, state);
            SetActive(_descGear.Forward, state);
            EnableGears(state);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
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

        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // Cleared before DisplayIndicators; otherwise the replayed SetGear and
            // SetAutomaticGear calls would be rejected by their guard.
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        //Behaviours

        void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        void SetGear(DataBusObject dataBusObject)
        {
            if (_keyState != -1
                && !_isInitialAnimation)
            {
                int gear = (int)dataBusObject.Value;
                // While contra-rotating, gear index 0 is lit whatever the bus value is.
                if (GetValue<bool>(DataBusKey.IsContraRotating, false))
                {
                    gear = 0;
                }

                // Negative gears map to the same index as positive ones, so -2 lights Gears[2]. A
                // value at or beyond Gears.Length lights no sprite.
                gear = Mathf.Abs(gear);

                for (int i = 0; i < _descGear.Gears.Length; i++)
                {
                    SetActive(_descGear.Gears[i], i == gear);
                }
            }
        }

        void SetAutomaticGear(DataBusObject dataBusObject)
        {
            if (_keyState != -1
                && !_isInitialAnimation)
            {
                bool isContraRotating = GetValue<bool>(DataBusKey.IsContraRotating, false);
                Gearbox.AutomaticGear automaticGear = (Gearbox.AutomaticGear)dataBusObject.Value;
                // While contra-rotating, only Neutral is lit, whatever the selector reads.
                SetActive(_descGear.Forward, automaticGear == Gearbox.AutomaticGear.D && !isContraRotating);
                SetActive(_descGear.Neutral, automaticGear == Gearbox.AutomaticGear.N || isContraRotating);
                SetActive(_descGear.Reverse, automaticGear == Gearbox.AutomaticGear.R && !isContraRotating);
            }
        }

        void EnableGears(bool state)
        {
            for(int i = 0; i < _descGear.Gears.Length; i++)
            {
                SetActive(_descGear.Gears[i], state);
            }
        }
    }
}

/*
 * Drives two dump body lamps. DumpUp is lit whenever the dump position is non-zero. A hoist
 * warning blinks while the truck moves in gear with the body down and floating mode off. Five bus
 * subscriptions each store one input. Unless the key is off (-1) or the two-second start-up lamp
 * test is running, each then calls CheckHoistCoroutine, which starts or stops one shared blinking
 * coroutine. The ignition key transitions and the lamp test work as in the other HUD handlers.
 */
using System.Collections;
using UnityEngine;

namespace TellaDor.HUD
{
    public class EH5000DumpHandler : GenericPanelHandler
    {
        protected HDES_EH5000_Dump _descDump;
        bool _isEngineRunning;
        int _keyState = -1;
        float dumpPosition;
        bool _isInitialAnimation;
        bool _isInFloatingMode;
        VehicleDynamics.GearboxAutomaticGear _gear;
        /// <summary>
        /// Created once at initialization and reused for every start and stop. Because the
        /// enumerator is reused, the blink loop's lastStatus carries over between runs instead of
        /// resetting.
        /// </summary>
        IEnumerator HoistCoroutine;
        /// <summary>
        /// Tracks whether HoistCoroutine was started, so CheckHoistCoroutine starts it at most once
        /// and stops it only after a start.
        /// </summary>
        bool hoistCoroutineRunning;
        bool _gearboxBlocked;
        bool _isMoving;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descDump = GetComponent<HDES_EH5000_Dump>();
            base.InitializeComponent(screen, descriptor);
            ForceDisplayIndicators(false);
            _isInFloatingMode = this.GetValue(DataBusKey.FloatingMode, false);
            HoistCoroutine = HoistWarningCoroutine();
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FloatingMode, UpdateModeInPanelByMode);
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, UpdateModeInPanelByGear);
            databus.SubscribeOnChangeValue(DataBusKey.DumpPosition, UpdateModeInPanelByDumpPosition);
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, UpdateModeInPanelBySpeed);
            databus.SubscribeOnChangeValue(DataBusKey.IsGearboxBlocked, UpdateModeInPanelByGearboxBlocked);
        }
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FloatingMode, UpdateModeInPanelByMode);
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, UpdateModeInPanelByGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.DumpPosition, UpdateModeInPanelByDumpPosition);
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, UpdateModeInPanelBySpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsGearboxBlocked, UpdateModeInPanelByGearboxBlocked);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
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

        /// <summary>
        /// Ignores state and draws a steady snapshot. The hoist lamp is lit, not blinking, when the
        /// warning condition holds, and DumpUp follows the dump position.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descDump.HoistLightDumpNotFloating, !_isInFloatingMode && _gear != VehicleDynamics.GearboxAutomaticGear.N && !_gearboxBlocked && _isMoving && dumpPosition == 0f);
            SetActive(_descDump.DumpUp, dumpPosition != 0f);
        }
        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descDump.HoistLightDumpNotFloating, state);
            SetActive(_descDump.DumpUp, state);
        }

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
            // The blink coroutine is not started here. It begins on the next input change that
            // reaches CheckHoistCoroutine.
            DisplayIndicators(false);
            _isInitialAnimation = false;
        }
        void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }
        void UpdateModeInPanelByMode(DataBusObject dataBusObject)
        {
            _isInFloatingMode = (bool) dataBusObject.Value;

            // The input is stored even when the key is off or the lamp test runs, so the next
            // refresh uses the latest value.
            if (_keyState == -1 || _isInitialAnimation)
                return;

            CheckHoistCoroutine();
        }
        void CheckHoistCoroutine()
        {
            // Warning condition: floating mode off, gear not N, gearbox not blocked, speed above 1
            // and dump position exactly 0.
            if (!_isInFloatingMode && _gear != VehicleDynamics.GearboxAutomaticGear.N && !_gearboxBlocked && _isMoving && dumpPosition == 0f)
            {
                if (!hoistCoroutineRunning)
                {
                    StartCoroutine(HoistCoroutine);
                    hoistCoroutineRunning = true;
                }
            }
            else
            {
                if (hoistCoroutineRunning)
                {
                    StopCoroutine(HoistCoroutine);
                    // Stopping the coroutine can leave the lamp lit mid-blink, so it is switched
                    // off here.
                    SetActive(_descDump.HoistLightDumpNotFloating, false);
                    hoistCoroutineRunning = false;
                }
            }
        }
        void UpdateModeInPanelByGear(DataBusObject dataBusObject)
        {
            _gear = (VehicleDynamics.GearboxAutomaticGear)dataBusObject.Value;
            
            if (_keyState == -1 || _isInitialAnimation)
                return;

            CheckHoistCoroutine();
        }
        void UpdateModeInPanelByDumpPosition(DataBusObject dataBusObject)
        {
            dumpPosition = (float)dataBusObject.Value;

            if (_keyState == -1 || _isInitialAnimation)
                return;


            CheckHoistCoroutine();
            // DumpUp is updated at once for any non-zero position, even 0.01.
            SetActive(_descDump.DumpUp, dumpPosition != 0f);
        }
        void UpdateModeInPanelBySpeed(DataBusObject dataBusObject)
        {
            float speed = (float)dataBusObject.Value;
            // Moving means strictly above 1, so a speed of 1.0 counts as stopped and 1.2 as
            // moving.
            _isMoving = speed > 1f;

            if (_keyState == -1 || _isInitialAnimation)
                return;

            CheckHoistCoroutine();
        }
        void UpdateModeInPanelByGearboxBlocked(DataBusObject dataBusObject)
        {
            _gearboxBlocked = (bool)dataBusObject.Value;

            if (_keyState == -1 || _isInitialAnimation)
                return;

            CheckHoistCoroutine();
        }

        IEnumerator HoistWarningCoroutine()
        {
            bool lastStatus = false;
            while (true)
            {
                // While the key is off or the lamp test runs, the loop keeps waking but leaves the
                // lamp alone.
                if (_keyState != -1 && !_isInitialAnimation)
                {
                    // The lamp is lit on every other tick and only while the condition still
                    // holds. It is therefore on for 0.3 s and off for 0.3 s, a 0.6 s cycle.
                    SetActive(_descDump.HoistLightDumpNotFloating, lastStatus && !_isInFloatingMode && _gear != VehicleDynamics.GearboxAutomaticGear.N && !_gearboxBlocked && _isMoving && dumpPosition == 0f);
                    lastStatus = !lastStatus;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}

/*
 * Runs the air-pressure gauge from the data bus. It builds an AirPressure and a NeedleHandler at
 * initialization and moves the needles whenever BrakePressure changes on the bus. Needles follow
 * pressure only while the engine runs and the key state is at least zero. A positive key state
 * also redraws the needles and forces the telltales on. The display paths toggle the two optional
 * telltale images and re-read the pressure, except when the initial animation is being hidden. A
 * key state of -1 with indicators forced off returns the needles to zero.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_AirPressure : GenericPanelHandler
    {
        HDES_TP_AirPressure _descriptor;
        AirPressure _airPressure;
        protected NeedleHandler _needleHandler;

        /// <summary>
        /// The helpers are built before the base call, and the needles are zeroed only after
        /// Initialized is set.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AirPressure)descriptor;

            _airPressure = new AirPressure(_descriptor, coroutineService);

            _needleHandler = new NeedleHandler(5f, databus, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;

            _airPressure.SetInitialValues(_needleHandler);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, OnBrakePressure);
        }
        void OnBrakePressure(DataBusObject obj)
        {
            if (IsEngineRunning)
            {
                if (KeyState >= 0)
                {
                    _airPressure.SetAirPressureNeedles(_needleHandler, _needleHandler.NeedleValueFor(DataBusKey.BrakePressure));
                }
            }
        }

        protected override void SetInitialValues()
        {
            _airPressure.SetInitialValues(_needleHandler);
            base.SetInitialValues();
        }
        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);
            if (IsEngineRunning)
            {
                // Replays the current ignition key state, defaulting to 0, so the needles and
                // telltales catch up once the engine starts.
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, this.GetValue<int>(DataBusKey.IgnitionKey, 0)));
            }

        }
        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);

            if (KeyState > 0)
            {
                _airPressure.SetAirPressureNeedles(_needleHandler, NeedleValueFor(DataBusKey.BrakePressure));
                ForceDisplayIndicators(true);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetTelltales(state);

            // During the initial animation, a hide request leaves the needles where they are.
            if (IsInitialAnimation && !state)
            {
                return;
            }

            _airPressure.SetAirPressureNeedles(_needleHandler, NeedleValueFor(DataBusKey.BrakePressure));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetTelltales(state);
            if (IsInitialAnimation)
            {
                // A show request during the initial animation redraws the needles and skips the
                // reset below.
                if (state)
                {
                    _airPressure.SetAirPressureNeedles(_needleHandler, NeedleValueFor(DataBusKey.BrakePressure));
                    return;
                }
            }
            // Only the -1 key state, with indicators off, sends the needles back to zero.
            if (KeyState == -1 && !state)
            {
                _airPressure.SetInitialValues(_needleHandler);
            }
        }

        /// <summary>
        /// Each telltale image is optional and is touched only when the descriptor holds it.
        /// </summary>
        void SetTelltales(bool state)
        {
            if (ObjectUtil.IsNotNull(_descriptor.MainPressureTelltale))
            {
                SetActive(_descriptor.MainPressureTelltale, state);
            }

            if (ObjectUtil.IsNotNull(_descriptor.SecondaryPressureTelltale))
            {
                SetActive(_descriptor.SecondaryPressureTelltale, state);
            }
        }
    }
}

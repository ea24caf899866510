using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base for the gauges of the machinery dashboards: segmented bars and needles for fuel and
    /// temperatures. The values the vehicle does not send (coolant, oil pressure and oil
    /// temperatures) are shown as plausible values on the gauges' 0 to 1 scale, which the
    /// subclasses move when a breakdown comes in.
    /// </summary>
    public abstract class MSPIndicatorsHandler : GenericPanelHandler
    {
        protected int _keyState = -1;
        protected bool _isEngineRunning;
        protected bool _isInitialAnimation;

        protected float _fakeCoolingLiquidTemperature;
        protected float _fakeOilPressure;
        protected float _fakeOilTempereature;
        protected float _fakeOilHydraPressure;

        protected override int KeyState
        {
            get { return _keyState; }
            set { _keyState = value; }
        }

        protected override bool IsEngineRunning
        {
            get { return _isEngineRunning; }
            set { _isEngineRunning = value; }
        }

        protected override bool IsInitialAnimation
        {
            get { return _isInitialAnimation; }
            set { _isInitialAnimation = value; }
        }

        /// <summary>
        /// Starts each unsent value at a normal reading between 0.5 and 0.6.
        /// </summary>
        public virtual void Awake()
        {
            _fakeCoolingLiquidTemperature = NormalFakeValue();
            _fakeOilPressure = NormalFakeValue();
            _fakeOilTempereature = NormalFakeValue();
            _fakeOilHydraPressure = NormalFakeValue();
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected static float NormalFakeValue()
        {
            return 0.5f + Random.Range(0f, 0.1f);
        }

        /// <summary>
        /// Draws the gauges with the current values.
        /// </summary>
        protected abstract void DisplayIndications(bool state);

        protected override void DisplayIndicators(bool state)
        {
            DisplayIndications(state);
        }

        /// <summary>
        /// Draws a bus value on a bar while the panel shows values (key on, no lamp test).
        /// </summary>
        protected void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
            DrawBarFakeValues(ConvertValue(dataBusObject.Value, 0f), bar);
        }

        /// <summary>
        /// Lights the bar segments up to the value: segment i lights once the value reaches
        /// MinValue plus i steps of (MaxValue - MinValue) / segments.
        /// </summary>
        protected void DrawBarFakeValues(float value, AbstractHComponentDescriptor.Bar bar)
        {
            if (_keyState == -1 || _isInitialAnimation || bar == null || bar.BarComponents == null)
                return;

            int count = bar.BarComponents.Length;

            for (int i = 0; i < count; i++)
            {
                float threshold = bar.MinValue + (bar.MaxValue - bar.MinValue) / count * i;
                SetActive(bar.BarComponents[i], value > bar.MinValue && value >= threshold);
            }
        }

        protected void EnableBar(Image[] barComponents, bool state)
        {
            SetImagesActive(barComponents, state);
        }
    }
}

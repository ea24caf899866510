using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base for the light lamps of the machinery dashboards (backhoe, dumper, loader, bulldozer,
    /// haul truck). It keeps the key, engine and lamp-test state in the fields the machinery
    /// panels read, and blinks the turn signals from the bus on every frame.
    /// </summary>
    public abstract class MSPLightsHandler : GenericPanelHandler
    {
        /// <summary>
        /// Seconds each blink stays on and then off.
        /// </summary>
        protected const float BlinkRate = 0.3f;

        protected int _keyState = -1;
        protected bool _isEngineRunning;
        protected bool _isInitialAnimation;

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

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Blinks each side while its signal or the hazard lights are on and the panel is lit;
        /// the lamp test is left alone.
        /// </summary>
        protected void CheckBlinkers(Image leftBlinker, Image rightBlinker)
        {
            if (IsInitialAnimation)
                return;

            bool warning = TryRead(DataBusKey.WarningLights);
            bool lit = IsPanelOn && Mathf.Repeat(Time.time, BlinkRate * 2f) < BlinkRate;

            SetActive(leftBlinker, lit && (TryRead(DataBusKey.LeftBlinkerLights) || warning));
            SetActive(rightBlinker, lit && (TryRead(DataBusKey.RightBlinkerLights) || warning));
        }
    }
}

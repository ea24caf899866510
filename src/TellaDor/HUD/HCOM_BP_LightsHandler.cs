/*
 * Drives beam and blinker indicators on a bus-driven panel. It forwards engine, key and
 * initial-animation state to a LightsHandler built from the descriptor and the coroutine service.
 * Beam values update the sprites through ApplyOnPanel, while blinker and warning changes all go to
 * the lights handler.
 */
namespace TellaDor.HUD
{
    public class HCOM_BP_LightsHandler : GenericPanelHandler
    {
        HDES_BP_Lights _descriptor;
        private LightsHandler _lightsHandler;
        protected override bool IsEngineRunning {
            set {
                base.IsEngineRunning = value;
                _lightsHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState {
            set {
                base.KeyState = value;
                _lightsHandler.KeyState = value;
            }
        }

        protected override bool IsInitialAnimation
        {
            set {
                base.IsInitialAnimation = value;
                _lightsHandler.IsInitialAnimation = value;
            }
        }

        /// <summary>
        /// The lights handler is created before base initialization so that the overridden state
        /// setters, which dereference it, work if they are reached from there.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BP_Lights) descriptor;
            _lightsHandler = new LightsHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            // The dipped and full beam keys share the FullBeamLights sprite. The blinker sprites
            // are registered only when assigned, but their bus keys are subscribed either way.
            AddSprite(DataBusKey.BeamLights, _descriptor.FullBeamLights);
            AddSprite(DataBusKey.FullBeamLights, _descriptor.FullBeamLights);
            if (_descriptor.LeftBlinker != null)
                AddSprite(DataBusKey.LeftBlinkerLights, _descriptor.LeftBlinker);
            if (_descriptor.RightBlinker != null)
                AddSprite(DataBusKey.RightBlinkerLights, _descriptor.RightBlinker);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);
            databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);
            databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // The shared beam sprite is lit when either beam key reads true; for example, dipped
            // on and full beam off still shows it.
            SetActive(_descriptor.FullBeamLights, TryRead(DataBusKey.BeamLights) || TryRead(DataBusKey.FullBeamLights) );
        }

        /// <summary>
        /// Whichever of the left, right or warning keys changed, all three are read again from the
        /// bus, so the lights handler always gets the full combination; OnWarningLights does the
        /// same.
        /// </summary>
        private void OnBlinkerLights(DataBusObject obj)
        {
            var leftBlinker = TryRead(DataBusKey.LeftBlinkerLights);
            var rightBlinker = TryRead(DataBusKey.RightBlinkerLights);
            var warningLights = TryRead(DataBusKey.WarningLights);

            _lightsHandler.CheckBlinkers(leftBlinker, rightBlinker, warningLights);
        }

        private void OnWarningLights(DataBusObject obj)
        {
            var leftBlinker = TryRead(DataBusKey.LeftBlinkerLights);
            var rightBlinker = TryRead(DataBusKey.RightBlinkerLights);
            var warningLights = TryRead(DataBusKey.WarningLights);

            _lightsHandler.CheckBlinkers(leftBlinker, rightBlinker, warningLights);
        }
    }
}

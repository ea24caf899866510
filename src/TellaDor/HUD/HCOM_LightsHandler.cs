/*
 * Shows the vehicle light indicators of a HUD panel from data bus values and hands the blinker and
 * hazard logic to a LightsHandler built from the same descriptor. Each light image the descriptor
 * sets is registered under its bus key in InitDict and subscribed in SubscribeToBus; a null image
 * gets neither. Most lights go straight to ApplyOnPanel. Left and right blinker changes go to
 * OnBlinkerLights and the hazard key goes to OnWarningLights, and both pass the combined blinker
 * state to the LightsHandler. Engine, key and initial-animation values set on this panel are
 * copied into the LightsHandler, so both hold the same values.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_LightsHandler : GenericPanelHandler
    {
        /// <summary>
        /// Every image null check below reads this, so it must be set before InitDict or the bus
        /// subscriptions run.
        /// </summary>
        private HDES_TP_Lights _descriptor;
        /// <summary>
        /// The overridden property setters and OnDestroy dereference this, so none of them may run
        /// before InitializeComponent creates it.
        /// </summary>
        private LightsHandler _lightsHandler;

        protected override bool IsEngineRunning
        {
            set
            {
                base.IsEngineRunning = value;
                _lightsHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState
        {
            set
            {
                base.KeyState = value;
                _lightsHandler.KeyState = value;
            }
        }

        protected override bool IsInitialAnimation
        {
            set
            {
                base.IsInitialAnimation = value;
                _lightsHandler.IsInitialAnimation = value;
            }
        }

        /// <summary>
        /// Both fields are assigned before the base call, so any overridden member that call
        /// reaches, such as InitDict, SubscribeToBus or the property setters, finds them set.
        /// Initialized is raised last.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Lights)descriptor;
            _lightsHandler = new LightsHandler(_descriptor, coroutineService);
            
            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        
        protected override void InitDict()
        {
            if(_descriptor.BeamLights != null)
                AddSprite(DataBusKey.BeamLights,_descriptor.BeamLights);
            
            if(_descriptor.FullBeamLights != null)
                AddSprite(DataBusKey.FullBeamLights,_descriptor.FullBeamLights);
            
            if(_descriptor.PositionLights != null)
                AddSprite(DataBusKey.PositionLights,_descriptor.PositionLights);
            
            if(_descriptor.LeftBlinker != null)
                AddSprite(DataBusKey.LeftBlinkerLights,_descriptor.LeftBlinker);
            
            if(_descriptor.RightBlinker != null)
                AddSprite(DataBusKey.RightBlinkerLights,_descriptor.RightBlinker);
            
            if(_descriptor.FrontFogLights != null)
                AddSprite(DataBusKey.FrontFogLights,_descriptor.FrontFogLights);
            
            if(_descriptor.RearFogLights != null)
                AddSprite(DataBusKey.RearFogLights,_descriptor.RearFogLights);
            
            if(_descriptor.Warning != null)
                AddSprite(DataBusKey.WarningLights,_descriptor.Warning);
            
            if(_descriptor.FrontWorkLights != null)
                AddSprite(DataBusKey.FrontWorkLights,_descriptor.FrontWorkLights);
            
            // RearWorkLights is registered under the BackWorkLights key, and the subscribe and
            // unsubscribe lists must use that same key.
            if(_descriptor.RearWorkLights != null)
                AddSprite(DataBusKey.BackWorkLights,_descriptor.RearWorkLights);
            
            if(_descriptor.RotaryLight != null)
                AddSprite(DataBusKey.RotaryLight,_descriptor.RotaryLight);
            
        }

        /// <summary>
        /// The null checks, keys and handlers here match UnsubscribeToBus, so removing handlers
        /// undoes what was added; a change to one list needs the same change in the other.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            if(_descriptor.BeamLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            
            if(_descriptor.FullBeamLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);

            if(_descriptor.PositionLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);

            // Blinker images are registered but not passed to ApplyOnPanel; the LightsHandler
            // receives their state through OnBlinkerLights.
            if(_descriptor.LeftBlinker != null)
                databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);

            if(_descriptor.RightBlinker != null)
                databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

            if(_descriptor.FrontFogLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);

            if(_descriptor.RearFogLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);

            if(_descriptor.Warning != null)
                databus.SubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);

            if(_descriptor.FrontWorkLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);

            if(_descriptor.RearWorkLights != null)
                databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
            
            if(_descriptor.RotaryLight != null)
                databus.SubscribeOnChangeValue(DataBusKey.RotaryLight, ApplyOnPanel);
            
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            if(_descriptor.BeamLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            
            if(_descriptor.FullBeamLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);

            if(_descriptor.PositionLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);

            if(_descriptor.LeftBlinker != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);

            if(_descriptor.RightBlinker != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

            if(_descriptor.FrontFogLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);

            if(_descriptor.RearFogLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);

            if(_descriptor.Warning != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);

            if(_descriptor.FrontWorkLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);

            if(_descriptor.RearWorkLights != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
            
            if(_descriptor.RotaryLight != null)
                databus.UnsubscribeOnChangeValue(DataBusKey.RotaryLight, ApplyOnPanel);

        }

        /// <summary>
        /// The event argument is ignored and all three keys are read fresh. Whichever key changed,
        /// CheckBlinkers sees the full state, for example left on, right off and hazard on. This is
        /// also why DisplayIndicators can pass null.
        /// </summary>
        void OnBlinkerLights(DataBusObject obj)
        {
            bool left = TryRead(DataBusKey.LeftBlinkerLights);
            bool right = TryRead(DataBusKey.RightBlinkerLights);
            bool warning = TryRead(DataBusKey.WarningLights);
            
            _lightsHandler.CheckBlinkers(left,right, warning);
        }
        
        void OnWarningLights(DataBusObject obj)
        {
            bool left = TryRead(DataBusKey.LeftBlinkerLights);
            bool right = TryRead(DataBusKey.RightBlinkerLights);
            bool warning = TryRead(DataBusKey.WarningLights);

            _lightsHandler.CheckBlinkers(left,right, warning);
            // After the blinker state is handed over, the hazard image itself is updated from the
            // same event.
            ApplyOnPanel(obj);
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // Pushes the current blinker state to the LightsHandler each time the indicators are
            // shown or hidden.
            OnBlinkerLights(null);
        }

        /// <summary>
        /// Unity calls this when the object is destroyed; it forwards to the LightsHandler created
        /// in InitializeComponent.
        /// </summary>
        void OnDestroy()
        {
            _lightsHandler.OnDestroy();
        }

    }
}

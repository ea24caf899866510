/*
 * Drives the light indicator images of a HUD panel: full beam, low beam, blinkers and the optional
 * rear work and hazard images. InitDict maps each bus key to its image, SubscribeToBus routes
 * changes of those keys to ApplyOnPanel, and ApplyOnPanel sets the images to the bus value.
 * Updates are ignored while the key is off or during the lamp test. The blinkers are not in that
 * map; Update passes them to the base CheckBlinkers every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;

namespace TellaDor.HUD
{
    public class EH5000LightsHandler : MSPLightsHandler
    {
        private HDES_EH5000_Lights _descLights;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_EH5000_Lights>();
            
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// The optional RearLights and Warning images are registered only when assigned. The same
        /// null checks guard their subscriptions below, so ApplyOnPanel never receives a key that
        /// has no sprite entry.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            
            // FullBeamLights drives the BeamLights image, and BeamLights drives the FrontLights
            // image.
            AddSprite(DataBusKey.FullBeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.BeamLights, _descLights.FrontLights);
            if (_descLights.RearLights != null) AddSprite(DataBusKey.BackWorkLights, _descLights.RearLights);
            if (_descLights.Warning != null) AddSprite(DataBusKey.WarningLights, _descLights.Warning);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            if (_descLights.RearLights != null) databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
            if (_descLights.Warning != null) databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }
        
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            if (_descLights.RearLights != null) databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
            if (_descLights.Warning != null) databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }
        
        protected override void DisplayIndicators(bool state)
        {
            // GetValue uses state as its default, so a light with no bus value yet follows state,
            // and a light with a stored value shows that value. For example,
            // DisplayIndicators(false) with FullBeamLights stored as true still shows the beam
            // image.
            SetActive(_descLights.BeamLights, GetValue(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.FrontLights, GetValue(DataBusKey.BeamLights, state));
            SetActive(_descLights.LeftBlinker, GetValue(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, GetValue(DataBusKey.RightBlinkerLights, state));
            if (_descLights.Warning != null) {
                bool hazardsActive = GetValue(DataBusKey.WarningLights, state);
                SetActive(_descLights.Warning, hazardsActive);
            }
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // Lamp test: every light image is set to state no matter what the bus holds.
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.FrontLights, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            if (_descLights.Warning != null) SetActive(_descLights.Warning, state);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Changes are not drawn while the key is -1 or during the lamp test. DisplayIndicators
            // can redraw them from the stored bus values afterwards.
            if (_keyState != -1 && !_isInitialAnimation)
            {
                foreach (var variable in sprites[dataBusObject.Id])
                {
                    SetActive(variable, (bool) dataBusObject.Value);
                }
            }
        }

        private void Update()
        {
            // Runs every frame because the blinker images are not in the sprite map and get no
            // change subscription here.
            CheckBlinkers(_descLights.LeftBlinker,_descLights.RightBlinker);
        }
    }
}

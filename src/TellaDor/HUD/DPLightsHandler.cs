/*
 * Maps dumper light bus keys to their lamp images so the inherited ApplyOnPanel can switch them on
 * change, and drives the two blinkers every frame through CheckBlinkers. DisplayIndicators shows
 * the current bus state of all seven lamps, while ForceDisplayIndicators sets them all to one
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class DPLightsHandler : MSPLightsHandler
    {
        private HDES_DP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_DP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();

            // The FullBeamLights key drives the BeamLights image and the BeamLights key drives the
            // CrossLights image; changing either side of this map changes which lamp reacts.
            AddSprite(DataBusKey.FullBeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.BeamLights, _descLights.CrossLights);
            AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            // Blinkers have no entry here and no subscription; Update handles them.
            AddSprite(DataBusKey.WarningLights, _descLights.Warning);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Each key subscribed here needs a matching entry in InitDict so ApplyOnPanel finds
            // its images, and a matching unsubscribe below.
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }        

        protected override void DisplayIndicators(bool state)
        {
            // state is passed as the second argument of each bus read; the blinkers are included
            // here, although otherwise only Update drives them.
            SetActive(_descLights.BeamLights, GetValue<bool>(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.CrossLights, GetValue<bool>(DataBusKey.BeamLights, state));
            SetActive(_descLights.FrontFogLights, GetValue<bool>(DataBusKey.FrontFogLights, state));
            SetActive(_descLights.RearFogLights, GetValue<bool>(DataBusKey.RearFogLights, state));
            SetActive(_descLights.LeftBlinker, GetValue<bool>(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, GetValue<bool>(DataBusKey.RightBlinkerLights, state));
            SetActive(_descLights.Warning, GetValue<bool>(DataBusKey.WarningLights, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.CrossLights, state);
            SetActive(_descLights.FrontFogLights, state);
            SetActive(_descLights.RearFogLights, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            SetActive(_descLights.Warning, state);
        }

        void Update()
        {
            // Called every frame rather than on bus change events.
            CheckBlinkers(_descLights.LeftBlinker, _descLights.RightBlinker);
        }
    }
}

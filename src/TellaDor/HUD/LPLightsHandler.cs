/*
 * Maps light-state bus keys to lamp sprites. Beam and front work lights are always handled; rear
 * work and warning lights are handled only when the descriptor has those sprites. Each method
 * repeats the same null tests, so a descriptor without those sprites never registers, subscribes
 * or touches them. Blinkers are not subscribed here: DisplayIndicators sets them once, and Update
 * passes them to CheckBlinkers every frame.
 */
namespace TellaDor.HUD
{
	public class LPLightsHandler : MSPLightsHandler
	{
		HDES_LP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descLights = GetComponent<HDES_LP_Lights>();

            base.InitializeComponent(screen, descriptor);

			Initialized = true;
        }

        protected override void InitDict()
        {
            //Lights
            base.InitDict();
            AddSprite(DataBusKey.FullBeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.FrontWorkLights, _descLights.FrontLights);
            // This null test must match the one in SubscribeToBus and UnsubscribeToBus so that the
            // registered keys and the subscribed keys stay the same set.
            if (_descLights.RearLights != null)
            {
                AddSprite(DataBusKey.BackWorkLights, _descLights.RearLights);
            }

            if (_descLights.Warning != null)
            {
                AddSprite(DataBusKey.WarningLights, _descLights.Warning);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            //Lights
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            // Subscribed only when the matching sprite was registered in InitDict.
            if (_descLights.RearLights != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
            }           
            if (_descLights.Warning != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            //Lights
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            if (_descLights.RearLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
            }
            if (_descLights.Warning != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            }          
        }

        protected override void DisplayIndicators(bool state)
        {    
            //Lights
            SetActive(_descLights.BeamLights, GetValue<bool>(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.FrontLights, GetValue<bool>(DataBusKey.FrontWorkLights, state));
            if (_descLights.RearLights != null)
            {
                SetActive(_descLights.RearLights, GetValue<bool>(DataBusKey.BackWorkLights, state));
            }
            // Blinker sprites are read from the bus here, with state as the second GetValue
            // argument.
            SetActive(_descLights.LeftBlinker, GetValue<bool>(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, GetValue<bool>(DataBusKey.RightBlinkerLights, state));
            if (_descLights.Warning != null)
            {
                SetActive(_descLights.Warning, GetValue<bool>(DataBusKey.WarningLights, state));
            }          
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            //Lights
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.FrontLights, state);
            if (_descLights.RearLights != null)
            {
                SetActive(_descLights.RearLights, state);
            }
            // The lamp test lights both blinkers together with the other lamps.
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            if (_descLights.Warning != null)
            {
                SetActive(_descLights.Warning, state);
            }
        }

		void Update()
		{
			// Unity's per-frame Update passes both blinker sprites to the base CheckBlinkers.
			CheckBlinkers(_descLights.LeftBlinker, _descLights.RightBlinker);
        }
    }
}

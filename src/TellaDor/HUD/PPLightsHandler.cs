/*
 * Adds six light indicators on top of MSPLightsHandler. Beam, front and rear fog, warning, full
 * beam and position images are registered and subscribed to their bus keys, and every change goes
 * to the shared ApplyOnPanel handler. DisplayIndicators sets each image from its stored bus value,
 * including the left and right blinkers that are not subscribed here. ForceDisplayIndicators sets
 * all eight images to one state, and Update hands the blinker images to CheckBlinkers every frame.
 */
namespace TellaDor.HUD
{
	public class PPLightsHandler : MSPLightsHandler
	{
		HDES_PP_Lights _descLights;
		/// <summary>
		/// The light descriptor is fetched from the same object before the base call, so
		/// _descLights is already set for the overrides below.
		/// </summary>
		public override void InitializeComponent( IHScreen screen, IHComponentDescriptor descriptor )
		{
			_descLights = base.GetComponent<HDES_PP_Lights>();

			base.InitializeComponent( screen, descriptor );
		}
		protected override void InitDict()
		{
			// The base registrations come first, then the six light images.
			base.InitDict();

			AddSprite( DataBusKey.BeamLights, _descLights.BeamLights );
			AddSprite( DataBusKey.FrontFogLights, _descLights.FrontFogLights );
			AddSprite( DataBusKey.RearFogLights, _descLights.RearFogLights );
			AddSprite( DataBusKey.WarningLights, _descLights.Warning );
			AddSprite( DataBusKey.FullBeamLights, _descLights.FullBeamLights );
			AddSprite( DataBusKey.PositionLights, _descLights.PositionLights );

		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();

			// Every key routes to the same ApplyOnPanel handler, and UnsubscribeToBus removes the
			// same six pairs.
			databus.SubscribeOnChangeValue( DataBusKey.BeamLights, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.FrontFogLights, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.RearFogLights, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.WarningLights, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.FullBeamLights, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.PositionLights, ApplyOnPanel );
 		}
		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();

			databus.UnsubscribeOnChangeValue( DataBusKey.BeamLights, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.FrontFogLights, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.RearFogLights, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.WarningLights, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.FullBeamLights, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.PositionLights, ApplyOnPanel );
		}

		protected override void DisplayIndicators( bool state )
        {
			SetActive(_descLights.BeamLights,GetValue<bool>(DataBusKey.BeamLights,state));
			SetActive(_descLights.FrontFogLights,GetValue<bool>(DataBusKey.FrontFogLights,state));
			SetActive(_descLights.RearFogLights,GetValue<bool>(DataBusKey.RearFogLights,state));
			SetActive(_descLights.FullBeamLights,GetValue<bool>(DataBusKey.FullBeamLights,state));
			SetActive(_descLights.PositionLights,GetValue<bool>(DataBusKey.PositionLights,state));
			
			// The blinkers are shown from their bus values here, though this class does not
			// subscribe to their keys.
			SetActive(_descLights.LeftBlinker,GetValue<bool>(DataBusKey.LeftBlinkerLights,state));
			SetActive(_descLights.RightBlinker,GetValue<bool>(DataBusKey.RightBlinkerLights,state));
			SetActive(_descLights.Warning,GetValue<bool>(DataBusKey.WarningLights,state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
			SetActive(_descLights.BeamLights,state);
			SetActive(_descLights.FrontFogLights,state);
			SetActive(_descLights.RearFogLights,state);
			SetActive(_descLights.FullBeamLights,state);
			SetActive(_descLights.PositionLights,state);

			// Both blinkers and the warning image are forced together with the steady lights.
			SetActive(_descLights.LeftBlinker,state);
			SetActive(_descLights.RightBlinker,state);
			SetActive(_descLights.Warning,state);
        }

		/// <summary>
		/// Runs every frame with no Initialized check, so _descLights must be set before the first
		/// Update.
		/// </summary>
		private void Update()
		{
			CheckBlinkers(_descLights.LeftBlinker,_descLights.RightBlinker);
		}
	}
}

/*
 * Shows the EX5500 over-run, heavy-load and prelubrication icons from bus flags. IdleMode drives
 * the over-run icon and HeavyLoadMode the heavy-load icon, and both updates are ignored while the
 * key state is -1. HydraulicsPrelubrication drives the prelub icon whatever the key state. The
 * heavy-load and prelub icons may be absent and are null-checked before use.
 */
namespace TellaDor.HUD
{
	public class EX5500PrelubHeavyLoadAndOverRunHandler : MSPIndicatorsHandler
	{
		private HDES_EX5500_PrelubHeavyLoadAndOverRun _descIndicators;
		private bool _isIdleMode;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descIndicators = GetComponent<HDES_EX5500_PrelubHeavyLoadAndOverRun>();
			base.InitializeComponent(screen, descriptor);
			ForceDisplayIndicators(false);
			Initialized = true;
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			databus.SubscribeOnChangeValue(DataBusKey.IdleMode, UpdateIdleMode);
			databus.SubscribeOnChangeValue(DataBusKey.HeavyLoadMode, UpdateHeavyLoadMode);
			databus.SubscribeOnChangeValue(DataBusKey.HydraulicsPrelubrication, UpdatePrelubrication);
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue(DataBusKey.IdleMode, UpdateIdleMode);
			databus.UnsubscribeOnChangeValue(DataBusKey.HeavyLoadMode, UpdateHeavyLoadMode);
			databus.UnsubscribeOnChangeValue(DataBusKey.HydraulicsPrelubrication, UpdatePrelubrication);
		}

		protected override void DisplayIndications(bool state)
		{
			// The state argument is not used. The icons mirror the current bus values and stay
			// hidden when a key has no value.
			SetActive(_descIndicators.overRun, GetValue(DataBusKey.IdleMode, false));
			if (_descIndicators.heavyLoad != null)
			{
				SetActive(_descIndicators.heavyLoad, GetValue(DataBusKey.HeavyLoadMode, false));
			}
		}

		protected override void ForceDisplayIndicators(bool state)
		{
			// Forcing sets over-run and heavy-load to the given state and leaves the prelub icon
			// as it is.
			SetActive(_descIndicators.overRun, state);
			if (_descIndicators.heavyLoad != null)
			{
				SetActive(_descIndicators.heavyLoad, state);
			}
		}

		private void UpdateIdleMode(DataBusObject dataBusObject)
		{
			if (_keyState != -1)
			{
				// The cast requires the IdleMode bus value to be a bool, and any other type
				// throws.
				SetActive(_descIndicators.overRun, (bool)dataBusObject.Value);
			}
		}

		private void UpdateHeavyLoadMode(DataBusObject dataBusObject)
		{
			if (_keyState != -1 && _descIndicators.heavyLoad != null)
			{
				SetActive(_descIndicators.heavyLoad, (bool)dataBusObject.Value);
			}
		}

		private void UpdatePrelubrication(DataBusObject dataBusObject)
		{
			if (_descIndicators.prelub != null)
			{
				SetActive(_descIndicators.prelub, (bool)dataBusObject.Value);
			}
		}
	}
}

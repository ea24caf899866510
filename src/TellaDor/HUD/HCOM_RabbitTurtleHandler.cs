/*
 * Shows the rabbit and turtle mode icons. InitDict registers whichever sprites exist under the
 * RabbitMode and TurtleMode bus keys, and the base ApplyOnPanel handler updates them when either
 * key changes. The initial values hide both icons.
 */
namespace TellaDor.HUD
{
	public class HCOM_RabbitTurtleHandler : GenericPanelHandler
	{
		private HDES_RabbitTurtle _descriptor;
		private int _keyState = -1;
		private bool _isEngineRunning;
		private bool _isInitialAnimation;
		private bool _isTurtleMode;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = GetComponent<HDES_RabbitTurtle>();
			base.InitializeComponent(screen, descriptor);
			Initialized = true;
		}

		protected override void InitDict()
		{
			if (_descriptor.rabbit != null)
				AddSprite(DataBusKey.RabbitMode, _descriptor.rabbit);
			if (_descriptor.turtle != null)
				AddSprite(DataBusKey.TurtleMode, _descriptor.turtle);
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			databus.SubscribeOnChangeValue(DataBusKey.RabbitMode, ApplyOnPanel);
			databus.SubscribeOnChangeValue(DataBusKey.TurtleMode, ApplyOnPanel);

		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue(DataBusKey.RabbitMode, ApplyOnPanel);
			databus.UnsubscribeOnChangeValue(DataBusKey.TurtleMode, ApplyOnPanel);
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			ForceDisplayIndicators(false);
		}

		/// <summary>
		/// The state argument is ignored, and each icon mirrors what TryRead returns for its own
		/// key.
		/// </summary>
		protected override void DisplayIndicators(bool state)
		{
			SetActive(_descriptor.rabbit, TryRead(DataBusKey.RabbitMode));
			SetActive(_descriptor.turtle, TryRead(DataBusKey.TurtleMode));
		}

		protected override void ForceDisplayIndicators(bool state)
		{
			// Forcing applies the same state to both icons.
			SetActive(_descriptor.rabbit, state);
			SetActive(_descriptor.turtle, state);
		}
	}
}

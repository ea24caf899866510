/*
 * Selects the rabbit or turtle speed mode each frame: Turtle while its button is held, Rabbit
 * otherwise. Init checks whether the component also implements IRabbitTurtleControlPrioritized,
 * and if so the mode goes through that interface's two-argument SetMode with false instead of the
 * plain SetMode.
 */
using Rewired;
using TellaDor.Services;
using VehicleDynamics;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class RabbitTurtleInput : VehicleComponentInput<IRabbitTurtleControl>
	{
		private RabbitTurtleControl rabbitTurtleControl;
		private RabbitTurtleControl.Mode prevMode;
		private bool prevValue;

	
		[ActionIdProperty(typeof(RewiredActions))]
		public int RabbitModeInput = 301;

		[ActionIdProperty(typeof(RewiredActions))]
		public int TurtleModeInput = 302;
		
		private bool _isPrioritized;
		private IRabbitTurtleControlPrioritized _prioritizedComponent;
		
		public override void Update()
		{
			var changePosition = ChangePosition();
			if (_isPrioritized)
			{
				_prioritizedComponent.SetMode(changePosition, false);
				return;
			}
			component.SetMode(changePosition);
			
		}

		RabbitTurtleControl.Mode ChangePosition()
		{
			if (inputService.GetButton(TurtleModeInput))
			{
				return RabbitTurtleControl.Mode.Turtle;
			}
			else
			{
				return RabbitTurtleControl.Mode.Rabbit;
			}
		}

		public override void Init(IVehicle v, IInputService inputService)
		{
			base.Init(v, inputService);

			// The cast yields null for a component without the prioritized interface, which
			// selects the plain path in Update.
			_prioritizedComponent = component as IRabbitTurtleControlPrioritized;
			_isPrioritized = _prioritizedComponent != null;
		}
	}
}

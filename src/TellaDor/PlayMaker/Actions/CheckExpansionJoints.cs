/*
 * Sends an infraction event when the snowplow blade is lowered while vehicle perception reports
 * expansion joint entities, unless the plow is in floating mode. The perception controller and the
 * plow both come from the main vehicle once the vehicle service reports it ready. OnUpdate returns
 * early until the plow is set. Floating mode, a raised blade, or a lowered blade with no joint
 * detected each re-arm reporting, so each continuous contact with joints yields one event.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using UnityEngine;
using TellaDor.Services.EnvironmentService;
using Perception;
using VehicleDynamics;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
	[Tooltip("Gets feedback when hitting the expansion joints ")]
	public class CheckExpansionJoints: FsmStateAction
	{		
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;
		
		/// <summary>
		/// The event to send when there is a infraction.
		/// </summary>
		[RequiredField]
		[Tooltip("The event to send when there is a infraction.")]
		public FsmEvent sendInfractionEvent;

		[Tooltip("Negligible shovel height")]
		public float negligibleShovelHeight;


		private IVehicleService _vehicleService;
		private IVehiclePerceptionController _vehiclePerception;
		private IEnvironmentComponents _environmentComponents;
		private VehicleDynamics.ISnowPlow _snowPlow;
		/// <summary>
		/// True when the next joint contact may be reported; cleared when the event is sent.
		/// </summary>
		private bool _reportedAvailable;


		[Inject]
		public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
		{
			_vehicleService = vehicleService;
			_environmentComponents = environmentComponents;
			_vehicleService.SubscribeVehicleReady(onServiceReady);

			_reportedAvailable = true;
		}


		private void onServiceReady()
		{
			_vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
			_snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.ISnowPlow>() ;
		}
		
		public override void OnEnter()
		{
			base.OnEnter();
		}

		public override void OnUpdate()
		{
			if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
			{
				return;
			}

			// Not detect infraction while having entered Floating Mode
			if (HasFloatingMode())
			{
				_reportedAvailable = true;
				return;
			}

			if (!IsShovelDown())
			{
				_reportedAvailable = true;
				return;
			}

			CheckInfraction();
		}

		private bool HasFloatingMode()
		{
			return _snowPlow.IsInFloatingMode;
		}

		private bool IsShovelDown()
		{
			// Lift below negligibleShovelHeight counts as down. With a threshold of 0.1, a Lift of
			// 0.05 is down and a Lift of 0.1 is not.
			return _snowPlow.Lift < negligibleShovelHeight;
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		private void CheckInfraction()
		{
			// Reached only with the blade down and outside floating mode; a frame with no joint
			// re-arms reporting for the next contact.
			if (_vehiclePerception.HasExpansionJointEntities)
			{
				if (_reportedAvailable)
				{
					Fsm.Event(eventTarget, sendInfractionEvent);
					_reportedAvailable = false;
				}
			}
			else
			{
				//Notificamos que ya tenemos disponible la notificacion de infraccion
				_reportedAvailable = true;
			}
		}
		
	}
}

/*
 * Three PlayMaker actions read the passengers service's selected bus stop. Two copy into FSM
 * booleans whether the stop needs a ramp or whether any stop is selected, either once on entry or
 * on every update when everyFrame is set. The third casts a ray across the stop toward the user
 * vehicle and picks an event from how far past the stop it is. All three do nothing when the
 * optional service is not bound.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("Passengers")]
	public class BusStopRequieresRamp : FsmStateAction
	{
		[InjectOptional]
		private IPassengersService passengersService;

		[UIHint(UIHint.FsmBool)]
		public FsmBool requieresRamp;
		
        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
		{
            requieresRamp = null;
            everyFrame = false;
		}

        public override void OnEnter()
        {
            base.OnEnter();

            DoNeedsRamp();

            // Without everyFrame the value is read once and the action finishes; otherwise
            // OnUpdate keeps refreshing it.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoNeedsRamp();
        }

        /// <summary>
        /// With no passengers service or no selected bus stop the output keeps its previous value.
        /// </summary>
        void DoNeedsRamp()
		{
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            var selectedBusStop = passengersService.GetSelectedBusStop();
            if (ObjectUtil.IsNull(selectedBusStop))
            {
                return;
            }

            requieresRamp.Value = selectedBusStop.RampRequired;
		}
	}

	[ActionCategory("Passengers")]
	public class BusStopSelected : FsmStateAction
	{
		[InjectOptional]
		private IPassengersService passengersService;

		[UIHint(UIHint.FsmBool)]
		public FsmBool isBusStopSelected;
		
        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
		{
			isBusStopSelected = null;
            
            everyFrame = false;
		}

        public override void OnEnter()
        {
            base.OnEnter();

            DoBusStopSelected();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoBusStopSelected();
        }

        void DoBusStopSelected()
		{
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            // Unlike the ramp check, a missing stop is written as false here rather than left
            // unchanged.
            isBusStopSelected.Value = passengersService.GetSelectedBusStop() != null;
		}
	}
	
	[ActionCategory("Passengers")]
	[HutongGames.PlayMaker.Tooltip("Checks distance between user vehicle and busstop")]
	public class CheckDistanceToBusStop : FsmStateAction
	{
		/// <summary>
		/// MarginRayCast lengthens the ray beyond the stop's half-width. MaxDistanceToBusStop is
		/// the largest accepted overshoot of the hit beyond that half-width.
		/// </summary>
		public FsmFloat MarginRayCast = 2;
		public FsmFloat MaxDistanceToBusStop = 0.5f; 
		public FsmEvent IncorrectEvent;
		public FsmEvent ContinueEvent;
		
		private IPassengersService passengersService;

		private Bounds busStopBounds;
		private Transform busStopTransform;
		private LayerMask layerMask;
		private RaycastHit hit;
		
		public override void Awake()
		{
			// Only colliders on the P_UserVehicle layer can be hit by the ray.
			layerMask = 1 << LayerMask.NameToLayer("P_UserVehicle");
			hit = new RaycastHit();
		}

		/// <summary>
		/// This is method injection with an optional parameter, so the field stays null when no
		/// service is bound.
		/// </summary>
		[Inject]
		public void Construct([InjectOptional] IPassengersService pService) 
		{
			passengersService = pService;
		}
		
		/// <summary>
		/// With no passengers service or no selected bus stop no event is sent.
		/// </summary>
		public override void OnEnter()
		{
			if (ObjectUtil.IsNull(passengersService) || ObjectUtil.IsNull(passengersService.GetSelectedBusStop()))
			{
				return;
			}

			busStopBounds = passengersService.GetSelectedBusStop().busStopBounds;
			busStopTransform = passengersService.GetSelectedBusStop().busStopCollider;

			CheckDistanceToCurb();
		}
		
		void CheckDistanceToCurb()
		{
			// The origin lies at the stop's +x edge in its local space, raised one unit and moved
			// two units back. The local +x direction is reversed on the next line, so the ray
			// points across the stop toward -x.
			Ray r = new Ray(busStopTransform.TransformPoint(Vector3.right * (busStopBounds.extents.x) + Vector3.up + Vector3.back * 2), busStopTransform.TransformDirection(Vector3.right));
			r.direction = -r.direction;

			// The ray length is half-width plus margin. Example: extents.x 3, margin 2 and max 0.5
			// give a 5-unit ray. A hit at 3.3 leaves 0.3 and sends ContinueEvent, and a hit at 4
			// leaves 1 and sends IncorrectEvent. No hit also sends ContinueEvent.
			if (Physics.Raycast(r, out hit, busStopBounds.extents.x + MarginRayCast.Value, layerMask))
			{
				if (hit.distance - busStopBounds.extents.x <= MaxDistanceToBusStop.Value)
				{
					if (ContinueEvent != null)
					{
						Fsm.Event(ContinueEvent);
					}
				}
				else
				{
					if (IncorrectEvent != null)
					{
						Fsm.Event(IncorrectEvent);
					}
				}
			}
			else if (ContinueEvent != null)
			{
				Fsm.Event(ContinueEvent);
			}
		}
	}
}

/*
 * Watches, on every state update, whether the main vehicle's plow passes the blade-height test
 * while a stopped or parked vehicle lies within reach of the snow it throws, and fires
 * sendInfractionEvent once per such episode. PostInject stores the services and subscribes to
 * vehicle readiness. onServiceReady then fetches the perception controller and the snowplow, and
 * OnUpdate returns early until the plow and the deformable surface exist. Each update first
 * applies a time-filtered blade-height test, then refreshes both blades' throwing distances and
 * asks perception for nearby vehicles using those distances.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using ISnowPlow = VehicleDynamics.ISnowPlow;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Gets feedback when snow is poured on vehicles.
    /// <summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is poured on vehicles")]
    public class CheckPourSnowOnVehicles : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        /// <summary>
        /// Passed as the angle argument of the perception query, read through .Value on each check.
        /// </summary>
        [Tooltip("Snow displacement angle.")]
        public FsmVector2 SnowDisplacementAngle;
        /// <summary>
        /// Threshold in the same units as blade AffectedHeight; the taller blade's height must
        /// exceed it, once the confirmation window has passed, for the test to pass.
        /// </summary>
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        [Tooltip("Distance from center of blade to end")]
        public float bladeOffset;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;
        /// <summary>
        /// Seconds after the blades last dropped to zero height during which
        /// IsShovelLowerThanTheSnow returns false, even if they touch again.
        /// </summary>
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// Written by GetSnowBow and read by CheckTypeOfPerceivedEntityAndDistance straight after,
        /// so these values are only current within one OnUpdate.
        /// </summary>
        private float _LeftSnowDisplacement;
        private float _RightSnowDisplacement;
        /// <summary>
        /// One-shot latch: true means the next detected infraction may be sent. Sending clears it,
        /// and any failed check in the chain re-arms it.
        /// </summary>
        private bool _reportedAvailable;
        /// <summary>
        /// Set while a blade has positive affected height, so the first frame it drops to zero or
        /// below can be recognised and time-stamped once.
        /// </summary>
        private bool _saveAffectedHeight;
        /// <summary>
        /// Time.time of the last drop of blade height to zero or below. It starts at 0, so the
        /// window also applies during the first confirmationTime seconds of play.
        /// </summary>
        private float _possibleFalsePositiveTime;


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
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            // Returns without touching the latch until the plow has been fetched and a deformable
            // snow surface exists.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }
            //Don't report infraction if there is no snow removal
            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return ;
            }

            GetSnowBow();
            CheckTypeOfPerceivedEntityAndDistance();
        }

        private void GetSnowBow()
        {
            _LeftSnowDisplacement = _snowPlow.LeftBlade.ThrowingDistance;
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
        }

        /// <summary>
        /// Takes the larger of the two blades' AffectedHeight, then treats it as 0 while inside the
        /// confirmation window. Example with confirmationTime 2: heights drop to 0 at time 10. At
        /// time 11 a height of 0.1 still yields 0 and false; at 12.5, 2.5 &gt; 2, so 0.1 is
        /// compared with negligibleHDif.
        /// </summary>
        private bool IsShovelLowerThanTheSnow()
        {
            float pavementAffWidth = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > pavementAffWidth)
            {
                pavementAffWidth = _snowPlow.RightBlade.AffectedHeight;
            }

            float result = 0;
            if (pavementAffWidth > 0)
            {
                _saveAffectedHeight = true;
            }

            if (_saveAffectedHeight && pavementAffWidth <= 0)
            {
                _possibleFalsePositiveTime = Time.time;
                _saveAffectedHeight = false;
            }

            if (Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                result = pavementAffWidth;
            }

            return result > negligibleHDif;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        private void CheckTypeOfPerceivedEntityAndDistance()
        {
            // The right distance is passed before the left. A hit sends the event only if the
            // latch is armed, and a miss re-arms it so the next vehicle found is reported again.
            if (_vehiclePerception.HasEntitiesOfTypesAround(new List<Tags>()
                    {Tags.VehicleStoppedOnRoad,Tags.ParkedVehicle}, SnowDisplacementAngle.Value, _RightSnowDisplacement, _LeftSnowDisplacement,bladeOffset))
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                _reportedAvailable = true;
            }
        }
    }
}

/*
 * Fires sendInfractionEvent once per episode when the plow passes the blade-height test and the
 * vehicle exceeds a speed limit that depends on the plow type. PostInject stores the services and
 * also starts the blade-height window at that moment. The snowplow and perception are fetched on
 * vehicle readiness, and OnUpdate skips until both the plow and the deformable surface exist. Once
 * the blade-height test passes, CheckSpeed compares the current speed with the limit for Plow or
 * Wedge types.
 */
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
    /// Gets feedback when snow is removed at high speed.
    /// <summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is removed at high speed")]
    public class CheckSpeedRemovingSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        [Tooltip("Maximum road speed.")]
        public FsmFloat maxRoadSpeed;
        /// <summary>
        /// Multiplied directly with maxRoadSpeed, so 0.5 means half the road speed.
        /// </summary>
        [Tooltip("Maximum permissible speed percentage with respect to road speed")]
        public float roadSpeedPercentage;
        /// <summary>
        /// Hard ceiling for Plow types and the only limit for Wedge types.
        /// </summary>
        [Tooltip("Maximum permissible vehicle speed.")]
        public float maxAllowedSpeed;
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;
        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            // Starting the window here means the blade-height test fails for confirmationTime
            // seconds after injection, even with the blades down.
            _possibleFalsePositiveTime = Time.time;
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

            CheckSpeed();
        }
        
        /// <summary>
        /// Takes the taller blade's AffectedHeight. After it last fell to zero or below, the height
        /// is replaced by 0 until more than confirmationTime seconds pass, and the result must then
        /// exceed negligibleHDif.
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

        private void CheckSpeed()
        {
            // Without a speed variable nothing changes, including the latch.
            if (ObjectUtil.IsNull(vehicleSpeed))
            {
                return;
            }
            // Plow types other than Plow and Wedge fall through without reporting or re-arming.
            if(_snowPlow.Type.Equals(SnowPlowType.Plow))
            {
                // The limit is the lower of the scaled road speed and maxAllowedSpeed. Example:
                // road speed 80 with percentage 0.5 gives 40; with maxAllowedSpeed 50 the limit is
                // 40, so a speed of 45 reports. A missing maxRoadSpeed re-arms instead.
                if (ObjectUtil.IsNotNull(maxRoadSpeed) && vehicleSpeed.Value > Mathf.Min(maxRoadSpeed.Value * roadSpeedPercentage,maxAllowedSpeed))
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
                    return;
                }
            }
            else if (_snowPlow.Type.Equals(SnowPlowType.Wedge))
            {
                // Wedge plows ignore road speed, and the check is strict, so driving at exactly
                // maxAllowedSpeed re-arms.
                if (vehicleSpeed.Value > maxAllowedSpeed)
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
}

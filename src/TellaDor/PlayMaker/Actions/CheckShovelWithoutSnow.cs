/*
 * Fires sendInfractionEvent once per episode when there is no snow, the vehicle is faster than
 * minVehicleSpeed, and the plow is not both raised and straight. Readiness of the vehicle service
 * supplies the snowplow, and OnUpdate skips silently until it and the deformable surface are
 * available. Every exit before ReportInfringement re-arms the latch. No time window is applied
 * here, so the blade state is judged on each frame alone.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using Zenject;
using ISnowPlow = VehicleDynamics.ISnowPlow;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Gets feedback when there is no snow and the shovel is down.
    /// <summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when there is no snow and the shovel is down")]
    public class CheckShovelWithoutSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        /// <summary>
        /// Fraction of full lift that may be missing: 0.05 means LiftPercentage must reach 0.95 to
        /// count as up.
        /// </summary>
        [Tooltip("Negligible percentage of blade height [0-1].")]
        public float negligibleShovelHeight;
        /// <summary>
        /// Inclusive upper bound on each blade's TurnFromMinimum for the blades to count as placed.
        /// </summary>
        [Tooltip("Negligible turning degrees.")]
        public float negligibleTurningDegrees;
        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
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
            // Deformation being disabled counts as no snow, so the remaining checks still run.
            if (IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }
            if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
                return;
            }
            
            // Only the combination passes. A raised but turned blade, or a straight but lowered
            // one, falls through to the report.
            if (IsShovelUp() && IsShovelPlaced())
            {
                _reportedAvailable = true;
                return;
            }

            ReportInfringement();
        }

        /// <summary>
        /// Both blades must be within the tolerance: with negligibleTurningDegrees 2, turns of 1
        /// and 3 fail.
        /// </summary>
        private bool IsShovelPlaced()
        {
            var leftTurning = _snowPlow.LeftBlade.TurnFromMinimum;
            var rightTurning = _snowPlow.RightBlade.TurnFromMinimum;
            return leftTurning <= negligibleTurningDegrees && rightTurning <= negligibleTurningDegrees;
        }

        private bool HasEnoughSpeed()
        {
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        private bool IsSnowy()
        {
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
            {
                return false;
            }

            return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(
                ThicknessSnowMode.Snow0);
        }

        private bool IsShovelUp()
        {
            // Example with negligibleShovelHeight 0.25: the bound is 0.75, so LiftPercentage 0.75
            // passes and 0.7 does not.
            return _snowPlow.LiftPercentage >= 1 - negligibleShovelHeight;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        private void ReportInfringement()
        {
            // Fires once, then stays silent until some earlier condition fails for a frame.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}

/*
 * Reports snow thrown off the outer side of a bridge. Checks run in the order written, so later
 * ones, including the blade-height time stamp, only run after earlier ones pass. The vehicle must
 * be on a bridge, in the outer lane, on snowy ground, with the plow passing the blade-height test.
 * The right blade's throwing distance plus PlayerFinder.CurrentDistanceToPoint is then compared
 * with distanceToBridgeEdge, and sendInfractionEvent fires once per episode. On every update where
 * the vehicle is not on a bridge, sendBridgeEvent is sent instead. Perception and the snowplow
 * arrive through the vehicle-readiness subscription, and the traffic service supplies lane data
 * and the player finder.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using ISnowPlow = VehicleDynamics.ISnowPlow;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Gets feedback when snowplow is on the outer lane of the bridge.
    /// <summary>
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when snowplow is on the outer lane of the bridge.")]
    public class CheckSnowplowOnABridge : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;
        [RequiredField]
        [Tooltip("The event to send when snowplow is not on the bridge.")]
        public FsmEvent sendBridgeEvent;
        /// <summary>
        /// Threshold for the taller blade's AffectedHeight once the confirmation window has passed.
        /// </summary>
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        /// <summary>
        /// An infraction occurs when the right throwing distance plus
        /// PlayerFinder.CurrentDistanceToPoint reaches this value, inclusive.
        /// </summary>
        [Tooltip("Distance from the center of the lane to the edge of the bridge.")]
        public float distanceToBridgeEdge;
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehicleService _vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private ITrafficService _trafficService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// One-shot latch: sending clears it and failed checks re-arm it. Nothing sets it before
        /// OnUpdate, so it starts false and a report first needs a frame on which some check
        /// re-arms it.
        /// </summary>
        private bool _reportedAvailable;
        /// <summary>
        /// Refreshed from the right blade by GetLeftBladeSnowBow on each passing frame, before
        /// CheckPourSnowDown reads it.
        /// </summary>
        private float _RightSnowDisplacement;
        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService, ITrafficService trafficService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _trafficService = trafficService;
            _environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnUpdate()
        {
            // Leaving the bridge sends sendBridgeEvent and returns, so the later checks
            // do not run on that frame.
            if (!IsOnABridge())
            {
                _reportedAvailable = true;
                Fsm.Event(eventTarget, sendBridgeEvent);
                return;
            }

            // Checked before the null guard, so it runs even without a snowplow; being outside the
            // outer lane re-arms the latch.
            if (!IsOnTheOuterlaneOfTheBridge())
            {
                _reportedAvailable = true;
                return;
            }
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }
            if (!IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }
            
            //Don't report infraction if there is no snow removal
            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return ;
            }

            GetLeftBladeSnowBow();
            CheckPourSnowDown();
        }

        /// <summary>
        /// A lane counts as outer when lane info exists and its laneLinkRight is -1; missing lane
        /// info counts as not outer.
        /// </summary>
        private bool IsOnTheOuterlaneOfTheBridge()
        {
            var playerLaneInfo = _trafficService.CurrentLaneInfo();
            if (ObjectUtil.IsNotNull(playerLaneInfo) && playerLaneInfo.laneLinkRight == -1)
            {
                return true;
            }
            return false;
        }

        private void CheckPourSnowDown()
        {
            // PlayerFinder is reached through the concrete TrafficService, and a missing finder
            // leaves the latch as it is.
            var tempService = _trafficService as TrafficService;
            if (ObjectUtil.IsNull(tempService.PlayerFinder)) return;
            // Example: throwing distance 3 and CurrentDistanceToPoint 1.5 give 4.5. With
            // distanceToBridgeEdge 4 that reports; with 5 it re-arms.
            if (_RightSnowDisplacement + tempService.PlayerFinder.CurrentDistanceToPoint >= distanceToBridgeEdge)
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

        private void GetLeftBladeSnowBow()
        {
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
        }
        
        private bool IsOnABridge()
        {
            // False until perception has been fetched, which also routes those frames to
            // sendBridgeEvent.
            return ObjectUtil.IsNotNull(_vehiclePerception) && _vehiclePerception.isOnABridge;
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

        /// <summary>
        /// The larger blade height is treated as 0 for confirmationTime seconds after it last
        /// dropped to zero or below, so brief contact after lifting does not count.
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
    }
}

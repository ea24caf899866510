/*
 * Fires sendInfractionEvent once per episode when the ground is snowy, the vehicle is faster than
 * minVehicleSpeed and the IsShovelLowerThanTheSnow blade-height test passes; each failed condition
 * re-arms the latch. PostInject stores the services and subscribes for readiness, and the snowplow
 * is fetched in onServiceReady. OnUpdate returns early until both the plow and the deformable
 * surface exist. The conditions are tested in a fixed order: snow, then speed, then blade height.
 * Because of this order, the time-stamping state in the blade-height test only advances on frames
 * that pass the first two.
 */
using System;
using HutongGames.PlayMaker;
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
    /// Gets feedback when there is snow and the shovel is up.
    /// <summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when there is snow and the shovel is up")]
    public class CheckShovelWithSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        /// <summary>
        /// Compared with the taller blade's AffectedHeight once the confirmation window has passed;
        /// heights at or below it do not count.
        /// </summary>
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        /// <summary>
        /// Strict lower bound: a speed equal to it is not checked.
        /// </summary>
        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;
        /// <summary>
        /// Remembers that a blade had positive height, so a later drop to zero or below is stamped
        /// only once.
        /// </summary>
        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService,IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        private void onServiceReady()
        {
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
            
            if (!IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }
            
            if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
                return;
            }
            
            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return ;
            }

            ReportInfringement();
        }

        private bool HasEnoughSpeed()
        {
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        /// <summary>
        /// Snow counts only when deformation is enabled and the default thickness mode is anything
        /// other than Snow0. With deformation off the result is false, whatever the thickness
        /// setting.
        /// </summary>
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
        /// After the larger blade height last fell to zero or below, it counts only once more than
        /// confirmationTime seconds have passed. Example: with confirmationTime 1.5 and a drop at
        /// time 20, any height read before time 21.5 yields false.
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

        private void ReportInfringement()
        {
            // Sends once, then stays silent until an earlier check in OnUpdate fails and re-arms
            // the latch.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}

/*
 * Fires sendInfractionEvent once per episode when the vehicle drives slower than half the road
 * speed. The road speed must be finite and at least minRoadSpeed, and the vehicle speed at least
 * minVehicleSpeed. Each failed condition re-arms the latch, as do Awake and OnEnter.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Gets feedback when vehicle is traveling below a certain speed.
    /// <summary>
    [ActionCategory("Infractions")]
    [Tooltip("Gets feedback when vehicle is traveling below a certain speed")]
    public class CheckVehicleSpeedInfraction : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        [Tooltip("Road speed.")]
        public FsmFloat roadSpeed;
        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;
        [Tooltip("Minimum road speed to consider infringement.")]
        public float minRoadSpeed;
        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;
        
        private bool _reportedAvailable;
        [RequiredField]
        public FsmBool waitingRestarted;

        public override void Awake()
        {
            _reportedAvailable = true;
        }

        public override void OnEnter()
        {
            _reportedAvailable = true;
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            // Infinite road speed is excluded, since halving it stays infinite and any finite
            // vehicle speed would then report.
            if (roadSpeed.Value < minRoadSpeed || float.IsInfinity(roadSpeed.Value))
            {
                _reportedAvailable = true;
                return;
            }
            if (vehicleSpeed.Value < minVehicleSpeed)
            {
                _reportedAvailable = true;
                return;
            }
            // Example: road speed 60 gives a limit of 30. With minRoadSpeed at most 60 and
            // minVehicleSpeed 5, a speed of 20 reports and 30 re-arms.
            if (vehicleSpeed.Value >= GetHalfRoadSpeed())
            {
                _reportedAvailable = true;
                return;
            }
            ReportInfringement();
        }

        private float GetHalfRoadSpeed()
        {
            return roadSpeed.Value / 2;
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        
        private void ReportInfringement()
        {
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}

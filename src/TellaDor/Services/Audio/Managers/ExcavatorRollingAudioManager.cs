/*
 * Plays the excavator's track rolling sound once the vehicle is ready. Each frame it sets a
 * velocity parameter from the absolute speed. It starts a chains loop when either of two looked-up
 * wheels spins while the engine runs. When rolling ends, the loop stops and a chains-off one-shot
 * plays. The _isRolling flag keeps the loop from restarting every frame.
 */
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

/// <summary>
/// \class ExcavatorRollingAudioManager
/// Class for the sounds of the excavator rolling.
/// </summary>

namespace TellaDor.Services.Audio.Managers
{
    public class ExcavatorRollingAudioManager : BaseAudioManager
    {
        [Inject]
        IVehicleService _vehicleService;
        PlayingAudioId _rollingEvent;
        bool _isRolling;
        IEngine _engine;
        IWheels _wheels;
        int frontAxleLeftWheelIndex;
        int frontAxleRightWheelIndex;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void FinalizeManager()
        {
            _rollingEvent = null;
        }

        protected override void UpdateManager()
        {
            // The range 0 to 3 km/h maps to 0 to 1, so for example 1.5 km/h gives 0.5.
            float scaledValue = MathUtils.Scale(Mathf.Abs(_vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()), 0, 3, 0, 1);
            SetValue(AudioConstants.Parameters.Velocity, scaledValue);

            if (TracksAreMoving() && _engine.IsWorking())
            {
                if (!_isRolling)
                {
                    _rollingEvent = PlayEvent(AudioConstants.Event.Chains_On, _vehicleService.MainVehicle.Model3D.gameObject);
                    _isRolling = true;
                }
            }
            else
            {
                if (_isRolling)
                {
                    // The loop stops before the off sound, so the two never overlap.
                    StopEvent(ref _rollingEvent);
                    PlayEvent(AudioConstants.Event.Chains_Off, _vehicleService.MainVehicle.Model3D.gameObject);
                    _isRolling = false;
                }
            }
        }

        bool TracksAreMoving()
        {
            float forwardAngularVelocity = _wheels.WheelStates()[frontAxleLeftWheelIndex].angularVelocity;
            float backwardAngularVelocity = _wheels.WheelStates()[frontAxleRightWheelIndex].angularVelocity;

            // Either wheel counts if its angular velocity is beyond 0.1 in either direction. For
            // example, -0.2 counts as moving, while 0.05 does not.
            return Mathf.Abs(forwardAngularVelocity) > 0.1f || Mathf.Abs(backwardAngularVelocity) > 0.1f;
        }

        private void OnVehicleReady()
        {
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            _wheels = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
            // Both indices are for axle 0, at the Default and Right positions, and are looked up
            // once. TracksAreMoving reads the wheel states at these two indices.
            frontAxleLeftWheelIndex = _wheels.GetWheelIndex(0, WheelPosition.Default);
            frontAxleRightWheelIndex = _wheels.GetWheelIndex(0, WheelPosition.Right);
        }
    }
}

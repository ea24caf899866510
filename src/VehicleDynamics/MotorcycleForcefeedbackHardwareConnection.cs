/*
 * Feeds a motorcycle's sensor values to the force-feedback output every frame: speed as steering
 * torque, acceleration and rotation to the platform, and engine vibration as smooth-terrain
 * rumble, muted while the rider has fallen off. Unlike the other connections, it marks itself
 * ready as soon as the vehicle is ready and starts the output in Init, without waiting for a
 * load-complete event.
 */
using UnityEngine;
using VehicleDynamics.Sensor;

namespace VehicleDynamics
{
    internal class MotorcycleForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        private IFallOff fallOffController;
        private IVehicleInput vehicleInput;
        
        public override void Init()
        {
            fallOffController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFallOff>();
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            StartFeelingOutput();
        }
        
        protected override void OnVehicleReady()
        {
            // Set before base.OnVehicleReady; that call fetches the sensor controller and runs
            // Init synchronously, so both are in place by the next Update.
            isReady = true; //No components needed for ready 
            base.OnVehicleReady();
        }

        void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.PlatformToInitialPosition();
        }
        public override void UpdateHardwareFeedback()
        {
            Vector3 rotation = mainVehicleSensorController.RotationNormalized;
            Vector3 localAcceleration = mainVehicleSensorController.LocalAccelerationForPlatform;
            float speedNormalized = mainVehicleSensorController.SpeedNormalized;
            // Forced to zero while IsFallOff is true, which stops the engine rumble when the rider
            // is off.
            float engineVibration = fallOffController.IsFallOff? 0f : mainVehicleSensorController.EngineVibrationNormalized;
            
            hardwareConnection.UpdateSelfAligningTorque(speedNormalized);
            hardwareConnection.SetPlatformAcceleration(localAcceleration);
            hardwareConnection.SetPlatformRotation(rotation);
            hardwareConnection.RumbleOnSmoothTerrain(engineVibration);
        }

        public override void Finish()
        {
            isReady = false;
            hardwareConnection.SetPlatformRotation(Vector3.zero);
            hardwareConnection.StopRumbling();
        }
    }
}

/*
 * Starts one movement sound at init, chosen by the serialized vehicle type, and feeds a pitch
 * parameter on each tick from how far the vehicle body is tilted. The tilt is the larger of the
 * absolute roll and pitch angles after the Euler angles are mapped into -180..180. It is sent only
 * above 10 km/h; otherwise the parameter is set to 0. FinalizeManager stops the movement sound and
 * then runs the base finalization.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MovementAudioManager : BaseAudioManager
    {
        public enum VehicleMovementType {
           Truck, Bus, Car
        }

        [SerializeField]
        private VehicleMovementType type;

        [Inject]
        private IVehicleService vehicleService;

        private PlayingAudioId movementAudio;
        private IVehicle vehicle;
        private VehicleBase v;
        private float maxR;

        protected override void InitManager()
        {
            v = (vehicleService.MainVehicle.Dynamics as Vehicle).VehicleBase;
            vehicle = vehicleService.MainVehicle.Dynamics;

            // Car, and any other value, falls through to the generic movement event.
            if (type == VehicleMovementType.Bus) {
                movementAudio = PlayEvent(AudioConstants.Event.Movement_Bus, vehicleService.MainVehicle.Model3D);    
            }
            else if (type == VehicleMovementType.Truck)
            {
                movementAudio = PlayEvent(AudioConstants.Event.Movement_Truck, vehicleService.MainVehicle.Model3D);
            }
            else
            {
                movementAudio = PlayEvent(AudioConstants.Event.Movement, vehicleService.MainVehicle.Model3D);
            }
            
        }

        protected override void UpdateManager()
        {
            if (v.IsNull()) {
                return;
            }

            // Euler angles come back in 0–360; values above 180 are shifted down, so 350° becomes
            // -10°, and the sign is then dropped to give 10°.
            float rz = (v.transform.rotation.eulerAngles.z);
            if (rz > 180f) {
                rz -= 360f;
            }
            var rotz = rz;
            if (rotz < 0) {
                rotz *= -1f;
            }

            float rx = v.transform.rotation.eulerAngles.x;
            if (rx > 180f) {
                rx -= 360f;
            }
            var rotx = rx;
            if (rotx < 0) {
                rotx *= -1f;
            }

            // Only the larger tilt is kept; for example, roll 12° and pitch 20° give 20°.
            if (rotx > rotz) {
                rotz = rotx;
            }
            // At 10 km/h or below, the pitch parameter is forced to 0.
            if (vehicle.VehicleRigidbody.SpeedInKilometersPerHour() > 10) {
                // The tilt goes through Scale with bounds 0–45 and 0–1.
                globalAudioService.SetValue(AudioConstants.Parameters.Pitch, rotz.Scale(0, 45f, 0, 1));
            }
            else {
                globalAudioService.SetValue(AudioConstants.Parameters.Pitch, 0);
            }
        }

        protected override void FinalizeManager()
        {
            if (movementAudio.IsNotNull()) {
                StopEvent(movementAudio);
                movementAudio = null;
            }

            base.FinalizeManager();
        }
    }
}

/*
 * Drives the bus's audio. Crowd and interior loops start at init. Each frame, a velocity parameter
 * is set from the bus's speed and a ramp sound follows the ramp's moving flag. A coroutine plays
 * random passenger sounds. Crowd intensity follows the cargo fill level, through one call at init
 * and then the cargo's load-changed event. Finalize stops the coroutine and the crowd loop before
 * running the base finalization.
 */
using TellaDor.Services.AWSCamera;
using System;
using System.Collections;
using Zenject;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using DG.Tweening;
namespace TellaDor.Services.Audio.Managers
{
    public class BusAudioManager : BaseAudioManager
    {
        [Inject] private IVehicleService vehicleService;

        private AudioID[] randomEvents = { AudioConstants.Event.Cough, AudioConstants.Event.Telephone };
        ICargo cargo;
        IRampControl ramp;

        private PlayingAudioId PassengersAudio;
        private PlayingAudioId InteriorAudio;
        private PlayingAudioId RampMoving;

        protected override void InitManager()
        {
            cargo = vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();
            ramp = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRampControl>();
            PassengersAudio = PlayEvent(AudioConstants.Event.Crowd_Bus_In, gameObject);
            InteriorAudio = PlayEvent(AudioConstants.Event.Interior_Velocity, gameObject);
            // Sets the crowd intensity once before subscribing, so the starting load is reflected
            // before any change event arrives.
            Cargo_OnLoadChanged();
            
            cargo.OnLoadChanged += Cargo_OnLoadChanged;
            
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);
            
            StartCoroutine(Co_RandomEvents());
        }

        protected override void UpdateManager()
        {
            // Speed is taken as an absolute value so reversing counts as well. The range 0 to 130
            // km/h maps to 0 to 1, so for example 65 km/h gives 0.5.
            float scaledValue = MathUtils.Scale(Mathf.Abs(vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()), 0, 130, 0, 1);
            globalAudioService.SetValue(AudioConstants.Parameters.Velocity, scaledValue, gameObject);

            UpdateRampSound();
        }

        private void UpdateRampSound()
        {
            // Vehicles without a ramp component skip the ramp sound entirely.
            if (ramp == null)
            {
                return;
            }

            // A null RampMoving means no ramp event is playing, so the event starts once when
            // movement begins and stops once when it ends.
            if (ramp.IsMoving && ObjectUtil.IsNull(RampMoving))
            {
                RampMoving = PlayEvent(AudioConstants.Event.Entrance_Ramp, gameObject);
            }
            else if (!ramp.IsMoving && ObjectUtil.IsNotNull(RampMoving))
            {
                StopEvent(RampMoving);
                RampMoving = null;
            }
        }
        
        private void Cargo_OnLoadChanged()
        {
            globalAudioService.SetValue(AudioConstants.Parameters.Crowd_Intensity_Bus_In, cargo.FillLevel());
        }

        private IEnumerator Co_RandomEvents()
        {
            while (true)
            {
                // The wait is a random float between 30 and 60 times the fill level, in seconds.
                // For example, a fill level of 1 gives a wait of 30 to 60 s.
                yield return new WaitForSeconds(UnityEngine.Random.Range(30, 60 * cargo.FillLevel()));
                // Random sounds only play when there are passengers on board.
                if (cargo.FillLevel() > 0)
                {
                    // The integer Range excludes its upper bound, so the index picks one of the
                    // two entries in randomEvents.
                    PlayEvent(randomEvents[UnityEngine.Random.Range(0, randomEvents.Length)], gameObject);
                }
            }
        }

        protected override void FinalizeManager()
        {
            StopAllCoroutines();
            
            if (ObjectUtil.IsNotNull(PassengersAudio))
            {
                StopEvent(PassengersAudio);
                PassengersAudio = null;
            }
            base.FinalizeManager();
        }
    }
}

/*
 * Plays start, running, stop, stall and cranking sounds for a pickup engine, and feeds an rpm
 * parameter on every tick. The running-sound handle also records whether the engine was on. When
 * the engine is found not working while that handle is held, a stop sound plays if the engine did
 * not stall and a stall sound plays if it did, and the handle is then dropped. The cranking sound
 * plays while ignition is at Ignite and no running sound is held. Components come from the
 * vehicle-ready callback.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class PickupIgnitionAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        private IVehicle vehicleQuery;
        private IEngine engine;
        private IIgnitionController ignitionController;

        private PlayingAudioId IgnitionIn;
        private PlayingAudioId IgnitionOn;
        private PlayingAudioId IgnitionOff;
        private PlayingAudioId Stall;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();
        }

        protected override void UpdateManager()
        {
            // Rpm bounds come from the engine's own MinRpm and MaxRpm rather than fixed numbers.
            SetValue(AudioConstants.Parameters.Rpm_4x4, engine.Rpm().Scale(engine.MinRpm, engine.MaxRpm, 0, 1));

            if (engine.IsWorking())
            {
                // A running engine stops any leftover stop sound.
                StopEvent(ref IgnitionOff);

                if (IgnitionOn.IsNull())
                {
                    IgnitionOn = PlayEvent(AudioConstants.Event.Motor_On_4x4, vehicleService.MainVehicle.Model3D);
                }

                // The stall handle is dropped without stopping it, so the next stall can play
                // anew.
                Stall = null;
            }
            else
            {
                // Normal shutdown: the engine was running, since the handle is held, and it did
                // not stall.
                if (IgnitionOn.IsNotNull() && !engine.IsStalled())
                {
                    if (IgnitionOff.IsNull())
                    {
                        IgnitionOff = PlayEvent(AudioConstants.Event.Motor_Off_4x4, vehicleService.MainVehicle.Model3D);
                    }

                    StopEvent(ref IgnitionOn);
                }

                // The two branches split on IsStalled, and each clears IgnitionOn, so a shutdown
                // gets either the stop sound or the stall sound.
                if (engine.IsStalled() && IgnitionOn.IsNotNull())
                {
                    StopEvent(IgnitionOn);
                    IgnitionOn = null;
                    if (Stall.IsNull())
                    {
                        Stall = PlayEvent(AudioConstants.Event.Calado, vehicleService.MainVehicle.Model3D);
                    }
                }
            }

            // Cranking is suppressed once a running sound is held, so the cranking sound stops on
            // the same tick the engine catches.
            if (ignitionController.Status == IgnitionState.Ignite && IgnitionOn.IsNull())
            {
                if (IgnitionIn.IsNull())
                {
                    IgnitionIn = PlayEvent(AudioConstants.Event.Motor_In_4x4, vehicleService.MainVehicle.Model3D);
                }
            }
            else
            {
                StopEvent(ref IgnitionIn);
            }
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn);
            StopEvent(ref IgnitionIn);
        }
    }
}

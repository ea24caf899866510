/*
 * Drives the engine sounds of the main vehicle and feeds speed and rpm parameters on every tick.
 * When the engine comes on from an ignition-off state, it plays start-up and running sounds. It
 * plays a stop sound when ignition returns to off, and loops a reverse sound while gear -1 is
 * engaged. Components are fetched in the vehicle-ready callback. The ignition status stored at the
 * end of each update is what tells the start and stop transitions apart.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class LiftMotorAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        private IVehicle vehicleQuery;
        private IGearbox gearboxController;
        private IEngine engine;
        private IIgnitionController ignitionController;

        private PlayingAudioId IgnitionIn;
        private PlayingAudioId IgnitionOn;
        private PlayingAudioId IgnitionOff;
        private PlayingAudioId Backwards;
        private IgnitionState lastState = IgnitionState.Off;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
            gearboxController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        }


        protected override void UpdateManager()
        {
            // The absolute speed goes through Scale with bounds 0–13 and 0–1, so reversing yields
            // the same parameter as driving forward at that speed.
            SetValue(AudioConstants.Parameters.Velocity, vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour().Abs().Scale(0, 13, 0, 1));
            // Rpm uses the fixed bounds 0–2500 and 0–1 rather than limits read from the engine.
            SetValue(AudioConstants.Parameters.Rpm, engine.Rpm().Scale(0, 2500, 0, 1));

            if (engine.IsWorking())
            {
                // Start-up sounds play only when the status stored on the previous tick was Off,
                // that is, on the first tick the engine is seen working after an off state.
                if (lastState == IgnitionState.Off)
                {
                    if(ignitionController.Status == IgnitionState.Off ||
                        ignitionController.Status == IgnitionState.Ignite)
                    {
                        if (IgnitionIn.IsNull())
                        {
                            IgnitionIn = PlayEvent(AudioConstants.Event.Motor_In, vehicleService.MainVehicle.Model3D);
                        }

                        if (IgnitionOn.IsNull())
                        {
                            IgnitionOn = PlayEvent(AudioConstants.Event.Motor_On, vehicleService.MainVehicle.Model3D);
                        }

                        // The stop-sound handle is dropped without stopping it, so that sound can
                        // finish and the next shutdown can start a new one.
                        IgnitionOff = null;
                    }
                }


                // Gear -1 is treated as reverse here.
                if (gearboxController.Gear() == -1)
                {
                    if (Backwards.IsNull())
                    {
                        Backwards = PlayEvent(AudioConstants.Event.Reverse_On, vehicleService.MainVehicle.Model3D);
                    }

                }
                else
                {
                    StopEvent(ref Backwards);
                }
            }
            else
            {
                // The stop sound plays only on a transition: the stored status was not Off and the
                // current status is Off.
                if(lastState != IgnitionState.Off && ignitionController.Status == IgnitionState.Off)
                {
                    if (IgnitionOff.IsNull())
                    {
                        IgnitionOff = PlayEvent(AudioConstants.Event.Motor_Off, vehicleService.MainVehicle.Model3D);
                    }
                }

                // Both handles are dropped without stopping, so the start and running sounds are
                // not cut here, and the next start-up plays them again.
                IgnitionIn = null;
                IgnitionOn = null;

                StopEvent(ref Backwards);
            }

            // Stored after both branches so that the next tick compares against this tick's
            // status.
            lastState = ignitionController.Status;
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn);
            StopEvent(ref IgnitionIn);
            StopEvent(ref IgnitionOff);
            StopEvent(ref Backwards);
        }
    }
}

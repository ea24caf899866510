/*
 * Like the plain wrong-gear manager, plays gear sounds for a running engine with a manual gearbox,
 * but grinding on a change made with the clutch below 0.2 depends on the new gear: gear 1 and
 * negative gears always grind, and gear 2 and up grind only with engine RPM outside 55 to 80
 * percent of MaxRPM. The engage sound, the ready flag and the vehicle-ready caching work as in
 * that manager.
 */
using TellaDor.Configuration;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class WrongGearMXAudioManager : BaseAudioManager
    {
        /// <summary>
        /// RPM reference set in the inspector, used only for the grinding window below.
        /// </summary>
        [SerializeField]
        float MaxRPM = 2500;

        [Inject]
        IVehicleService vehicleService;
        [Inject]
        IConfiguration config;

        IVehicle vehicle;
        IEngine engine;
        IGearbox gearbox;
        IVehicleInput input;

        int gear;

        PlayingAudioId WrongGearAudio;
        PlayingAudioId GearAudio;
        AudioID WrongGearAudioId = AudioConstants.Event.Gear_Grinds;
        AudioID GearAudioId = AudioConstants.Event.Gear;

        bool ready;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(onServiceReady);
            initialized = true;

            base.InitManager();
        }

        private void onServiceReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            input = vehicle.GetInteriorComponent<IVehicleInput>();
        }

        protected override void UpdateManager()
        {
            if (engine.IsWorking() && gearbox.IsManual())
            {
                if (gearbox.Gear() != gear && gearbox.Gear() != 0)
                {
                    if (input.ClutchPedal() < 0.2f)
                    {
                        if (gearbox.Gear() == 1 || gearbox.Gear() < 0)
                        {
                            WrongGearAudio = PlayEvent(WrongGearAudioId, vehicleService.MainVehicle.Model3D);
                        }
                        if (gearbox.Gear() >= 2)
                        {
                            // With the default 2500 the window is 1375 to 2000 rpm: shifting into
                            // third at 1200 or 2100 rpm grinds, at 1800 it does not.
                            if (engine.Rpm() < MaxRPM * 0.55f || engine.Rpm() > MaxRPM * 0.8f)
                            {
                                WrongGearAudio = PlayEvent(WrongGearAudioId, vehicleService.MainVehicle.Model3D);
                            }
                        }
                    }
                    // A clutch value of exactly 0.2 passes neither test, so that change neither
                    // grinds nor arms the engage sound.
                    if (input.ClutchPedal() > 0.2f)
                    {
                        ready = true;
                    }
                }
                if (ready && input.ClutchPedal() < 0.2f)
                {
                    GearAudio = PlayEvent(GearAudioId, vehicleService.MainVehicle.Model3D);
                    ready = false;
                }
            }
            else
            {
                ready = false;
            }
            // Stored on every tick, also with the engine off, so changes made then are never
            // reported later.
            gear = gearbox.Gear();
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref WrongGearAudio, true);
            StopEvent(ref GearAudio, true);
        }
    }
}

/*
 * Plays gear sounds for a running engine with a manual gearbox: a grinding event when the gear
 * changes to a nonzero gear with the clutch below 0.2, and an engage event when the clutch falls
 * below 0.2 after a change made with it above 0.2. InitManager subscribes onServiceReady, which
 * caches the engine, gearbox and input that UpdateManager reads on every tick, so updates depend
 * on that callback having run first.
 */
using TellaDor.Configuration;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class WrongGearAudioManager : BaseAudioManager
    {
        [Inject]
        IVehicleService vehicleService;
        [Inject]
        IConfiguration config;

        IVehicle vehicle;
        IEngine engine;
        IGearbox gearbox;
        IVehicleInput input;

        /// <summary>
        /// Gear from the previous update, compared with the current one to detect a change.
        /// </summary>
        int gear;

        PlayingAudioId WrongGearAudio;
        PlayingAudioId GearAudio;
        AudioID WrongGearAudioId = AudioConstants.Event.Gear_Grinds;
        AudioID GearAudioId = AudioConstants.Event.Gear;

        /// <summary>
        /// Armed by a change made with the clutch above 0.2; cleared once the engage sound plays or
        /// the engine stops.
        /// </summary>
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
                // Changes into gear 0 are ignored: 2 to 0 plays nothing, while 0 to 3 is checked.
                if (gearbox.Gear() != gear && gearbox.Gear() != 0)
                {
                    if (input.ClutchPedal() < 0.2f)
                    {
                        WrongGearAudio = PlayEvent(WrongGearAudioId, vehicleService.MainVehicle.Model3D);
                    }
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
            gear = gearbox.Gear();
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref WrongGearAudio, true);
            StopEvent(ref GearAudio, true);
        }
    }
}

/*
 * Switches between an interior engine-on sound and an engine-off sound each frame, depending on
 * whether the main vehicle's engine works. The engine is cached in onServiceReady, once the
 * vehicle is ready. In each branch of UpdateManager, the other event is stopped and its handle set
 * to null, and this branch's event starts only if its handle is null. After every update, only the
 * event matching the engine state is tracked as playing.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleInteriorAudioManager : BaseAudioManager
    {
        AudioID interiorOnEvent = AudioConstants.Event.Interior_On;
        AudioID interiorOffEvent = AudioConstants.Event.Interior_Off;

        [Inject] IVehicleService vehicleService;

        IVehicle vehicleQuery;
        IEngine engine;

        PlayingAudioId _interiorOnEvent;
        PlayingAudioId _interiorOffEvent;
        
        protected override void InitManager()
        {
            base.InitManager();
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
        }

        protected override void UpdateManager()
        {
            if (engine.IsWorking())
            {
                if(ObjectUtil.IsNotNull(_interiorOffEvent))
                {
                    StopEvent(_interiorOffEvent, true);
                    _interiorOffEvent = null;
                }
                if (ObjectUtil.IsNull(_interiorOnEvent))
                {
                    // The engine-on sound plays on the vehicle model.
                    _interiorOnEvent = PlayEvent(interiorOnEvent, vehicleService.MainVehicle.Model3D);
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_interiorOnEvent))
                {
                    StopEvent(_interiorOnEvent, true);
                    _interiorOnEvent = null;
                }

                if (ObjectUtil.IsNull(_interiorOffEvent))
                {
                    // The engine-off sound plays on this manager's own gameObject, not on the
                    // vehicle model.
                    _interiorOffEvent = PlayEvent(interiorOffEvent, gameObject);
                }
            }
        }

        /// <summary>
        /// Both handles are stopped, whichever of them is playing.
        /// </summary>
        protected override void FinalizeManager()
        {
            StopEvent(ref _interiorOnEvent, true);
            StopEvent(ref _interiorOffEvent, true);
        }
    }
}

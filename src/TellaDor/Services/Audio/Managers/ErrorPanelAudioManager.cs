/*
 * Plays a pilot error sound when a breakdown written to the data bus reports an engine failure or
 * no fuel. The engine reference comes from the vehicle-ready subscription, and breakdown values
 * arrive through a data bus subscription made at init when the bus is present. Each message resets
 * both failure flags and evaluates only the breakdown it carries. The sound plays when the engine
 * is running, or when the key state is 0 and the engine is off, and only if no failure event is
 * currently held.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.Services.Audio.Managers
{
    public class ErrorPanelAudioManager : BaseAudioManager
    {
        [Inject] 
		private IVehicleService vehicleService;
        [Inject]
        protected IDataBusService databus;
        
        private IVehicle vehicle;
        private IEngine engine;
        
        private bool _isMotorFailure;
        private bool _isFuelFailure;
        
        private PlayingAudioId Failure;

        int _keyState=-1;
        
        protected override void InitManager()
        {            
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
            if (ObjectUtil.IsNotNull(databus))
            {
                databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            }
        }

        private void OnVehicleReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Releasing the held id lets each new breakdown message start a fresh error event.
            if (ObjectUtil.IsNotNull(Failure))
            {
                Failure = null;
            }
        
            _isFuelFailure = _isMotorFailure = false;
        
            // Values that are not a Breakdown leave both flags cleared and play nothing.
            if (dataBusObject.Value is Breakdown)
            {
                bool isBreakDowwn = ((Breakdown)dataBusObject.Value).IsBrokenDown;
                // Only engine-failure and no-fuel ids set a flag, and each flag takes that
                // breakdown's IsBrokenDown value. Any other id leaves both flags false.
                if (((Breakdown)dataBusObject.Value).Id == Id.EngineFailure)
                {
                    _isMotorFailure = isBreakDowwn;
                }
                else if (((Breakdown)dataBusObject.Value).Id == Id.NoFuel)
                {
                    _isFuelFailure = isBreakDowwn;
                }
        
                if (engine.IsWorking() || (_keyState==0 && !engine.IsWorking()))
                {
                    if(_isMotorFailure||_isFuelFailure)
                    {
                        if(ObjectUtil.IsNull(Failure))
                        {
                            Failure = PlayEvent(AudioConstants.Event.Piloto_Error, vehicleService.MainVehicle.Model3D);
                        }
                    }
                }
            }
        }
        protected override void FinalizeManager()
        {
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            
            StopEvent(ref Failure);
        }
    }
}

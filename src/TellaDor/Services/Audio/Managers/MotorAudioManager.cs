/*
 * Feeds velocity and rpm parameters straight to the global audio service on every tick, and loops
 * a reverse sound while the gearbox is in the configured reverse gear. Vehicle components come
 * from the vehicle-ready callback, which is subscribed after base initialization.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MotorAudioManager : BaseAudioManager
    {
        /// <summary>
        /// A public field, so the reverse gear number can be set from outside; it defaults to 0
        /// when left unset.
        /// </summary>
        public int ReverseGear; 

        [Inject]
        private IVehicleService _vehicleService;

        private IVehicle _vehicle;
        private IGearbox _gearboxController;
        private IEngine _engine;

        private PlayingAudioId _backwards;
        private GameObject _model3D;

        private IStaticInfo _staticInfo;

        protected override void InitManager()
        {
	        base.InitManager();
	        _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _vehicle = _vehicleService.MainVehicle.Dynamics;
            _model3D = _vehicleService.MainVehicle.Model3D;
            _engine = _vehicle.GetInteriorComponent<IEngine>();
            _staticInfo = _vehicle.GetInteriorComponent<IStaticInfo>();
            _gearboxController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        }

        protected override void UpdateManager()
        {
            // Velocity uses the vehicle's own MaxSpeed as the upper bound and rpm uses the
            // engine's MaxRpm, so both parameters follow each vehicle's range instead of fixed
            // limits.
            globalAudioService.SetValue(AudioConstants.Parameters.Velocity, _vehicle.VehicleRigidbody.SpeedInKilometersPerHour().Abs().Scale(0, _staticInfo.MaxSpeed, 0, 1));
            globalAudioService.SetValue(AudioConstants.Parameters.Rpm, _engine.Rpm().Scale(0, _engine.MaxRpm, 0, 1));

            // With ReverseGear left at its default, this matches gear 0.
            if (_gearboxController.Gear() == ReverseGear)
            {
                if (_backwards.IsNull())
                {
                    _backwards = PlayEvent(AudioConstants.Event.Reverse_On, _model3D);
                }
            }
            else
            {
                StopEvent(ref _backwards);
            }
        }

        protected override void FinalizeManager()
        {
           StopEvent(ref _backwards);
           base.FinalizeManager();
        }
    }
}

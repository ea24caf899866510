/*
 * Plays a car's engine sounds and feeds RPM and normalised speed to the audio engine each frame.
 * onServiceReady runs once the vehicle is ready. It caches the engine and ignition controller and
 * sets maxRpm from the engine if it was left at 0. Each UpdateManager plays a key-contact sound
 * when the key moves away from Off. It plays the running sound while the engine works, and the
 * stall or shutdown sound when the engine stops. Playing handles are null-checked so each event
 * starts once per transition.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleIgnitionAudioManager : BaseAudioManager
    {
        /// <summary>
        /// 0 means the engine's MaxRpm is used, read once in onServiceReady; any other inspector
        /// value is kept.
        /// </summary>
        public float maxRpm = 0;

        AudioID ignitionOnEvent = AudioConstants.Event.Encendido_On;
        AudioID ignitionOffEvent = AudioConstants.Event.Motor_Off;

        [Inject] IVehicleService vehicleService;

        [Inject] IDataBusService _databus;

        IVehicle vehicleQuery;
        IEngine engine;
        IIgnitionController ignitionController;

        /// <summary>
        /// Holds the key-contact sound started in UpdateManager.
        /// </summary>
        PlayingAudioId _currentEvent;
        bool isIgniting;
        /// <summary>
        /// The key status from the previous frame, used to detect the key leaving Off.
        /// </summary>
        IgnitionState currentKeyStatus;

        PlayingAudioId IgnitionOn;
        PlayingAudioId IgnitionOff;
        PlayingAudioId Stall;

        protected override void InitManager()
        {
            base.InitManager();
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();

            SetState(AudioConstants.State.Tunnel_Out);

            if(maxRpm == 0)
            {
                maxRpm = engine.MaxRpm;
            }


        }
        protected override void UpdateManager()
        {
            // The input range is engine.MinRpm..maxRpm and the output range is 0..100; the
            // parameter is set without a game object.
            var rpm = MathUtils.Scale(engine.Rpm(), engine.MinRpm, maxRpm, 0, 100);
            SetValue(AudioConstants.Parameters.Rpm, rpm);

            // The output range is 0..1, with the vehicle's own maximum speed as the upper input
            // bound; Abs makes reversing count like driving forward.
            var val = MathUtils.Scale(UnityEngine.Mathf.Abs(vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()), 0, vehicleService.MainVehicle.Dynamics.MaxSpeedInKilometersPerHour(), 0, 1);
            SetValue(AudioConstants.Parameters.Velocity, val, vehicleService.MainVehicle.Model3D);

            // Fires only on the frame the key leaves Off. Any contact sound still playing is
            // stopped before a new one starts.
            if (currentKeyStatus == IgnitionState.Off && ignitionController.KeyStatus != currentKeyStatus)
            {
                StopEvent(ref _currentEvent, true);
                _currentEvent = PlayEvent(AudioConstants.Event.Contacto, vehicleService.MainVehicle.Model3D);
            }

            // Updated after the check so the next frame compares against this frame's key status.
            currentKeyStatus = ignitionController.KeyStatus;

            if (currentKeyStatus == IgnitionState.Ignite && !engine.IsWorking())
            {
                if (!isIgniting)
                {
                    isIgniting = true;
                }
            }
            else
            {
                isIgniting = false;
            }

            if (engine.IsWorking())
            {
                StopEvent(ref IgnitionOff, true);

                if (ObjectUtil.IsNull(IgnitionOn))
                {
                    IgnitionOn = PlayEvent(ignitionOnEvent, vehicleService.MainVehicle.Model3D);
                    // Forgets the stall sound without stopping it, so a later stall can play
                    // Calado again.
                    Stall = null;
                }
            }
            else
            {
                // A stall stops the running sound and plays Calado once. IgnitionOn is set to null
                // here, so the shutdown block below is skipped for stalls.
                if (engine.IsStalled() && ObjectUtil.IsNotNull(IgnitionOn))
                {
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;

                    if (ObjectUtil.IsNull(Stall))
                    {
                        Stall = PlayEvent(AudioConstants.Event.Calado, vehicleService.MainVehicle.Model3D);
                    }
                }

                // A normal stop plays ignitionOffEvent once and stops the running sound.
                if (ObjectUtil.IsNotNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(IgnitionOff))
                    {
                        IgnitionOff = PlayEvent(ignitionOffEvent, vehicleService.MainVehicle.Model3D);
                    }
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;
                }
            }
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn, true);
            StopEvent(ref IgnitionOff, true);
            StopEvent(ref Stall, true);
            StopEvent(ref _currentEvent, true);
        }
    }
}

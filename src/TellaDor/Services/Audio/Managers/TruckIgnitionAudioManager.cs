/*
 * Plays a truck's or van's engine sounds and keeps their audio parameters in step with the main
 * vehicle's engine, ignition key and retarder. InitManager waits for the vehicle to be ready.
 * onServiceReady then caches the vehicle components, subscribes to retarder changes on the data
 * bus and, if isVan is set, swaps in the 4x4 event set. Each UpdateManager pushes RPM and speed,
 * then starts or stops the running, shutdown, stall and cranking events. It uses null handles as
 * guards, so each event starts once per transition. The retarder state is set both from the data
 * bus and from a per-frame poll, and both paths fall back to position 0 while the engine sound is
 * off.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class TruckIgnitionAudioManager : BaseAudioManager
    {
        /// <summary>
        /// minRPM and maxRPM are the input bounds given to MathUtils.Scale for the engine RPM, with
        /// 0..100 as the output bounds (0..1 for the 4x4 parameter).
        /// </summary>
        public int minRPM = 550;

        public int maxRPM = 2500;

        /// <summary>
        /// Must be set before the vehicle becomes ready, because onServiceReady reads it once to
        /// choose the event set; UpdateManager also reads it every frame to add the RPM_4x4
        /// parameter.
        /// </summary>
        public bool isVan;

        /// <summary>
        /// These default to the truck events; onServiceReady overwrites all three with the 4x4
        /// variants when isVan is set.
        /// </summary>
        AudioID ignitionOnEvent = AudioConstants.Event.Motor_On;
        AudioID ignitionInEvent = AudioConstants.Event.Motor_In;
        AudioID ignitionOffEvent = AudioConstants.Event.Motor_Off;

        [Inject] IVehicleService vehicleService;

        [Inject] IDataBusService _databus;

        IVehicle vehicleQuery;
        IEngine engine;
        IIgnitionController ignitionController;
        IRetarderController retarder;
        IVehicleInput input;
        IGearbox gearboxController;

        float throttle;
        float clutch;
        int gear;

        /// <summary>
        /// A null handle means the event is not playing. Every stop in UpdateManager is followed by
        /// setting the handle to null, since the null checks are what keep events from being
        /// started again each frame.
        /// </summary>
        PlayingAudioId IgnitionIn;
        PlayingAudioId IgnitionOn;
        PlayingAudioId IgnitionOff;
        PlayingAudioId Retarder;
        PlayingAudioId Stall;

        protected override void InitManager()
        {
            base.InitManager();
            // engine and ignitionController, which UpdateManager reads every frame, are assigned
            // only in onServiceReady.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();

            _databus.SubscribeOnChangeValue(DataBusKey.Retarder, ChangeRetarder);

            input = vehicleQuery.GetInteriorComponent<IVehicleInput>();
            gearboxController = vehicleQuery.GetInteriorComponent<IGearbox>();
            retarder = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRetarderController>();

            // Starts from a known mixer state: retarder at position 0 and outside a tunnel.
            SetState(AudioConstants.State.Retarder_Position0);
            SetState(AudioConstants.State.Tunnel_Out);

            if (isVan)
            {
                ignitionOnEvent = AudioConstants.Event.Motor_On_4x4;
                ignitionInEvent = AudioConstants.Event.Motor_In_4x4;
                ignitionOffEvent = AudioConstants.Event.Motor_Off_4x4;
            }
        }

        protected override void UpdateManager()
        {
            // Rpm is set without a game object, while Velocity below is set on the vehicle model.
            SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(engine.Rpm(), minRPM, maxRPM, 0, 100));

            if (isVan)
            {
                SetValue(AudioConstants.Parameters.RPM_4x4, MathUtils.Scale(engine.Rpm(), minRPM, maxRPM, 0, 1));
            }

            // Abs makes reversing count like driving forward; the input range is 0..130 km/h and
            // the output range is 0..1.
            var val = MathUtils.Scale(UnityEngine.Mathf.Abs(vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()), 0, 130, 0, 1);

            SetValue(AudioConstants.Parameters.Velocity, val, vehicleService.MainVehicle.Model3D);

            if (engine.IsWorking())
            {
                // Once the engine runs, any shutdown sound still playing is cut.
                if (ObjectUtil.IsNotNull(IgnitionOff))
                {
                    StopEvent(IgnitionOff, true);
                    IgnitionOff = null;
                }
                // Runs only on the first frame the engine works after being off. Retarder is never
                // set back to null in this class, so Retarder_On starts only on the first engine
                // start.
                if (ObjectUtil.IsNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(Retarder))
                    {
                        Retarder = PlayEvent(AudioConstants.Event.Retarder_On, vehicleService.MainVehicle.Model3D);
                    }

                    IgnitionOn = PlayEvent(ignitionOnEvent, vehicleService.MainVehicle.Model3D);

                    // Drops the stall handle without stopping it, so a later stall can play
                    // Motor_Out again.
                    Stall = null;
                }
                if (retarder != null)
                {
                    throttle = input.Throttle();
                    clutch = input.ClutchPedal();
                    gear = gearboxController.Gear();
                    // The retarder level is used only when all of these hold: throttle at most
                    // 0.1, a gear other than 0, and clutch at most 0.5. For example, throttle
                    // 0.05, gear 3 and clutch 0 apply RealRetarderLevel, while gear 0 forces
                    // position 0.
                    if (throttle > 0.1f || gear == 0 || clutch > 0.5f)
                    {
                        SetState(AudioConstants.State.Retarder_Position0);
                    }
                    else
                    {
                        SetRetarder(retarder.RealRetarderLevel);
                    }
                }
            }
            else
            {
                // On a stall the running sound stops and Motor_Out plays once. IgnitionOn is set
                // to null here, so the shutdown block below is skipped and a stall never also
                // plays the shutdown event.
                if (engine.IsStalled() && ObjectUtil.IsNotNull(IgnitionOn))
                {
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;

                    if (ObjectUtil.IsNull(Stall))
                    {
                        Stall = PlayEvent(AudioConstants.Event.Motor_Out, vehicleService.MainVehicle.Model3D);
                    }
                }

                // A normal stop (not stalled) plays the shutdown event once, stops the running
                // sound and resets the retarder state.
                if (ObjectUtil.IsNotNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(IgnitionOff))
                    {
                        IgnitionOff = PlayEvent(ignitionOffEvent, vehicleService.MainVehicle.Model3D);
                    }
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;

                    SetState(AudioConstants.State.Retarder_Position0);
                }
            }

            // The cranking sound plays while the key is in Ignite and the running sound has not
            // started. It stops when the running sound starts or the key leaves Ignite.
            if (ignitionController.Status == IgnitionState.Ignite && ObjectUtil.IsNull(IgnitionOn))
            {
                if (ObjectUtil.IsNull(IgnitionIn))
                {
                    IgnitionIn = PlayEvent(ignitionInEvent, vehicleService.MainVehicle.Model3D);
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(IgnitionIn))
                {
                    StopEvent(IgnitionIn, true);
                    IgnitionIn = null;
                }
            }
        }

        void ChangeRetarder(DataBusObject obj)
        {
            // Data-bus values are ignored while the running sound is off, which keeps the retarder
            // at position 0.
            if (ObjectUtil.IsNull(IgnitionOn))
            {
                SetState(AudioConstants.State.Retarder_Position0);
                return;
            }

            SetRetarder((int)obj.Value);
        }

        /// <summary>
        /// Values 0 to 4 map to their own positions; any other value, for example 7 or -1, maps to
        /// Retarder_Position5.
        /// </summary>
        void SetRetarder(int value)
        {
            switch (value)
            {
                case 0:
                    SetState(AudioConstants.State.Retarder_Position0);
                    break;
                case 1:
                    SetState(AudioConstants.State.Retarder_Position1);
                    break;
                case 2:
                    SetState(AudioConstants.State.Retarder_Position2);
                    break;
                case 3:
                    SetState(AudioConstants.State.Retarder_Position3);
                    break;
                case 4:
                    SetState(AudioConstants.State.Retarder_Position4);
                    break;
                default:
                    SetState(AudioConstants.State.Retarder_Position5);
                    break;
            }
        }
        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn, true);
            StopEvent(ref IgnitionIn, true);
        }
    }
}

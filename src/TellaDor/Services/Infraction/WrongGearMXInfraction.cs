/*
 * Checks manual gear changes on the main vehicle, driven by Gear changes on the data bus. A change
 * is ignored for an automatic gearbox or a stopped engine. Selecting neutral with the clutch above
 * 0.2 sets a flag that clears 2 seconds later. While that flag is clear, a gear chosen with the
 * clutch below 0.2 fires an infraction if it is first or reverse, or if it is second or higher and
 * the engine RPM is outside 55 to 80 percent of MaxRPM.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class WrongGearMXInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// With the default 2500, the accepted band for gears 2 and up is 1375 to 2000 RPM.
        /// </summary>
        [SerializeField]
        private float MaxRPM = 2500;
        [Inject]
        protected IDataBusService databus;
        private IVehicleService vehicleService;
        private IEngine engine;
        private IGearbox gearbox;
        private float clutch;
        private int gear;
        private bool flag = false;
        private bool _infraction=false;


        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Engine and gearbox are fetched at injection, so the main vehicle's dynamics must
            // already exist then.
            engine = this.vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            gearbox = this.vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            this.enabled = false;
        }

        public override void Init()
        {
            databus.SubscribeOnChangeValue(DataBusKey.Gear, GearChanged);
            _initialized = true;
        }

        private void GearChanged(DataBusObject dataBusObject)
        {
            // Cleared on every gear change, so IsInfringing reflects only the latest change.
            _infraction = false;
            if (gearbox.IsAutomatic() || !engine.IsWorking())
                return;

            gear = (int)dataBusObject.Value;
            if (!_initialized)
                return;

            clutch = databus.Read<float>(DataBusKey.ClutchPedal);

            if (gear == 0)
            {
                // Neutral with the clutch above 0.2 sets the flag; neutral with it at or below 0.2
                // clears it.
                if (clutch > 0.2f)
                {
                   flag = true;
                   // Invoke by method name calls WaitInfraction after 2 s, which clears the flag.
                   // Until then, no gear selection is checked.
                   this.Invoke("WaitInfraction", 2f);
                }else
                {
                    flag = false;
                }
            }else
            {
                if (clutch < 0.2f && !flag)
                {
                    if (gear == 1 || gear < 0)
                    {
                        FireInfractionEvent();
                        _infraction = true;
                    }

                    if (gear >= 2)
                    {
                        // With MaxRPM 2500, third gear at 1300 RPM or at 2100 RPM fires, while
                        // 1800 RPM does not.
                        if (engine.Rpm() < MaxRPM * 0.55f || engine.Rpm() > MaxRPM * 0.8f)
                        {
                            FireInfractionEvent();
                            _infraction = true;
                        }
                    }
                }
            }
        }

        private void WaitInfraction()
        {
            flag = false;
        }

        public override void Dispose()
        {
            if(_initialized)
                databus.UnsubscribeOnChangeValue(DataBusKey.Gear, GearChanged);
            base.Dispose();
        }

        public override bool IsInfringing()
        {
            return _infraction;
        }
    }
}

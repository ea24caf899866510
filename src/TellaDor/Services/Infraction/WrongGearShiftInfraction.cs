/*
 * Fires an infraction when the manual gearbox is put into a gear with the clutch level at or below
 * a 0.2 tolerance. It follows the gear, engine-running and automatic-gearbox values on the data
 * bus: it reads their current values once, then subscribes to changes. If the vehicle service is
 * not ready yet, subscription waits for it. Each gear value runs ChekGearChange, which skips
 * automatic gearboxes and stopped engines, handles neutral through a short-lived flag, and
 * otherwise checks the clutch level just read.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class WrongGearShiftInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// A clutch level at or below this counts as not pressed, e.g. 0.15 and 0.2 infringe and
        /// 0.25 does not.
        /// </summary>
        private const float Tolerance = 0.2f;
        private IVehicleService _vehicleService;
        private IDataBusService _databus;
        /// <summary>
        /// Prevents subscribing twice and unsubscribing when nothing is subscribed.
        /// </summary>
        private bool _isSubscribedToBus;
        private bool _isWorking;
        private bool _isAutomatic;
        private int _currentGear;
        private float _clutchLevel;
        private bool _isInfringing;
        private bool _flag = false;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService)
        {
            _vehicleService = vehicleService;
            _databus = dataBusService;
        }

        public override void Init()
        {
            // If the vehicle service is already ready, subscription happens now; otherwise it
            // waits for OnServiceReady.
            if (_vehicleService.IsServiceReady)
            {
                SubscribeToBus();
            }
            else
            {
                _vehicleService.OnServiceReady += OnVehicleReady;
            }
        }

        private void OnVehicleReady(IService service)
        {
            // The handler is removed first, so it runs only once.
            _vehicleService.OnServiceReady -= OnVehicleReady;
            SubscribeToBus();
            _initialized = true;
        }

        private void SubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(_databus) && !_isSubscribedToBus)
            {
                DataBusObject dataBusObject;
                // Reading Gear calls ChekGearChange right away, before the engine and gearbox
                // values below are read. On a first subscription, _isWorking is still false, so
                // that check returns early.
                if (_databus.TryRead(DataBusKey.Gear, out dataBusObject))
                {
                    SetCurrentGear(dataBusObject);
                }

                if (_databus.TryRead(DataBusKey.EngineRunning, out dataBusObject))
                {
                    IsWorking(dataBusObject);
                }

                if (_databus.TryRead(DataBusKey.IsAutomatic, out dataBusObject))
                {
                    IsAutomatic(dataBusObject);
                }

                _databus.SubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);
                _isSubscribedToBus = true;
            }
        }

        private void UnsubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(_databus) && _isSubscribedToBus)
            {
                _databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);
                _isSubscribedToBus = false;
            }
        }


        private void IsAutomatic(DataBusObject obj)
        {
            // A null object leaves the stored value unchanged.
            if (ObjectUtil.IsNotNull(obj))
            {
                _isAutomatic = (bool) obj.Value;
            }
        }

        private void IsWorking(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _isWorking = (bool) obj.Value;
            }
        }

        private void SetCurrentGear(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _currentGear = (int) obj.Value;
            }
            // Runs even when obj is null, and then uses the previously stored gear.
            ChekGearChange();
        }

        public void ChekGearChange()
        {
            // Cleared first, so the early return and the neutral path leave IsInfringing false.
            _isInfringing = false;
            if (_isAutomatic || !_isWorking)
                return;

            // The clutch is read only at the moment of a gear change, not continuously.
            _clutchLevel = _databus.Read<float>(DataBusKey.ClutchPedal);

            if (_currentGear == 0)
            {
                // Neutral with the clutch pressed clears the pending flag. Neutral with the
                // clutch released sets _flag and schedules its expiry in 2 s.
                if (_clutchLevel > Tolerance)
                {
                    _flag = false;
                }else
                {
                    _flag = true;
                    this.Invoke("WaitInfraction", 2f);
                }
            }else
                CheckInfraction();
        }

        private void CheckInfraction()
        {
            _flag = false;
            // The clutch level read during the last gear change is used.
            _isInfringing = (_clutchLevel <= Tolerance) ;
            if (_isInfringing)
            {
                FireInfractionEvent();
            }
        }

        private void WaitInfraction()
        {
            // Runs 2 s after neutral is selected with the clutch released, and clears the flag set
            // then.
            if (_flag)
            {
                _flag = false;
            }
        }


        public override void Dispose()
        {
            // Removes the bus subscriptions only if they were made.
            UnsubscribeToBus();
            base.Dispose();
        }

        public override bool IsInfringing()
        {
            return _isInfringing;
        }
    }
}

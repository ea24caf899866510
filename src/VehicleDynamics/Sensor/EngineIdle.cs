/*
 * Classifies the engine state from throttle and speed while the engine-working channel reads 1.
 * Any positive throttle clears both flags. Zero throttle above speed 1 sets hasIntertia, and zero
 * throttle at or below 1 sets isIdling. When the channel is not 1, both flags keep their last
 * values.
 */
namespace VehicleDynamics.Sensor {
    using UnityEngine;
    using VehiclePhysics;
    using NorvoVia;

    [System.Serializable]
    public class EngineIdle : ISensor, IVehicleReliant {
        VehiclePhysics.VehicleBase _vehicleBase;
        bool checkIt = true;

        IVehicleThrotle throtle;
        public bool isIdling;
        public bool hasIntertia;

        public void SetVehicle(Vehicle vehicle) {
            throtle = vehicle.GetInteriorComponent<IVehicleThrotle>();
            _vehicleBase = vehicle.VehicleBase;
        }

        public void Sample() {
            if (_vehicleBase.data.Get(Channel.Vehicle, VehicleData.EngineWorking) == 1) {
                int value = throtle.GetThrotle();
                CheckThrotle(value);
            }
        }

        void CheckThrotle(int value) {
            checkIt = value > 0;

            if (checkIt) {
                isIdling = false;
                hasIntertia = false;
                return;
            }

            if (_vehicleBase.speed > 1f) {
                isIdling = false;
                hasIntertia = true;
            }
            else {
                isIdling = true;
                hasIntertia = false;
            }
        }
    }
}

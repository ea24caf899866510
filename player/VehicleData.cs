using UnityEngine;
using VehicleDatabase.DataModel;

namespace Player
{
    /// <summary>
    /// The vehicle database asset that the VehicleDatabaseService prefab held (its DataModelManager's serialized user
    /// data): the user vehicle that the exercise template's VEHICLE_TYPE names, under its menu key, on its motor vehicle.
    /// </summary>
    public static class VehicleData
    {
        public const string TruckMenuKey = "TRUCK_R440";

        public static DataModelManager Manager(GameObject prefab)
        {
            DataModelManager manager = prefab.GetComponent<DataModelManager>();
            if (manager == null)
            {
                return null;
            }

            UserData data = new UserData();
            MotorVehicle truck = new MotorVehicle { id = 1, name = "Truck Scania R440" };
            data.motorVehicles.Add(truck);
            data.userVehicles.Add(new UserVehicle { id = 1, name = "Truck Scania R440", key = TruckMenuKey, motorVehicleId = truck.id });
            manager.userData = data;
            return manager;
        }
    }
}

/*
 * Serializable DatabaseCollection subclasses, one for each vehicle item type. Only
 * UserVehicleCollection adds behaviour: it copies each new item's generated unique name into its
 * key, and it looks items up by that key.
 */
using System;
using System.Linq;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VehicleCollection : DatabaseCollection<Vehicle> { }

    [Serializable]
    public class MotorVehicleCollection : DatabaseCollection<MotorVehicle> { }

    [Serializable]
    public class TrailerCollection : DatabaseCollection<Trailer> { }
    
    [Serializable]
    public class UserVehicleCollection : DatabaseCollection<UserVehicle> 
    {
        public override UserVehicle Create()
        {
            UserVehicle userVehicle = base.Create();
            userVehicle.key = userVehicle.name;
            return userVehicle;
        }

        public UserVehicle GetByMenuKey(string menuKey)
        {
            return this.FirstOrDefault(us => us.key == menuKey);
        }
    }
}

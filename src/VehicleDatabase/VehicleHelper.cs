using VehicleDatabase.DataModel;
using VehicleDynamics;

namespace VehicleDatabase
{
    /// <summary>
    /// Wrap the database item classes (UserVehicle, MotorVehicle and Trailer) to manage the various components that make up the complete installation
    /// </summary>
    public abstract class VehicleHelper
    {
        /// <summary>
        /// Set by each subclass in Init. Every member below requires Init to have run first.
        /// </summary>
        protected ItemWithVariables item;
        public abstract void Init(UserData userData, int id);
        
        public int Id => item.id;

        public bool IsBus()
        {
            // This checks ExistsId(1) and not Exists(1), unlike the other slots.
            return item.values.ExistsId(1);
        }
        
        public SerializedSettings SerializedSettings => item.values.Exists(2)? item.values.ReadObject(2) as SerializedSettings: null;
    }
}

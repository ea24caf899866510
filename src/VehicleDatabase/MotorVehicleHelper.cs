using VehicleDatabase.DataModel;

namespace VehicleDatabase
{
    /// <summary>
    /// Wrap the MotorVehicle class to manage its components
    /// </summary>
    public class MotorVehicleHelper : VehicleHelper
    {
        public MotorVehicle MotorVehicle { get; private set;}

        /// <summary>
        /// If the id is not found, MotorVehicle and item are both null, and later reads through
        /// item will throw.
        /// </summary>
        public override void Init(UserData userData, int id)
        {
            MotorVehicle = userData.motorVehicles.GetById(id);
            item = MotorVehicle;
        }
    }
}

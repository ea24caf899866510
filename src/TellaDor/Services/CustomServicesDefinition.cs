using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Asset attached to a vehicle in the vehicle database naming the service implementations that
    /// replace the default ones for that vehicle. The installers use a prefab or type that is set
    /// and keep their default where it is left empty.
    /// </summary>
    public class CustomServicesDefinition : ScriptableObject
    {
        /// <summary>
        /// Prefab holding the vehicle service (an IVehicleService component).
        /// </summary>
        public GameObject VehicleServiceImpl;

        /// <summary>
        /// Prefab holding the traffic service (an ITrafficService component).
        /// </summary>
        public GameObject TrafficServiceImpl;

        /// <summary>
        /// Prefab holding the traffic vehicle factory service.
        /// </summary>
        public GameObject TrafficVehicleFactoryImpl;

        /// <summary>
        /// Assembly-qualified name of the rear-view service type, resolved with Type.GetType.
        /// </summary>
        public string RearviewServiceImpl;
    }
}

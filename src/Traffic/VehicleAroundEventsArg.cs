using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// A traffic vehicle near the user's vehicle, as the traffic service reports it: the vehicle,
    /// its kind and its distance.
    /// </summary>
    public class VehicleAroundEventsArg
    {
        public GameObject Vehicle { get; private set; }
        public TVehicleType VehicleType { get; private set; }
        public float Distance { get; private set; }

        public VehicleAroundEventsArg(GameObject vehicle, TVehicleType vehicleType, float distance)
        {
            Vehicle = vehicle;
            VehicleType = vehicleType;
            Distance = distance;
        }
    }
}

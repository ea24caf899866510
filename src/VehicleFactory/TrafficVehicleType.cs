/*
 * Tags a vehicle with its id and reports it as an emergency vehicle when that id's number is 10,
 * 11 or 12.
 */
using UnityEngine;

namespace VehicleFactory
{
    public class TrafficVehicleType : MonoBehaviour
    {
        public TrafficVehicleInfo.Id VehicleInfo;
        public bool IsEmergencyVehicle()
        {
			return System.Enum.IsDefined(typeof(TrafficVehicleInfo.EmergencyVehicles), VehicleInfo.GetHashCode());
		}
    }
}

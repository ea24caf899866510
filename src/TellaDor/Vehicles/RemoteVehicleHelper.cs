/*
 * Holds a remote vehicle's transform, its graphic object and a list of breakdown ids, and exposes
 * them through read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.Breakdown;
using Object = UnityEngine.Object;

namespace TellaDor.Vehicles {
    public class RemoteVehicleHelper : IRemoteVehicleHelper {
        public Transform Transform => remoteTransform;
        public Vector3 Position => remoteTransform.position;
        public Quaternion Rotation => remoteTransform.rotation;
        public GameObject GraphicVehicle => _graphicVehicle;
        public List<Id> VehicleBreakdownsList => _vehicleBreakdownList;

        private readonly Transform remoteTransform;
        private readonly GameObject _graphicVehicle;
        private readonly List<Id> _vehicleBreakdownList;

        /// <summary>
        /// The list is stored by reference, so later changes made by the caller show through
        /// VehicleBreakdownsList.
        /// </summary>
        public RemoteVehicleHelper(Transform remote, GameObject graphic, List<Id> vehicleBreakdownList) {
            remoteTransform = remote;
            _graphicVehicle = graphic;
            _vehicleBreakdownList = vehicleBreakdownList;
        }
        /// <summary>
        /// Searches only the graphic object itself, not its children.
        /// </summary>
        public T GetComponentInGraphicVehicle<T>() {
            return _graphicVehicle.GetComponent<T>();
        }
    }
}

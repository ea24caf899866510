/*
 * Declares the serializable sets of pieces that make up each kind of vehicle; each set carries a
 * name and id from BaseVehiclePieceCollection. UserVehiclePieceCollection holds only the external
 * camera pivots. VehiclePieceCollection adds the parts shared by motor vehicles and trailers, and
 * the motor and trailer subclasses each add their own parts.
 */
using System;

using TellaDor.Services;

using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleFactory
{
    public abstract class BaseVehiclePieceCollection : GlobalPieceCollection
    {
        public string name;
        public int id;

        protected BaseVehiclePieceCollection() { }
    }

    [Serializable]
    public class UserVehiclePieceCollection : BaseVehiclePieceCollection
    {
        public VehiclePiece externalCameraPivotsPrefab;

        public UserVehiclePieceCollection() { }
    }

    [Serializable]
    public abstract class VehiclePieceCollection : BaseVehiclePieceCollection 
    {
        public VehiclePiece rootPrefab;
        public VehiclePiece physicsPrefab;
        public VehiclePiece model3DPrefab;
        public VehiclePiece cargoPrefab;
        public VehiclePiece behindJointPrefab;
        public VehiclePiece lightsPrefab;

        protected VehiclePieceCollection() { }
    }

    [Serializable]
    public class MotorVehiclePieceCollection : VehiclePieceCollection
    {
        public VehiclePiece fuelTankPrefab;
        public VehiclePiece perceptionPrefab;
        public VehiclePiece cameraPivotPrefab;
        public VehiclePiece rearviewPivotsPrefab;
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old field name rainPrefab still load into
        /// windshieldPrefab.
        /// </summary>
        [FormerlySerializedAs("rainPrefab")]
        public VehiclePiece windshieldPrefab;
        public VehiclePiece piDrivingCameraPivotPrefab;
        public VehiclePiece gadget0Prefab;
        public VehiclePiece gadget1Prefab;

        public MotorVehiclePieceCollection() { }
    }

    [Serializable]
    public class TrailerPieceCollection : VehiclePieceCollection
    {
        /// <summary>
        /// The trailer's own joint piece, alongside the behindJointPrefab inherited from
        /// VehiclePieceCollection.
        /// </summary>
        public VehiclePiece frontJointPrefab;
   
        public TrailerPieceCollection() { }
    }

}

/*
 * Abstract factory for motor vehicles and trailers. It serves the root, physics, graphics, cargo,
 * rear joint and lights pieces from a VehiclePieceCollection, each through that piece's Get. The
 * lights accessor can return null, so callers must handle a vehicle without lights.
 */
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
    public abstract class VehicleFactory : BaseVehicleFactory
    {
        /// <summary>
        /// The same collection passed to the base, stored with its concrete type for typed piece
        /// access.
        /// </summary>
        private VehiclePieceCollection vehiclePieceCollection;

        #region Constructor

        protected VehicleFactory(VehiclePieceCollection pieceCollection, ParsedSettings parsedSettings, VehicleDynamics.SerializedSettings serializedSettings,
            DiContainer container) : base(pieceCollection, parsedSettings, serializedSettings, container)
        {
            vehiclePieceCollection = pieceCollection;
        }

        protected VehicleFactory(VehiclePieceCollection pieceCollection, DiContainer container) : base(pieceCollection, container)
        {
            vehiclePieceCollection = pieceCollection;
        }

        #endregion

        #region API

        public TellaDor.Vehicles.BaseUserVehicle InstantiateRoot()
        {
            return vehiclePieceCollection.rootPrefab.Get<TellaDor.Vehicles.BaseUserVehicle>();
        }

        public VPPIntegration InstantiatePhysics()
        {
            return vehiclePieceCollection.physicsPrefab.Get<VPPIntegration>();
        }

        public GameObject InstantiateGraphics()
        {
            return vehiclePieceCollection.model3DPrefab.Get<GameObject>();
        }

        public VehicleDynamics.CargoManager InstantiateCargo()
        {
            return vehiclePieceCollection.cargoPrefab.Get<VehicleDynamics.CargoManager>();
        }

        public JointDescriptor InstantiateBehindJoint()
        {
            return vehiclePieceCollection.behindJointPrefab.Get<JointDescriptor>();
        }

        public VehicleLightsDescriptor InstantiateLights()
        {
            // When the lights piece's instantiateFrom is None, Get is not called and null is
            // returned.
            if (vehiclePieceCollection.lightsPrefab.instantiateFrom == VehiclePiece.InstantiateFrom.None)
                return null;

            return vehiclePieceCollection.lightsPrefab.Get<VehicleLightsDescriptor>();
        }
        #endregion
    }
}

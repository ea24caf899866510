/*
 * Factory for user vehicles that inherits BaseVehicleFactory directly, not VehicleFactory. Besides
 * the base members it only adds external camera pivots. Its two constructors mirror the base ones,
 * so the short constructor gives default ParsedSettings.
 */
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
    public class UserVehicleFactory : BaseVehicleFactory
    {
        /// <summary>
        /// Stored with its concrete type so the external camera pivot piece can be reached.
        /// </summary>
        private UserVehiclePieceCollection userVehiclePieceCollection;

        public UserVehicleFactory(UserVehiclePieceCollection basePieceCollection, ParsedSettings parsedSettings, VehicleDynamics.SerializedSettings serializedSettings,
            DiContainer container) : base(basePieceCollection, parsedSettings, serializedSettings, container)
        {
            userVehiclePieceCollection = basePieceCollection;
        }

        public UserVehicleFactory(UserVehiclePieceCollection basePieceCollection, DiContainer container) : base(basePieceCollection, container)
        {
            userVehiclePieceCollection = basePieceCollection;
        }

        #region API

        public GameObject IntantiateExternalCameraPivots()
        {
            return userVehiclePieceCollection.externalCameraPivotsPrefab.Get<GameObject>();
        }

        #endregion
    }
}

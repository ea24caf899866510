/*
 * Holds inspector lists of piece collections for user vehicles, motor vehicles and trailers, and
 * finds an entry in any of them by its id through one generic lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VehicleFactory
{
    public class VehiclePiecesCollection : MonoBehaviour
    {
        [SerializeField]
        private List<UserVehiclePieceCollection> userVehicles;

        [SerializeField]
        private List<MotorVehiclePieceCollection> motorVehicles;

        [SerializeField]
        private List<TrailerPieceCollection> trailers;

        public List<UserVehiclePieceCollection> UserVehicles { get => userVehicles; set => userVehicles = value; }
        public List<MotorVehiclePieceCollection> MotorVehicles { get => motorVehicles; set => motorVehicles = value; }
        public List<TrailerPieceCollection> Trailers { get => trailers; set => trailers = value; }

        public UserVehiclePieceCollection GetUserVehiclePieceCollection(int id)
        {
            return GetPieceCollectionById(userVehicles, id);
        }

        public MotorVehiclePieceCollection GetMotorVehiclePieceCollection(int id)
        {
            return GetPieceCollectionById(motorVehicles, id);
        }

        public TrailerPieceCollection GetTrailerPieceCollection(int id)
        {
            return GetPieceCollectionById(trailers, id);
        }

        private T GetPieceCollectionById<T>(List<T> pieceCollections, int id) where T : BaseVehiclePieceCollection
        {
            // First returns the earliest match, so with duplicate ids the later entries are never
            // found. No match throws InvalidOperationException, and a null list throws
            // ArgumentNullException.
            return pieceCollections.First(element =>element.id == id);
        }
    }
}

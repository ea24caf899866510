using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Exceptions;
using TellaDor.Services;

namespace VehicleFactory
{
    /// <summary>
    /// Basically, this is a list that holds the instances purposed to be used as references to vehivle pieces.
    /// Each piece is added to the amount of vehicle pieces at the moment of instancing the vehicle. The pieces
    /// are not loaded at the moment of initialization of the vehicle parser. These are load on demand after the 
    /// vehicle prefab is already loaded or the reference to spawn service is already assigned.
    /// </summary>
    public abstract class GlobalPieceCollection : IEnumerable<VehiclePiece>
    {
        /// <summary>
        /// Keyed by field name, so each name given to GetPieceByName must match a piece field
        /// declared on the subclass.
        /// </summary>
        protected Dictionary<string, VehiclePiece> allPieces;
        protected List<VehiclePiece> remainingPiecesToBeLoaded;
        
        protected Action onAllPiecesLoaded;

        public void Setup(IGameObjectCreationService gameObjectCreationService, Action onAllPiecesLoaded)
        {
            RegisterAllPieces();
            // Filled before loading starts so pieces that load at once during the loop are already
            // tracked.
            remainingPiecesToBeLoaded = new List<VehiclePiece>(allPieces.Values);            

            this.onAllPiecesLoaded = onAllPiecesLoaded;

            // A piece that throws stops the loop; the error logs which field held it before being
            // rethrown.
            foreach (var piece in allPieces.Values)
            {
                try
                {
                    piece.SetSpawnServiceAndLoad(gameObjectCreationService, OnPieceLoaded);
                }
                catch (JALTALORException jaltalorException)
                {
                    GetExtendedInfoAndThrow(jaltalorException, piece);                    
                }
            }
        }

        private void GetExtendedInfoAndThrow(JALTALORException jaltalorException, VehiclePiece piece)
        {
            FieldInfo fieldThatRaisedException = ReflectionUtils.GetFieldInfo<VehiclePiece>(this, piece);
            string className = fieldThatRaisedException.DeclaringType.Name;
            string fieldName = fieldThatRaisedException.Name;
            UnityEngine.Debug.LogError(string.Format("Field: {0} in {1}", fieldName, className));
            throw jaltalorException;
        }

        public void Dispose()
        {
            if (allPieces == null)
            {
                UnityEngine.Debug.LogWarning("Esta coleccion de piezas es nula ");
                return;
            }
            
            foreach (var piece in allPieces.Values)
            {
                piece.Dispose();
            }
        }

        /// <summary>
        /// Collects every piece-typed field of the subclass via reflection; a null field is kept as
        /// a null entry.
        /// </summary>
        protected virtual void RegisterAllPieces()
        {
            const BindingFlags refelctionFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
            Type pieceType = typeof(VehiclePiece);

            allPieces =
                GetType()
                    .GetFields(refelctionFlags)
                    .Where(field => pieceType.IsAssignableFrom(field.FieldType))
                    .ToDictionary(field => field.Name, field => field.GetValue(this) as VehiclePiece);
        }

        private void OnPieceLoaded(VehiclePiece piece)
        {
            // Repeat reports of the same piece are ignored.
            if (remainingPiecesToBeLoaded.Contains(piece)) remainingPiecesToBeLoaded.Remove(piece);
            
            // Fires once the last piece reports; a later repeat report would fire it again.
            if(remainingPiecesToBeLoaded.Count <= 0 && onAllPiecesLoaded.IsNotNull())
                onAllPiecesLoaded();
        }

        public bool IsLoaded()
        {
            // With no pieces registered this reports not loaded rather than loaded.
            if (allPieces.IsNotNull() && allPieces.Values.Any())
            {
                return allPieces.Values.All(piece => piece.IsLoaded());
            }

            return false;
        }

        public VehiclePiece GetPieceByName(string pieceName)
        {
            // Throws when no piece field has this name.
            return allPieces[pieceName];
        }

        public IEnumerator<VehiclePiece> GetEnumerator()
        {
            return allPieces.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

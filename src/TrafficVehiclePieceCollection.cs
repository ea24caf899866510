/*
 * Serializable set of prefab pieces for one traffic vehicle id, which loads all its pieces and
 * notifies a callback when the last one finishes. Setup registers pieces in the base class, builds
 * a pending list from them, stores the callback and starts loading each piece. OnPieceLoaded
 * removes each finished piece from the pending list and invokes the callback once the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleFactory;
using TellaDor.Services;

[Serializable]
public class TrafficVehiclePieceCollection: GlobalPieceCollection
{
    [SerializeField] private TrafficVehicleInfo.Id _id;
    [SerializeField] protected VehiclePiece _rootPrefab;
    [SerializeField] protected VehiclePiece _physicsPrefab;
    [SerializeField] protected VehiclePiece _model3DPrefab;

    public TrafficVehicleInfo.Id Id { get => _id; }
    public VehiclePiece RootPrefab { get => _rootPrefab; }
    public VehiclePiece PhysicsPrefab { get => _physicsPrefab; }
    public VehiclePiece Model3DPrefab { get => _model3DPrefab; }

    private Action<TrafficVehiclePieceCollection> onVehicleLoaded;

    public void Setup(IGameObjectCreationService gameObjectCreationService, Action<TrafficVehiclePieceCollection> onVehicleLoaded)
    {
        RegisterAllPieces();
        // The pending list is filled before any load starts, so a piece that finishes during the
        // loop below is already tracked.
        remainingPiecesToBeLoaded = new List<VehiclePiece>(allPieces.Values);
        this.onVehicleLoaded = onVehicleLoaded;

        foreach (VehiclePiece piece in allPieces.Values)
        {
            piece.SetSpawnServiceAndLoad(gameObjectCreationService, OnPieceLoaded);
        }
    }

    private void OnPieceLoaded(VehiclePiece piece)
    {
        if (remainingPiecesToBeLoaded.Contains(piece))
        {
            remainingPiecesToBeLoaded.Remove(piece);
        }

        // When no pieces are registered, no load callback arrives and onVehicleLoaded is never
        // invoked.
        if (remainingPiecesToBeLoaded.Count <= 0 && ObjectUtil.IsNotNull(onVehicleLoaded))
        {
            onVehicleLoaded(this);
        }
    }
}

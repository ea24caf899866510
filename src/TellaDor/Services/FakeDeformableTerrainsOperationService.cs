/*
 * Stands in for the deformable-terrain operations service without any terrain behaviour. Most
 * members exist twice: a public one used when the caller holds the concrete type, and an explicit
 * interface one used when it holds IService, ISceneService or
 * IDeformableTerrainsOperationsService, and the two often differ. Through the concrete type the
 * service reports a fixed name, is ready at once, raises OnServiceReady from InitializeInScene and
 * returns a null cargo manager. Through the interfaces nearly every call or subscription throws or
 * is ignored.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.DeformableTerrains;

namespace TellaDor.Services
{
    public class FakeDeformableTerrainsOperationService :IDeformableTerrainsOperationsService
    {
        /// <summary>
        /// Reached only through an IService reference; callers holding the concrete type get the
        /// public ServiceName further down instead, so the two answers differ.
        /// </summary>
        string IService.ServiceName
        {
            get { throw new NotImplementedException(); }
        }

        bool IService.IsServiceReady
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Field-like event raised by public InitializeInScene. Handlers added through IService go
        /// to the explicit event below instead, whose empty accessors drop them, so they are never
        /// called.
        /// </summary>
        public event ServiceReady OnServiceReady;
        event ServiceReady IService.OnServiceReady
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Even on the concrete type, adding or removing a handler throws NotSupportedException
        /// rather than storing it.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        event ServiceInitializationFailed IService.OnServiceFailed
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Fixed string returned to concrete-type callers; it is not derived from the class name.
        /// </summary>
        public string ServiceName => "FakeMiningOperationService";

        /// <summary>
        /// Always true, so concrete-type callers never need to wait for OnServiceReady.
        /// </summary>
        public bool IsServiceReady => true;

        /// <summary>
        /// Handlers stored here are never invoked in this class; interface subscriptions use the
        /// explicit event below instead.
        /// </summary>
        public event Action IsVehiclePoolReady;

        event Action IDeformableTerrainsOperationsService.IsVehiclePoolReady
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        public event EventHandler<DeformableTerrainService.TileModifiedEventArgs> TileModifiedTerrain;

        event EventHandler<DeformableTerrainService.TileModifiedEventArgs> IDeformableTerrainsOperationsService.TileModifiedTerrain
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Ignores the configuration and notifies only handlers added through the public event,
        /// passing this instance; with none, the null-conditional call does nothing. Interface
        /// callers reach the explicit ISceneService version further down.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) 
        {
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            throw new NotImplementedException();
        }

        public void OnExerciseEndInScene()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Concrete-type callers get null here, while the same call through
        /// IDeformableTerrainsOperationsService goes to the explicit method that throws.
        /// </summary>
        public ISceneryCargoManager GetCargoManager()
        {
            return null;
        }

        public TSTrafficAI SpawnCargoDumper(int laneindex)
        {
            throw new NotImplementedException();
        }

        public void DisableDumper(object sender)
        {
            throw new NotImplementedException();
        }

        public void NetNotifyMeshTileModified(int zoneid, int tileindex)
        {
            throw new NotImplementedException();
        }

        public void ApplyNetMessageDataToTerrain(int zoneID, int[] compressedData)
        {
            throw new NotImplementedException();
        }

        public void ApplyNetMessageDataToParticles(ParticlesData data)
        {
            throw new NotImplementedException();
        }

        public void RestoreTerrainInitialStatus()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only an explicit implementation exists for this event, so there is no concrete-type way
        /// to subscribe to it.
        /// </summary>
        event EventHandler<ParticlesData> IDeformableTerrainsOperationsService.Replay_ParticlesModify
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        public void NotifyTileModified(int zoneid, int tileindex)
        {
            throw new NotImplementedException();
        }

        public void RegisterTerrain(DeformableTerrain terrain)
        {
            throw new NotImplementedException();
        }

        public void UnregisterTerrain(DeformableTerrain terrain)
        {
            throw new NotImplementedException();
        }

        public void RegisterTerrainModifier(TerrainModifier modifier)
        {
            throw new NotImplementedException();
        }

        public void UnregisterTerrainModifier(TerrainModifier modifier)
        {
            throw new NotImplementedException();
        }

        public List<LoadCycle> GetLoadCycles()
        {
            throw new NotImplementedException();
        }

        ISceneryCargoManager IDeformableTerrainsOperationsService.GetCargoManager()
        {
            throw new NotImplementedException();
        }

        TSTrafficAI IDeformableTerrainsOperationsService.SpawnCargoDumper(int laneindex)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.DisableDumper(object sender)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.NetNotifyMeshTileModified(int zoneid, int tileindex)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.ApplyReplayMessageDataToTerrain(int zoneID, int[] compressedData)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.ApplyReplayMessageDataToParticles(ParticlesData data)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.RestoreTerrainInitialStatus()
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.ResetParticlesData()
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.ParticlesPause(bool enable)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.NotifyTileModified(int zoneid, int tileindex)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.RegisterTerrain(DeformableTerrain terrain)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike the explicit methods around it, this one returns without effect, so unregistering
        /// a terrain through the interface completes silently.
        /// </summary>
        void IDeformableTerrainsOperationsService.UnregisterTerrain(DeformableTerrain terrain)
        {
        }

        void IDeformableTerrainsOperationsService.RegisterTerrainModifier(TerrainModifier modifier)
        {
            throw new NotImplementedException();
        }

        void IDeformableTerrainsOperationsService.UnregisterTerrainModifier(TerrainModifier modifier)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Interface-typed scene setup lands here rather than in the public InitializeInScene, so
        /// OnServiceReady is not raised on this path.
        /// </summary>
        void ISceneService.InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            throw new NotImplementedException();
        }

        void ISceneService.FinalizeInScene()
        {
            throw new NotImplementedException();
        }

        void ISceneService.OnExerciseEndInScene()
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Declares the scene service that tracks deformable terrains and their modifiers through paired
 * register and unregister calls, and that reports tile changes by zone id and tile index. It
 * applies replayed terrain and particle data back onto the scene and can restore the terrain's
 * initial state. It also exposes the cargo manager, dumper spawning by lane index, and the load
 * cycle list.
 */
using System;
using System.Collections.Generic;

using TellaDor.Services.DeformableTerrains;

namespace TellaDor.Services
{
	public interface IDeformableTerrainsOperationsService : ISceneService
	{
		ISceneryCargoManager GetCargoManager();
		TSTrafficAI SpawnCargoDumper(int laneindex);
		void DisableDumper(object sender);

		void NotifyTileModified(int zoneid, int tileindex);

		void NetNotifyMeshTileModified(int zoneid, int tileindex);
		void ApplyReplayMessageDataToTerrain(int zoneID, int[] compressedData);
		void ApplyReplayMessageDataToParticles(ParticlesData data);
		void RestoreTerrainInitialStatus();
		void ResetParticlesData();
		void ParticlesPause(bool enable);

		event Action IsVehiclePoolReady;
		event EventHandler<DeformableTerrainService.TileModifiedEventArgs> TileModifiedTerrain;
		event EventHandler<ParticlesData> Replay_ParticlesModify;

		void RegisterTerrain(DeformableTerrain terrain);
		void UnregisterTerrain(DeformableTerrain terrain);

		void RegisterTerrainModifier(TerrainModifier modifier);
		void UnregisterTerrainModifier(TerrainModifier modifier);

		List<LoadCycle> GetLoadCycles();

	}
}

using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Places the user vehicle at spawn points; the Net methods send the request over the network.
    /// </summary>
    public interface IVehicleSpawnerService : ISceneService
    {
        void RequestSpawn();
        void RequestSpawnAt(int index);
        void RequestSpawnAt(Vector3 position, Quaternion rotation);
        /// <summary>
        /// Uses the spawn point nearest the current vehicle position.
        /// </summary>
        void SpawnToTheNearestPoint();

        /// <summary>
        /// Repositions user vehicle to the current spawnpoint at the closest possible distance relative to current RP
        /// </summary>
        /// <param name="distance">Distance between current user spawnpoint and the desired spawn location/RP</param>
        void NetRequestSpawnAtDistance(float distance);

        /// <summary>
        /// Network form of RequestSpawnAt with an explicit pose.
        /// </summary>
        void NetRequestSpawnAt(Vector3 position, Quaternion rotation);
    }
}

/*
 * Spawn point service that registers zones and training-manager spawn points. It returns
 * descriptors for the current, next, indexed, default or nearest-to-a-transform spawn point, and
 * TM spawn points by index or name.
 */
using TrainingManager;
using UnityEngine;

namespace TellaDor.Services
{
    public interface ISpawnPointService : ISceneService
    {

        SpawnPointDescriptor CurrentSpawnPoint { get; }
        void RegisterZone(SpawnZoneDescriptor zone);
        void RegisterTrainingManagerSpawnPoint(TMSpawnPoint spawnPoint);
        SpawnPointDescriptor NextSpawnPoint();
        SpawnPointDescriptor GetSpawnPointByIndex(int id);
        SpawnPointDescriptor GetSpawnPointDefault();
        SpawnPointDescriptor NearestSpawnPoint(Transform target);
        TMSpawnPoint GetTmSpawnPointByIndex(int id);
        TMSpawnPoint GetTmSpawnPointByName(string name);
    }
}

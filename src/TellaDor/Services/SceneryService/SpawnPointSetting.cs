/*
 * Maps each circulation direction to a spawn point prefab through a serialized list of packages.
 * GetSpawnPointPrefab returns the prefab of the first package whose direction matches, or null, so
 * a repeated direction is shadowed by the earlier one. UpdateSetting refreshes every package's
 * Name from its direction.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable,CreateAssetMenu(fileName = "SpawnPointSetting.asset", menuName = "ScenerySetting/SpawnPoint Setting", order = 2000)]
    public class SpawnPointSetting : ScenerySetting
    {
        [SerializeField]
        private List<SpawnPointPackageSetting> _spawnPointSettings = new List<SpawnPointPackageSetting>();

        [Serializable]
        public class SpawnPointPackageSetting
        {
            [ReadOnly]
            public string Name;
            public EnvironmentParams.TCirculationDirection CirculationDirectionType;
            public GameObject SpawnPointPrefab;
            
            /// <summary>
            /// Name is recomputed only here, so after a direction edit it stays stale until
            /// UpdateSetting runs.
            /// </summary>
            public void UpdateName()
            {
                Name = $"{CirculationDirectionType}";
            }
        }
        
        public GameObject GetSpawnPointPrefab(EnvironmentParams.TCirculationDirection type)
        {
            foreach (var pgs in _spawnPointSettings)
            {
                if (pgs.CirculationDirectionType == type)
                {
                    return pgs.SpawnPointPrefab;
                }
            }
            return null;
        }
        
        public void UpdateSetting()
        {
            foreach (var psgs in _spawnPointSettings)
            {
                psgs.UpdateName();
            }
        }
    }
}

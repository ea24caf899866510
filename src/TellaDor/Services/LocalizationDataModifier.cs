/*
 * Groups the vegetation, traffic speed, terrain and circulation direction setting assets chosen
 * for one localization, each readable and replaceable through its property. GetSetting returns
 * whichever of them has the requested type. LocalizationDataSetting stores one instance per
 * localization.
 */
namespace TellaDor.Services
{
    using UnityEngine;

    [System.Serializable]
    public class LocalizationDataModifier
    {
        [SerializeField] private VegetationLocalizationSetting _vegetationLocalizationSetting;
        [SerializeField] private TrafficSpeedsSetting _trafficSpeedsSetting;
        [SerializeField] private TerrainLocalizationSetting _terrainSetting;
        /// <summary>
        /// Holds the circulation direction asset, exposed as SpawnPointSetting.
        /// </summary>
        [SerializeField] private CirculationDirectionSetting _spawnPointSetting;

        public VegetationLocalizationSetting VegetationLocalizationSetting
        {
            get
            {
                return _vegetationLocalizationSetting;
            }

            set
            {
                _vegetationLocalizationSetting = value;
            }
        }

        public TrafficSpeedsSetting TrafficSpeedsSetting
        {
            get
            {
                return _trafficSpeedsSetting;
            }

            set
            {
                _trafficSpeedsSetting = value;
            }
        }

        public TerrainLocalizationSetting TerrainSetting
        {
            get
            {
                return _terrainSetting;
            }

            set
            {
                _terrainSetting = value;
            }
        }

        public CirculationDirectionSetting SpawnPointSetting
        {
            get
            {
                return _spawnPointSetting;
            }

            set
            {
                _spawnPointSetting = value;
            }
        }

        /// <summary>
        /// Tests the fields in the order vegetation, traffic speeds, terrain, spawn point and
        /// returns the first whose object is a T, subclasses included. Unassigned fields fail the
        /// type test and are skipped. With only the terrain asset assigned, asking for
        /// TerrainLocalizationSetting passes the two empty fields and returns it. When nothing
        /// matches, the result is null.
        /// </summary>
        public T GetSetting<T>() where T : UnityEngine.ScriptableObject
        {
            if(_vegetationLocalizationSetting is T)
            {
               return _vegetationLocalizationSetting as T;
            }
            else if(_trafficSpeedsSetting is T)
            {
                return _trafficSpeedsSetting as T;
            }
            else if(_terrainSetting is T)
            {
                return _terrainSetting as T;
            }
            else if (_spawnPointSetting is T)
            {
                return _spawnPointSetting as T;
            }

            return default;
        }
    }
}

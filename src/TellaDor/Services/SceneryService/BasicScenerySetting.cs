/*
 * Scene-wide data asset for a scenery, registered by SceneryService and read through its
 * GetSetting. Its nested SceneryHeight holds a minimum and maximum that default to -55 and 55.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using TellaDor.Services.Infraction;

namespace TellaDor.Services.SceneryService
{
    [Serializable, CreateAssetMenu(fileName = "BasicScenerySetting.asset", menuName = "ScenerySetting/Basic ScenerySetting", order = 2000)]
    public class BasicScenerySetting : ScenerySetting
    {
        public AsphaltGroundType asphaltGround;
        public PhysicMaterial[] allowedGrounds;
        /// <summary>
        /// Defaults to 5000 on each axis when the asset is first created.
        /// </summary>
        public Vector3 unusedAssetsPosition = new Vector3(5000, 5000, 5000);
        public Vector3 SceneryCentre;
        [Tooltip("Half of the upper side of the scene.")]
        public float SceneryRadius;
        public InfractionFilter InfractionFilter;
        public SceneryHeight Height;
        public bool SceneryHasLake;

        /// <summary>
        /// Serializable so the min/max pair is edited inline within the owning asset.
        /// </summary>
        [Serializable]
        public class SceneryHeight
        {
            public float min = -55f;
            public float max = 55f;
        }
    }
}

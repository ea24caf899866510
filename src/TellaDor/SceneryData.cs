/*
 * Obsolete per-scene settings component. It holds the allowed ground physics materials, a traffic
 * spawner, the scene center and radius, an infraction filter, camera settings, a height range, a
 * distant position for unused assets and a forest flag.
 */
using InfractionFilter = TellaDor.Services.Infraction.InfractionFilter;
using UnityEngine;
using TellaDor.Services;

namespace TellaDor
{
    [System.Obsolete]
    public class SceneryData : MonoBehaviour
    {
        public PhysicMaterial[] allowedGrounds;
        public JALTALORTrafficSpawner trafficSpawner;
        public Vector3 SceneryCentre;
        [Tooltip("Half of the upper side of the scene.")]
        public float SceneryRadius;
        public InfractionFilter InfractionFilter;      
        public CameraSceneryData cameraSceneryData;
        public SceneryHeight Height;
        /// <summary>
        /// Defaults to 5000 on each axis.
        /// </summary>
        public Vector3 unusedAssetsPosition = new Vector3(5000, 5000, 5000);
        public bool IsForestScene = false;
    }
    /// <summary>
    /// One camera setting for each view, serialized inline into SceneryData.
    /// </summary>
    [System.Serializable]
    public class CameraSceneryData
    {
        public LogicCameraSetting SimulationCameraSetting;
        public LogicCameraSetting SimulationExternalCameraSetting;
        public LogicCameraSetting PICameraSetting;
        public LogicCameraSetting POCameraSetting;
        public LogicCameraSetting PIReplayDrivingCameraSetting;
        public LogicCameraSetting POReplayDrivingCameraSetting;
        public LogicCameraSetting VRCameraSetting;
        public LogicCameraSetting PassengerCameraSetting;
    }

    /// <summary>
    /// The height range defaults to -55 to 55.
    /// </summary>
    [System.Serializable]
    public class SceneryHeight
    {
        public float min = -55f;
        public float max = 55f;
    }

}

/*
 * Lists default scene objects and, per vehicle id, further objects plus an optional traffic
 * setting. On Awake it deactivates every listed object, leaving other code to turn on the ones
 * needed.
 */
using UnityEngine;

[System.Serializable]
public class LocalizedAssetsByVehicleDescriptor : MonoBehaviour
{
    [System.Serializable]
    public struct DefaulGameObjects
    {
        public GameObject[] sceneAssets;
    }

    [System.Serializable]
    public class VehicleId
    {
        [ConstPopup(typeof(VehicleDatabase.MenuKey))]
        public string userVehicleId;
        public GameObject[] sceneAssetsForVehicle;
        public bool overridesTrafficSetting;
        public TrafficSetting trafficSetting;
    }

    public DefaulGameObjects defaultGameObjects;
    public VehicleId[] vehicleIds;

    void Awake()
    {
        // Only when the default array is assigned; if it is null, the per-vehicle objects are left
        // untouched too.
        if (defaultGameObjects.sceneAssets != null)
        {
            foreach (var g in defaultGameObjects.sceneAssets)
            {
                g.SetActive(false);
            }

            // Expects vehicleIds, each entry's array and every element to be assigned; a null
            // anywhere here throws.
            foreach (var v in vehicleIds)
            {
                foreach (var g in v.sceneAssetsForVehicle)
                {
                    g.SetActive(false);
                }
            }
        }
    }
}

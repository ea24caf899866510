using UnityEngine;
using Zenject;

/// <summary>
/// Puts a vehicle's sound objects on it: each prefab is instantiated through the container (so
/// its audio managers are injected and register with the scene audio) as a child of the vehicle.
/// Returns false when there is nothing to create or no vehicle to put it on.
/// </summary>
public class VehicleSoundsFactory : IFactory<GameObject[], GameObject, bool>
{
    private readonly DiContainer _container;

    public VehicleSoundsFactory(DiContainer container)
    {
        _container = container;
    }

    public bool Create(GameObject[] soundPrefabs, GameObject vehicle)
    {
        if (soundPrefabs == null || vehicle == null)
        {
            return false;
        }

        foreach (GameObject prefab in soundPrefabs)
        {
            if (prefab != null)
            {
                _container.InstantiatePrefab(prefab, vehicle.transform);
            }
        }
        return true;
    }
}

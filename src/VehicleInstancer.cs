using UnityEngine;

/// <summary>
/// The easy way to instance a vehicle.
/// </summary>
public class VehicleInstancer : MonoBehaviour
{
    public GameObject vehiclePrefab;
    private void Start()
    {
        if (vehiclePrefab != null)
        {
            // Spawns the prefab once at this object's position and rotation.
            Instantiate(vehiclePrefab, transform.position, transform.rotation);
        }
    }
}

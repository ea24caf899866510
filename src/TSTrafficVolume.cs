using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The trigger callbacks need the BoxCollider; cars leaving the box are dropped from the section
/// list.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class TSTrafficVolume : MonoBehaviour
{
    public int maxAllowedCars = 10;
    
    // List containing the cars currently using the traffic section. Public only for debug purposes.
    public List<TSTrafficAI> carsOnThisSection = new List<TSTrafficAI>();
    
    
    // Remove the cars from the list
    void OnTriggerExit(Collider car)
    {
        // Only objects on the "Traffic Cars" layer are tracked; others passing through are
        // ignored.
        if (car.gameObject.layer == LayerMask.NameToLayer("Traffic Cars"))
        {
            carsOnThisSection.Remove(car.GetComponent<TSTrafficAI>());
        }
    }

}

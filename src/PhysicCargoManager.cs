/*
 * Keeps a particle detector's mass and a cargo container in step. Each detector mass change is
 * floored and written as cargo, so 42.7 becomes 42. When the container's ratio is set from
 * elsewhere, its cargo is pushed into the detector, and the next mass report is skipped once.
 */
using UnityEngine;
using TellaDor.Services.DeformableTerrains;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;


public class PhysicCargoManager : MonoBehaviour
{
    public CCargoContainer cargoContainer;
    public ParticleDetector detector;

    protected float mass;
    bool notifyNextVariation = true;
    
    protected virtual void Start()
    {
        detector.OnMassVariation += OnMassVariation;
        cargoContainer.OnSetRatioFromOthers += OnSetRatioFromOthers;  
            
    }

    private void OnDestroy()
    {
        detector.OnMassVariation -= OnMassVariation;
    }

    private void OnMassVariation(float value)
    {
        
		if (notifyNextVariation)
		{
            mass = Mathf.Floor(value);
            cargoContainer.SetCargo(mass);
        }
        else
		{
            notifyNextVariation = true;
        }

    }

    private void OnSetRatioFromOthers()
	{
        //When setting the cargo from outside, there could be a cargo registering that is overwriting the ratio
        float currentCargo = cargoContainer.GetCargo();
        detector.SetMass(currentCargo);
        notifyNextVariation = false;
    }

}

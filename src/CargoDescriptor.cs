/*
 * Shows the cargo load by activating a share of optional game objects that follows the vehicle's
 * cargo fill level. Once the vehicle is ready, it hooks the cargo's load-change event. It also
 * instantiates material descriptor templates in simulation mode and refreshes the display.
 * OnDestroy unhooks the event again.
 */
using VehicleDynamics;
using TellaDor.Graphics;
using UnityEngine;
using TellaDor.SimulatorModes;
using Zenject;

public class CargoDescriptor: OptionalGameObjectsDescriptor
{
	private ICargo cargo;

	public override void Apply()
	{
		DeactiveAll();
	}

	[Inject]
	private void Inject(IVehicleService vehicleService)
	{
		vehicleService.SubscribeVehicleReady(OnVehicleReady);
	}

	private void OnVehicleReady()
	{
		Vehicle v = GetComponentInParent<Vehicle>();
		if (ObjectUtil.IsNull(v))
		{
			// Without a parent Vehicle the component disables itself and never subscribes to cargo
			// changes.
			enabled = false;
			return;
		}

		cargo = v.GetInteriorComponent<ICargo>();
		cargo.OnLoadChanged += OnLoadChanged;
		
        MaterialDescriptor[] materialDescriptors = gameObject.GetComponentsInChildren<MaterialDescriptor>(true);
        foreach (MaterialDescriptor mD in materialDescriptors)
            CreatorTemplates.Instantiate(mD.gameObject, Mode.Simulation);

        UpdateGraphicalFeedback();
    }

    private void OnLoadChanged()
    {
		UpdateGraphicalFeedback();
    }

    private void UpdateGraphicalFeedback()
	{
		float fillLevel = cargo.FillLevel();
		
		// Example: with 5 optional objects at fill 0.5, CeilToInt(4 * 0.5) = 2 is passed on; a
		// full load gives 4.
		int objectsToActive = Mathf.CeilToInt((optionalGameObjects.Count - 1) * fillLevel);
		
		ActiveOnly(objectsToActive);
	}

	void OnDestroy()
	{
		if (cargo != null)
		{
			cargo.OnLoadChanged -= OnLoadChanged;
		}
	}
}

/*
 * Drives three indicator lights from the vehicle's cargo ratio. All wiring happens once the
 * vehicle is ready: the cargo container on this object, the light descriptor and the ignition
 * controller are looked up, and the lights start dark. After that, each ratio change reported by
 * the container picks one light.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;

public class LoadweightSystemHandler : MonoBehaviour
{
	private IVehicleService vehicleService;
	private VehicleCargoContainer vehicleCargoContainer;
	private LoadweightSystemDescriptor descriptor;
	private IIgnitionController ignitionController;
	private bool initialized;

	[Inject]
	private void Initialize(IVehicleService vehicleService)
	{
		this.vehicleService = vehicleService;
		this.vehicleService.SubscribeVehicleReady(delegate
		{
			vehicleCargoContainer = GetComponent<VehicleCargoContainer>();
			vehicleCargoContainer.OnRatioVariation += OnRatioVariation;
			descriptor = vehicleService.MainVehicle.GetComponentInVehicle<LoadweightSystemDescriptor>();
			ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
			initialized = true;
			enabled = true;
			descriptor.GreenLight.SetActive(false);
			descriptor.YellowLight.SetActive(false);
			descriptor.RedLight.SetActive(false);
		});
	}

	public enum Lights
    {
		none,
		green,
		yellow,
		red
    }

	/// <summary>
	/// The second argument is read as a ratio. At 0.2 or less, or with the ignition off, all lights
	/// stay dark; 0.5 shows green, 0.85 yellow, and 1 or more red. Calls that arrive before the
	/// vehicle is ready are ignored.
	/// </summary>
	public void OnRatioVariation(float previousCargo, float newCargo)
	{
		if (!initialized)
		{
			return;
		}
		if (newCargo <= 0.2f || ignitionController.KeyStatus == IgnitionState.Off)
		{
			descriptor.GreenLight.SetActive(false);
			descriptor.YellowLight.SetActive(false);
			descriptor.RedLight.SetActive(false);
		}
		else if (newCargo <= 0.7f)
		{
			descriptor.GreenLight.SetActive(true);
			descriptor.YellowLight.SetActive(false);
			descriptor.RedLight.SetActive(false);
		}
		else if (newCargo < 1f)
		{
			descriptor.GreenLight.SetActive(false);
			descriptor.YellowLight.SetActive(true);
			descriptor.RedLight.SetActive(false);
		}
		else
		{
			descriptor.GreenLight.SetActive(false);
			descriptor.YellowLight.SetActive(false);
			descriptor.RedLight.SetActive(true);
		}
	}

	/// <summary>
	/// Unsubscribes from the container that the ready callback picked up.
	/// </summary>
	private void OnDestroy()
	{
		vehicleCargoContainer.OnRatioVariation -= OnRatioVariation;
	}
}

/*
 * Shows how full the unload zone container on this object is, using three lights that are all dark
 * at start. On each cargo change in the zone, the current ratio picks one light: 0.2 or less none,
 * 0.5 green, 0.85 yellow, 1 or more red.
 */
using UnityEngine;

public class SceneryLoadweightSystem : MonoBehaviour
{
	public GameObject GreenLight;

	public GameObject YellowLight;

	public GameObject RedLight;

	private UnloadZoneContainer unloadZone;

	private void Start()
	{
		unloadZone = GetComponent<UnloadZoneContainer>();
		unloadZone.OnCargoVariationInZone += OnCargoVariation;
		GreenLight.SetActive(false);
		YellowLight.SetActive(false);
		RedLight.SetActive(false);
	}

	private void OnCargoVariation(float addedCargo, UnloadZone Zone)
	{
		if (unloadZone.GetCargoRatio <= 0.2f)
		{
			GreenLight.SetActive(false);
			YellowLight.SetActive(false);
			RedLight.SetActive(false);
		}
		else if (unloadZone.GetCargoRatio <= 0.7f)
		{
			GreenLight.SetActive(true);
			YellowLight.SetActive(false);
			RedLight.SetActive(false);
		}
		else if (unloadZone.GetCargoRatio < 1f)
		{
			GreenLight.SetActive(false);
			YellowLight.SetActive(true);
			RedLight.SetActive(false);
		}
		else
		{
			GreenLight.SetActive(false);
			YellowLight.SetActive(false);
			RedLight.SetActive(true);
		}
	}
}

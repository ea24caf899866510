/*
 * Switches a set of Lights together: each LightController wraps one Light, and TurnOn/TurnOff
 * apply to every wrapped light in the serialized array.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightSetController : MonoBehaviour
{
	[System.Serializable]
	public class LightController
	{
		[SerializeField]
		private Light light;

		public LightController(Light light)
		{
			this.light = light;
		}

		public void TurnOn()
		{
			this.light.enabled = true;
		}

		public void TurnOff()
		{
			this.light.enabled = false;
		}
	}

	[SerializeField]
	private LightController[] lightControllers;

	public void TurnOn()
	{
		foreach (var lightController in lightControllers) {
			lightController.TurnOn();
		}
	}

	public void TurnOff()
	{
		foreach (var lightController in lightControllers) {
			lightController.TurnOff();
		}
	}

	/// <summary>
	/// Editor-time Unity callback on add or reset; it replaces the array with the Lights on this
	/// object and its active children.
	/// </summary>
	void Reset()
	{
		List<LightController> lights = new List<LightController>();

		foreach (var light in GetComponentsInChildren<Light>()) {
			lights.Add(new LightController(light));
		}

		this.lightControllers = lights.ToArray();
	}
}

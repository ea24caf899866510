/*
 * Builds one button per configured sub panel under this panel; each button toggles this panel and
 * its sub panel together and swaps camera and input control between them.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiSubPanelsController : PanelController
{
	[Serializable]
	public struct SubPanel
	{
		public string name;
		public PanelController panel;
	}

	private bool enableCamMovement;

	public List<SubPanel> listToUse;
	public GameObject buttonPrefab;

	public void Reset()
	{
		this.enableCamMovement = false;
	}

	void Start()
	{
		if (ObjectUtil.IsNull(this.listToUse))
			return;

		foreach (SubPanel subPanel in this.listToUse)
		{
			GameObject buttonGO = Instantiate(this.buttonPrefab);
			buttonGO.transform.SetParent(this.panel.transform);

			buttonGO.name = _localization.Get(subPanel.name);

			// Get the button component
			var button = buttonGO.GetComponent<Button>();
			var text = buttonGO.GetComponentInChildren<TextMeshProUGUI>();
			
			if (ObjectUtil.IsNotNull(text))
				text.text = _localization.Get(subPanel.name);
			// Clicks alternate the camera flag: the first passes false and sets it true, the next
			// passes true; input maps go off whenever the sub panel ends up shown.
			button.onClick.AddListener(
				() =>
				{
					// Toggle the panel corresponding with this button
					this.TogglePanel();

					subPanel.panel.TogglePanel(this.enableCamMovement);

					subPanel.panel.SetInputMapsEnabled(!subPanel.panel.PanelEnabled());

					this.enableCamMovement = !this.enableCamMovement;

				}
			);
		}
	}
}

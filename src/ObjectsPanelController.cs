/*
 * Lists placeable objects as buttons and creates the chosen one in the scene. Start picks the
 * machinery or automotive entries of the asset list according to the configured product, and
 * AddButton builds and wires each button. A click hides the objects panel and runs a create-item
 * command at the add-item controller's position.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ObjectsPanelController : PanelController
{
	[SerializeField]
	private AssetsList objectsList;
	[SerializeField]
	private Transform buttonContainer;
	[SerializeField]
	private GameObject buttonPrefab;
	[SerializeField]
	private GameObject objectsPanel;

	[Inject]
	DiContainer container;
	[Inject]
	IConfiguration configuration;

	private void Start()
	{
		// Without an asset list no buttons are created.
		if (objectsList != null)
		{
			if (this.IsMachineryProduct())
			{
				this.FillMachineryMenu();
			}
			else
			{
				this.FillAutomotiveMenu();
			}
		}
	}

	private void FillAutomotiveMenu()
	{
		foreach (ScriptableUI scriptItem in this.objectsList.list)
		{
			// Null entries are skipped; an item flagged for both lines appears in either menu.
			if (ObjectUtil.IsNotNull(scriptItem) && scriptItem.Automotive)
			{
				this.AddButton(scriptItem);
			}
		}
	}

	private void FillMachineryMenu()
	{
		foreach (ScriptableUI scriptItem in this.objectsList.list)
		{
			if (ObjectUtil.IsNotNull(scriptItem) && scriptItem.Machinery)
			{
				this.AddButton(scriptItem);
			}
		}
	}

	private void AddButton(ScriptableUI item)
	{
		// Instantiating through the Zenject container lets the button's components receive
		// injections.
		var buttonGO = container.InstantiatePrefab(this.buttonPrefab);
		// Passing false keeps the prefab's local layout instead of its world position, and z is
		// then reset to 0 so the button sits in the container's plane.
		buttonGO.transform.SetParent(this.buttonContainer, false);

		var buttonPos = buttonGO.transform.localPosition;
		buttonPos.z = 0;
		buttonGO.transform.localPosition = buttonPos;

		var controller = buttonGO.GetComponentInChildren<ItemButtonController>();
		controller.Icon.sprite = item.MenuIconNormal;
		controller.Icon.SetNativeSize();
		controller.SubpanelArrow.gameObject.SetActive(false);
		controller.IconNormalSprite = item.MenuIconNormal;
		controller.IconHoverSprite = item.MenuIconHover;
		controller.ButtonText.text = _localization.Get(item.Name);
		
		var button = buttonGO.GetComponentInChildren<Button>();
		button.onClick.AddListener(
			() =>
			{
				this.objectsPanel.SetActive(false);

				// Spawn the right object
				
				AddItem(item.Prefab);
			}
		);
	}

	void AddItem(GameObject prefab)
	{
		Vector3 addItemPosition = _addItemController.transform.position;
		var command = new CreateItemCommand(prefab,TMItemType.Asset,addItemPosition,_tmSceneService);
		_tmSceneService.Execute(command);

		// Input maps are turned back on once the create command has been executed.
		SetInputMapsEnabled(true);
	}

	/// <summary>
	/// The product string is compared without regard to case. If the configuration has no value,
	/// product is null and the automotive line is assumed.
	/// </summary>
	private bool IsMachineryProduct()
	{
		string product;
		this.configuration.TryGetValue("Configuration_TMBaseProduct", out product);

		return string.Equals(product, "CONSTRUSIM", StringComparison.OrdinalIgnoreCase) || string.Equals(product, @"MS", 
			StringComparison.OrdinalIgnoreCase);
	}
}

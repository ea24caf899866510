/*
 * Offers a button for the user vehicle route and one button per traffic route type, built into a
 * vehicle subpanel at Awake. Each button asks the scene service to create the route, then hides
 * the add-item panels and restores input maps. When the panel is toggled on, the subpanel is moved
 * so it stays on screen.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using VehicleFactory;

public class RoutesPanelController : PanelController
{
	[Header("Routes")]
	[SerializeField]
	private AssetsList vehicleList;
	[SerializeField]
	private GameObject addTrafficRouteButton;
	[SerializeField]
	private RectTransform vehicleSubpanel;
	
	private Vector2 buttonSize = Vector2.zero;

	
	
	private void Awake()
	{
		if (ObjectUtil.IsNotNull(addTrafficRouteButton))
		{
			// The template button's rect size sets both the extra width and the height added per
			// row.
			buttonSize = (addTrafficRouteButton.transform as RectTransform).rect.size;
		}
		if (ObjectUtil.IsNotNull(vehicleList) )
		{	
			// One button width is added once and one button height per created button: a 200 by 50
			// button and three routes add 200 to the width and 150 to the height.
			vehicleSubpanel.sizeDelta += new Vector2(this.buttonSize.x, 0);
			// Cast requires every list entry to be a ScriptableRouteUI or null, otherwise
			// enumeration throws InvalidCastException.
			foreach (var item in vehicleList.list.Cast<ScriptableRouteUI>())
			{
				if (item != null)
				{
					GameObject newButton = Instantiate(this.addTrafficRouteButton, this.vehicleSubpanel);
					ConfigButton(newButton,item.Name,item.MenuIconNormal,item.MenuIconHover,item.trafficVehicles);
					vehicleSubpanel.sizeDelta += new Vector2(0, this.buttonSize.y);
				}
			}
		}
		
	}

	void ConfigButton(GameObject buttonObject, string name, Sprite iconNormalSprite, Sprite iconHoverSprite, IEnumerable<TrafficVehicleInfo.Id> trafficeVehicles)
	{
		var button = buttonObject.GetComponentInChildren<Button>();
		var text = button.GetComponentInChildren<TextMeshProUGUI>();
		var controller = button.GetComponentInChildren<ItemButtonController>();
		
		text.text = _localization.Get(name);
		controller.Icon.sprite = iconNormalSprite;
		controller.Icon.SetNativeSize();
		controller.SubpanelArrow.gameObject.SetActive(false);
		controller.IconNormalSprite = iconNormalSprite;
		controller.IconHoverSprite = iconHoverSprite;

		// The lambda captures this entry's vehicle ids, so each button creates its own traffic
		// type.
		button.onClick.AddListener(() => { CreateTrafficRoute(trafficeVehicles); });

	}

	public void CreateUserRoute()
	{
		// Call the factory
		this._tmSceneService.CreateUserVehicleRoute();

		// Hide the panel
		base._addItemController.EnablePanelRecursively(false);
        
        base.SetInputMapsEnabled(true);
	}

	public void CreateTrafficRoute(IEnumerable<TrafficVehicleInfo.Id> trafficeVehicles)
	{
		this._tmSceneService.CreateTrafficRoute(trafficeVehicles);

		base._addItemController.EnablePanelRecursively(false);
        
        base.SetInputMapsEnabled(true);
	}

	public override void TogglePanel()
	{
		base.TogglePanel();
		// Positions are reset on each toggle so the screen checks start from the default layout.
		this.GetPanelTransform().localPosition = new Vector3(buttonSize.x, 0);
		this.vehicleSubpanel.localPosition = Vector3.zero;
		if (this.PanelEnabled())
		{
			this.CalculatePanelPosition();
		}
	}

	private void OldCalculatePanelPosition()
	{
		Vector3 newPositionAddItemPanel = this.GetPanelTransform().position;
		Vector3 localPositionAddItemPanel = this.GetPanelTransform().localPosition;
		Rect rectAddItemPanel = this.GetPanelRectTransform().rect;
		Vector3 localPositionList = this.vehicleSubpanel.localPosition;

		if (newPositionAddItemPanel.x + localPositionAddItemPanel.x + rectAddItemPanel.width + this.vehicleSubpanel.rect.width > Screen.width)
		{
			localPositionAddItemPanel.x = -rectAddItemPanel.width;
			localPositionList.x = -rectAddItemPanel.width;
		}
		else
		{
			localPositionAddItemPanel.x = rectAddItemPanel.width;
			localPositionList.x = rectAddItemPanel.width;
		}

		// Handle Y axis
		if (newPositionAddItemPanel.y - localPositionAddItemPanel.y - rectAddItemPanel.height < 0)
		{
			localPositionAddItemPanel.y = rectAddItemPanel.height - newPositionAddItemPanel.y;
		}

		if (this.vehicleSubpanel.transform.position.y - this.vehicleSubpanel.rect.height < 0)
		{
			localPositionList.y = (this.vehicleSubpanel.rect.height - buttonSize.y);
		}

		this.GetPanelTransform().localPosition = localPositionAddItemPanel;
		this.vehicleSubpanel.localPosition = localPositionList;
	}

	private void CalculatePanelPosition()
	{
		Vector3 newPositionAddItemPanel = this.GetPanelTransform().position;
		Vector3 localPositionList = this.vehicleSubpanel.localPosition;

		// If the subpanel would pass the right screen edge it moves left by twice its width: at x
		// 1800 with width 300 on a 1920 screen, 2100 exceeds it and x becomes -600.
		if (newPositionAddItemPanel.x + this.vehicleSubpanel.rect.width > Screen.width)
		{
			localPositionList.x = -vehicleSubpanel.rect.width * 2;
		}

		// If the subpanel's bottom falls below screen y 0, it is raised by its height less one
		// button height.
		if (this.vehicleSubpanel.transform.position.y - this.vehicleSubpanel.rect.height < 0)
		{
			localPositionList.y = (this.vehicleSubpanel.rect.height - buttonSize.y);
		}

		this.vehicleSubpanel.localPosition = localPositionList;
	}
}

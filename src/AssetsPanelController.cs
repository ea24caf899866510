/*
 * Builds a nested menu of buttons from an AssetsList tree and places the menu's panels on screen.
 * Each button prefab carries its own AssetsPanelController, so a sublist button's controller
 * becomes the panel for that sublist. InitList and InitSublists then recurse down the tree through
 * those child controllers. Each panel's height grows by buttonSize.y for every non-null entry it
 * gets. An item button runs a CreateItemCommand through the scene service at the add-item
 * controller's position.
 */
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AssetsPanelController : PanelController
{
    public TrainingManager.AssetsList assetsList;

    public GameObject buttonPrefab;
    public Transform ItemsParent;
    public RectTransform panelToModify;

    /// <summary>
    /// Width and per-row height for panel sizing. With the defaults, three rows add 84 to a panel's
    /// height.
    /// </summary>
    public Vector2 buttonSize = new Vector2(195f, 28f);

    [Inject] private DiContainer container;
    [Inject] private readonly TMRuntimeMenu runtimeMenu;

    private void Start()
    {
        if (assetsList != null)
        {
            var panelRect = GetPanelRectTransform();
            // Width is set only while still zero, so a width already set on the panel is kept.
            if (panelRect.sizeDelta.x == 0)
            {
                panelRect.sizeDelta = new Vector2(buttonSize.x, 0);
            }

            // Sublists win: when the top list has any, its own items are not built, because the
            // item branch is an else-if.
            var sublists = assetsList.Sublists;
            if (sublists.Count > 0)
            {
                foreach (var list in sublists)
                {
                    if (ObjectUtil.IsNotNull(list))
                    {
                        InitList(list);
                        // Adds one row to this panel for each sublist button.
                        panelRect.sizeDelta += new Vector2(0, buttonSize.y);
                    }
                }
            }
            else if (assetsList.list.Count > 0)
            {
                InitItems(assetsList, this);
                
            }
        }
    }

    public void ShowObjectsPanel()
    {
        runtimeMenu.ShowObjectsPanel(true);
    }

    public void InitList(TrainingManager.AssetsList list)
    {
        Button buttonUi;
        AssetsPanelController panelController;

        // Sublist buttons go under this controller's panel with the subpanel arrow shown.
        ConfigButton(list.Description, list.Icon, list.IconHover, out buttonUi, out panelController, true, panel.transform);
        buttonUi.onClick.AddListener(() =>
        {
            // The state is read before everything is closed, so clicking an open child closes it
            // and clicking a closed child opens it.
            var state = !panelController.PanelEnabled();
            EnablePanelRecursively(false);
            // Re-enables this panel, since the recursive close also hid it.
            EnablePanel(true);

            panelController.EnablePanel(state);
            // The child's position is reset to its parent origin before
            // CalculateChildPanelPosition adjusts it.
            panelController.GetPanelTransform().localPosition = Vector3.zero;
            CalculateChildPanelPosition(panelController);
        });

        // Unlike Start, a nested list may build both items and sublists, with items first.
        if (ObjectUtil.IsNotNull(list.list) && (list.list.Count > 0))
        {
            InitItems(list, panelController);
        }

        if (ObjectUtil.IsNotNull(list.Sublists) && (list.Sublists.Count > 0))
        {
            InitSublists(list, panelController);
        }
    }

    private void InitItems(TrainingManager.AssetsList list, AssetsPanelController panelController)
    {
        // Sizes the owning panel (panelController), which may be a child panel rather than this
        // one.
        var panelRect = panelController.GetPanelRectTransform();
        if (panelRect.sizeDelta.x == 0)
        {
            panelRect.sizeDelta += new Vector2(buttonSize.x, 0);
        }

        foreach (var item in list.list)
        {
            if (ObjectUtil.IsNotNull(item))
            {
                Button buttonUi;
                AssetsPanelController newPanelController;
                ConfigButton(item.Name, item.MenuIconNormal, item.MenuIconHover, out buttonUi, out newPanelController, false, panelController.ItemsParent);
                // Each closure captures its own item, because a foreach variable is new on every
                // iteration.
                buttonUi.onClick.AddListener(() =>
                {
                    panelController.TogglePanel();
                    // When the item sits in a child panel, this root panel is toggled as well.
                    if (panelController != this)
                    {
                        TogglePanel();
                    }
                    AddItem(item.Prefab);
                });

                panelRect.sizeDelta += new Vector2(0, buttonSize.y);
            }
        }
    }

    private void InitSublists(TrainingManager.AssetsList list, AssetsPanelController panelController)
    {
        var panelRect = panelController.GetPanelRectTransform();
        if (panelRect.sizeDelta.x == 0)
        {
            panelRect.sizeDelta += new Vector2(buttonSize.x, 0);
        }

        foreach (var newList in list.Sublists)
        {
            // As in InitItems, null sublists are skipped and add no height.
            if (ObjectUtil.IsNotNull(newList))
            {
                // Recursion: the child controller builds the deeper button inside its own panel.
                panelController.InitList(newList);
                panelRect.sizeDelta += new Vector2(0, buttonSize.y);
            }
        }
    }

    private void ConfigButton(string name, Sprite normalIcon, Sprite hoverIcon, out Button buttonUI, out AssetsPanelController panelController, bool opensSubpanel, Transform parent)
    {
        // Created through the Zenject container so the new button's injected fields are filled.
        var button = container.InstantiatePrefab(buttonPrefab);
        button.transform.SetParent(parent, false);

        var localPosition = button.transform.localPosition;
        // Keeps the button flat on the canvas after reparenting.
        localPosition.z = 0;
        button.transform.localPosition = localPosition;

        // For sublist buttons, this nested controller becomes the subpanel that InitList wires up.
        panelController = button.GetComponentInChildren<AssetsPanelController>();
        // The localized text is used for both the object name and the label.
        button.name = _localization.Get(name);
        buttonUI = button.GetComponent<Button>();

        var textComponent = button.GetComponentInChildren<TextMeshProUGUI>();
        if (ObjectUtil.IsNotNull(textComponent))
        {
            textComponent.text = _localization.Get(name);
        }

        var proceduralController = button.GetComponentInChildren<ItemButtonController>();
        proceduralController.Icon.sprite = normalIcon;
        proceduralController.Icon.SetNativeSize();
        proceduralController.SubpanelArrow.gameObject.SetActive(opensSubpanel);
        proceduralController.IconNormalSprite = normalIcon;
        proceduralController.IconHoverSprite = hoverIcon;
    }


    protected virtual void AddItem(GameObject prefab)
    {
        var instancePosition = _addItemController.transform.position;
        var cmd = new CreateItemCommand(prefab, TMItemType.Asset, instancePosition, _tmSceneService);
        _tmSceneService.Execute(cmd);

        SetInputMapsEnabled(true);
    }

    /// <summary>
    /// If enabled makes panel's active state to false
    /// If disabled makes panel's active state to true
    /// </summary>
    public void ToggleAssetsSubmenu()
    {
        // Same toggle pattern as a sublist button click, but acting on this panel.
        var state = !PanelEnabled();
        EnablePanelRecursively(false);

        EnablePanel(state);
        GetPanelTransform().localPosition = Vector3.zero;

        if (PanelEnabled())
        {
            GetPanelTransform().localPosition = Vector3.zero;
            CalculatePanelPosition();
        }
    }

    /// <summary>
    /// Example: at x 1500 with width 195, a 195-wide sub-button and a 1920-wide screen,
    /// 1500+195+390 = 2085 &gt; 1920. The panel then moves left by the add-item panel's width plus
    /// its own. If y 100 with height 300 would pass the bottom, y becomes 200.
    /// </summary>
    private void CalculatePanelPosition()
    {
        var unityPosition = GetPanelTransform().position;
        var rect = GetPanelRectTransform().rect;
        var newPosition = GetPanelTransform().localPosition;
        var subButtonWidth = buttonPrefab.GetComponent<PanelController>().GetPanelRectTransform().rect.width;
        if (unityPosition.x + rect.width + subButtonWidth * 2 > Screen.width)
        {
            var rectAux = _addItemController.GetPanelRectTransform().rect;
            newPosition.x = -(rectAux.width + rect.width);
        }

        if (unityPosition.y - rect.height < 0)
        {
            newPosition.y = rect.height - unityPosition.y;
        }

        GetPanelTransform().localPosition = newPosition;
    }

    private void CalculateChildPanelPosition(PanelController childPanel)
    {
        var newSubmenuPosition = childPanel.GetPanelTransform().localPosition;
        var mainPosition = childPanel.GetPanelTransform().position;

        var rect = childPanel.GetPanelRectTransform().rect;

        // The child opens on the same side as this panel: left when this panel has been moved to a
        // negative local x.
        if (GetPanelTransform().localPosition.x < 0)
        {
            newSubmenuPosition.x = -rect.width;
        }
        else
        {
            newSubmenuPosition.x = rect.width;
        }


        // Example: a child at y 50 with height 112 gets local y 62.
        if (mainPosition.y - rect.height < 0)
        {
            newSubmenuPosition.y = rect.height - mainPosition.y;
        }

        childPanel.GetPanelTransform().localPosition = newSubmenuPosition;
    }
}

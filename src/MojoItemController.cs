/*
 * Opening sets the runtime menu's item-panel flag; closing clears it and makes the menu reapply
 * its input maps.
 */
using Zenject;

public class MojoItemController : MojoPanelController
{
    [Inject] private TMRuntimeMenu tmRuntimeMenu;

    public void Open()
    {
        tmRuntimeMenu.ItemPanelOpen = true;
    }

    public void Close()
    {
        tmRuntimeMenu.ItemPanelOpen = false;
        tmRuntimeMenu.SetInputMaps();
    }
}

/*
 * Unity component that switches the GUI service to the screen named in ScreenName, either at once
 * during injection if the service is ready or later from its ready event.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class ChangeScreenInDecoratorScene : MonoBehaviour
{
    public string ScreenName = "EmptyScreen";

    [Inject]
    private IGUIService _guiService;

    [Inject]
    private void Init()
    {
        if (_guiService.IsServiceReady)
        {
            GuiServiceOnGlobalServiceInitialized(null);
            return;
        }

        _guiService.OnServiceReady += GuiServiceOnGlobalServiceInitialized;
    }

    private void GuiServiceOnGlobalServiceInitialized(IService service)
    {
        // Null marks the direct call from Init, where no handler was added, so there is nothing to
        // remove.
        if (null != service)
        {
            _guiService.OnServiceReady -= GuiServiceOnGlobalServiceInitialized;
        }

        _guiService.ChangeScreen(ScreenName);
    }
}

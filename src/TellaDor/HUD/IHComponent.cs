/*
 * A HUD component contract: InitializeComponent receives the parent screen and the descriptor,
 * which the component then exposes along with its id, GUI service and screen data. ShowComponent
 * comes with or without screen data, paired with HideComponent.
 */
using TellaDor.Services;

namespace TellaDor.HUD
{
    public interface IHComponent
    {
        string ComponentID { get; }

        IHScreen ParentScreen { get; }
        IGUIService GUIService { get; }
        IHComponentDescriptor ComponentDescriptor { get; }
        object ScreenData { get; }

        void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor);
        void ShowComponent();
        void ShowComponent(object screenData);
        void HideComponent();
    }
}

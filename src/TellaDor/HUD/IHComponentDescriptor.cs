/*
 * Describes a HUD component's root panel and category, plus its selected and previous GUI
 * elements.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public interface IHComponentDescriptor
    {
        GameObject SelectedGUIElement { get; set; }
        GameObject PreviousGUIElement { get; set; }
        RectTransform RootPanel { get; }

        AbstractHComponentDescriptor.InstructorCategoryComponent CategoryComponent { get; }
    }
}

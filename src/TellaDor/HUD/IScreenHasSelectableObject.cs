/*
 * Tracks a screen's first selectable game object and its last selected one.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public interface IScreenHasSelectableObject
    {
        GameObject firstSelectableObject { get; set; }

        GameObject lastSelectedObject { get; set; }
    }
}

using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The region of the minimap panel (HDES_IG_MinimapPanel.DragArea) used to drag it; the minimap
    /// service hands it to the LogicMinimap with the rest of the panel.
    /// </summary>
    public class MinimapDragArea : MonoBehaviour
    {
    }
}

/*
 * Minimap references: the background, root panel and drag-area objects plus the minimap's Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_MinimapPanel : AbstractHComponentDescriptor
    {
        public GameObject Background;
        public GameObject RootPanel;
        public GameObject DragArea;
        public Canvas miniMapCanvas;
    }
}

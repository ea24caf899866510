/*
 * Navigation references: overlay and arrow RectTransforms, distance text, background image and a
 * float angle offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_NavigationSystem : AbstractHComponentDescriptor
    {
        public RectTransform overlayCanvas;
        public RectTransform arrowSpriteRectTransform;
        public Text distanceText;
        public Image Background;
        public float AngleOffset;
    }
}

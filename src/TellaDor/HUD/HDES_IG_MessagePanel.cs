/*
 * Holds the message list's vertical layout and a message panel prefab object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_MessagePanel : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup verticalLayout;
        public GameObject messagePanelPrefab;

    }
}

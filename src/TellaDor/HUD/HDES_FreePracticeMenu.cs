/*
 * References the free-practice menu's vertical layout group plus its accept and cancel
 * selectables.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_FreePracticeMenu : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;
        public Selectable AcceptButton;
        public Selectable CancelButton;

    }
}

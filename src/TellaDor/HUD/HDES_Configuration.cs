/*
 * Descriptor for a configuration panel with a vertical layout group and accept and cancel
 * Selectables.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Configuration : AbstractHComponentDescriptor
    {
        [SerializeField]
        public VerticalLayoutGroup GridGameObject;

        [SerializeField]
        public Selectable AcceptButton;
        [SerializeField]
        public Selectable CancelButton;
    }
}

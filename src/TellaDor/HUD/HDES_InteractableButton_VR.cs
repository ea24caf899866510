/*
 * Descriptor that the VR button component reads and writes at runtime: status and hover images,
 * shutdown, off and on sprites, the current Status and isOn.
 */
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_InteractableButton_VR : AbstractHComponentDescriptor
    {
        [SerializeField]
        public Image imageStatus;
        [SerializeField]
        public Image imageHover;

        [SerializeField]
        public Sprite spriteShutdown;
        [SerializeField]
        public Sprite spriteOff;
        [SerializeField]
        public Sprite spriteOn;

        [SerializeField]
        public Status currentStatus;
        [SerializeField]
        public bool isOn = false;

        /// <summary>
        /// Rewired action id picked through RewiredActions in the inspector; defaults to 1.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))]
        public int ActionOn = 1;
    }
}

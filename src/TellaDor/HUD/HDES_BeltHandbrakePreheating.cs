/*
 * Descriptor with three inspector-assigned indicator images: belt, handbrake and preheating.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BeltHandbrakePreheating : AbstractHComponentDescriptor
    {
        [SerializeField]
        public Image Belt;
        [SerializeField]
        public Image Handbrake;
        [SerializeField]
        public Image Preheating;
    }
}

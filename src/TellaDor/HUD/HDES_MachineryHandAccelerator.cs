/*
 * Descriptor exposing a single hand accelerator Image assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_MachineryHandAccelerator : AbstractHComponentDescriptor
    {
        public Image HandAccelerator;
    }
}

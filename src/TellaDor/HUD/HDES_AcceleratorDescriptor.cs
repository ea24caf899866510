/*
 * Pedal descriptor type for the accelerator; it adds nothing to HDES_PedalDescriptor.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_AcceleratorDescriptor : HDES_PedalDescriptor
    {

    }
}

/*
 * Pedal descriptor type for the brake; it adds nothing to HDES_PedalDescriptor.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_BrakeDescriptor : HDES_PedalDescriptor
    {

    }
}

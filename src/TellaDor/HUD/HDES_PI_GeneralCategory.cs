/*
 * Descriptor type with no members of its own.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_PI_GeneralCategory : AbstractHComponentDescriptor
    {

    }
}

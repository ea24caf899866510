/*
 * Holds the enable and disable selectables for instructor collision.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_InstructorCollision : AbstractHComponentDescriptor
    {
       public Selectable EnableButton;
        public Selectable DisableButton;
    }
}

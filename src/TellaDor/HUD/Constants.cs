/*
 * HUD constants: button flags numbered from FLAG_NONE at zero, and four button position sprite
 * values: first, last, middle and alone.
 */
using UnityEngine;

using VehicleDynamics;

namespace TellaDor.HUD
{
    public enum BUTTON_FLAGS {
        FLAG_NONE=0,
        FLAG_ACCEPT,
        FLAG_CANCEL
    }

    public enum BUTTON_POSITION_SPRITE {
        FIRST,
        LAST,
        MIDDLE,
        ALONE
    }     
}

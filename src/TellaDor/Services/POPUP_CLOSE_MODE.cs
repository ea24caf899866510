/*
 * Popup close choices NONE, LAST or ALL; NONE is 0 and so the default.
 */
using System;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    public enum POPUP_CLOSE_MODE
    {
        NONE,
        LAST,
        ALL
    }
}

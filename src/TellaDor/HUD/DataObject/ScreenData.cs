/*
 * Abstract ScriptableObject base that gives screen data objects the IScreenData interface.
 */
using UnityEngine;

namespace TellaDor.HUD.DataObject
{
    public abstract class ScreenData : ScriptableObject, IScreenData
    {

    }
}

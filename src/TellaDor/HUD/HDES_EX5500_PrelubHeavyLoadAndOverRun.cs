/*
 * Descriptor with three inspector-assigned indicator images: overRun, prelub and heavyLoad.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EX5500_PrelubHeavyLoadAndOverRun : AbstractHComponentDescriptor
    {
        [SerializeField] public Image overRun;
        [SerializeField] public Image prelub;
        [SerializeField] public Image heavyLoad;
    }
}

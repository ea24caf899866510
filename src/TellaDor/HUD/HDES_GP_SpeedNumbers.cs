/*
 * Holds one Text reference for the speed numbers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_SpeedNumbers : AbstractHComponentDescriptor
    {
        public Text speedNumbers;
    }
}

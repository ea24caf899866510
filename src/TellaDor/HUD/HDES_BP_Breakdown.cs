/*
 * Descriptor with inspector-assigned images for the fuel failure and motor failure indicators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BP_Breakdown : AbstractHComponentDescriptor
    {
        [Header("Fuel")]
        [SerializeField]
        public Image FuelFailure;

        [Header("Motor")]
        [SerializeField]
        public Image MotorFailure;
    }
}

/*
 * Descriptor for the exercise confirmation screen: layout groups for scenary and vehicle
 * parameters, and accept and cancel button objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ExerciseConfirm : AbstractHComponentDescriptor
    {
        [Header("Grids")]
        public VerticalLayoutGroup gridScenaryParameters;
        public VerticalLayoutGroup gridVehicleParameters;

        [Header("Buttons")]
        public GameObject acceptButton;
        public GameObject cancelButton;
    }
}

/*
 * Descriptor for the teaching plan confirmation: a goals layout group and info object, course,
 * exercise and description texts, and accept and cancel Selectables.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TeachingPlanConfirm : AbstractHComponentDescriptor
    {
        [Header("Grids")]
        public VerticalLayoutGroup gridGoals;

        [Header("Texts")]
        public GameObject goalsInfo;
        public Text courseText;
        public Text exerciseText;
        public Text descriptionText;

        [Header("Buttons")]
        public Selectable acceptSelectable;
        public Selectable cancelSelectable;
    }
}

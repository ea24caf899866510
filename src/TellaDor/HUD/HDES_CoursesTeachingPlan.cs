/*
 * Descriptor for the courses teaching plan screen: a vertical layout group and a back button
 * Selectable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_CoursesTeachingPlan : AbstractHComponentDescriptor
    {
        [SerializeField]
        public VerticalLayoutGroup GridGameObject;

        [Header("Buttons")]
        [SerializeField]
        public Selectable BackButton;
    }
}

/*
 * References the vertical layout group for the exercise list and its back button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ExercisesTeachingPlan : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;
        public Selectable BackButton;

    }
}

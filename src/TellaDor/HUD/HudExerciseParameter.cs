/*
 * Serializable pair of a parameter image and an exercise value that is hidden from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
    [System.Serializable]
    public class HudExerciseParameter {
        public Image parameterImage;
        [HideInInspector] public TellaDor.Configuration.ExerciseParamValue parameterValue;
    }

}

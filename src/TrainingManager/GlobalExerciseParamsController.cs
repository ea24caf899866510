using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager
{
    /// <summary>
    /// Page of the exercise's global parameters; holds the exercise preview image and the
    /// placeholder shown while there is none.
    /// </summary>
    public class GlobalExerciseParamsController : MonoBehaviour
    {
        public Image PreviewImage;
        public GameObject PreviewImagePlaceholder;
    }
}

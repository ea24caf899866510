using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HDES_PI_CameraButton : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Marks buttons used for the cloned camera view.
        /// </summary>
        public bool IsCloneButton;
        public CAMERA_TYPES CameraButtonType;

        /// <summary>
        /// True is student external camera. False is instructor external camera
        /// </summary>
        [Tooltip("True is student external camera. False is instructor external camera")]
        public bool ShowStudentCamera = false;
        /// <summary>
        /// Selects the camera that the button acts on.
        /// </summary>
        public APPLY_ON_CAMERA ApplyOnCamera;
    }
}

using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The button state of a VR hand controller, on the controller's object (whose transform
    /// follows the controller). The VR input bindings set the flags; the calibration window reads
    /// them.
    /// </summary>
    public class ControllerChecker : MonoBehaviour
    {
        public bool triggerPressed;
        public bool touchpadPressed;
        public bool appmenuPressed;
        public bool AorXPressed;
        public bool BorYPressed;

        /// <summary>
        /// Releases every button, e.g. when the controller is lost.
        /// </summary>
        void OnDisable()
        {
            triggerPressed = touchpadPressed = appmenuPressed = AorXPressed = BorYPressed = false;
        }
    }
}

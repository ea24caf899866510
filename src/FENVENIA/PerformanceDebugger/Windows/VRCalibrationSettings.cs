using TellaDor.Services.VR;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Scene settings of the VR calibration: which objects are saved and the suffix of the
    /// calibration file's name.
    /// </summary>
    public class VRCalibrationSettings : MonoBehaviour
    {
        public CalibrableObject[] calibrableObjects = new CalibrableObject[0];

        /// <summary>
        /// Added to the file name: calibration{nameAdditionToFile}.vrc.
        /// </summary>
        public string nameAdditionToFile = "";
    }
}

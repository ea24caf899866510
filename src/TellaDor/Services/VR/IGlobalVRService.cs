/*
 * Declares a global VR service that reports VR and Leap Motion use and loads calibration globally
 * or per vehicle. It gives a calibrated position and rotation for each calibrable piece.
 */
using TellaDor.HUD;
using TellaDor.Services.TrainingManager;
using TellaDor.Services.WorkFlow;
using UnityEngine;
using Valve.VR;
using Zenject;

namespace TellaDor.Services.VR
{
    public interface IGlobalVRService:IGlobalService
    {
        bool IsVR();
        bool UsesLeapMotion();
        void LoadCalibration();
        void LoadCalibration(string vehicle);
        Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece);
        /// <summary>
        /// The rotation comes back as a Vector3, not a Quaternion.
        /// </summary>
        Vector3 GetCalibratedRotation(CalibrableObject.CalibrablePiece piece);
        void DebugBaseStations(bool debug);
        void SetDebugCenter(Transform parent);
    }
}

/*
 * Stands in for the VR service when no headset support is wanted: it reports ready from the start,
 * answers every VR query with false or a zero vector, and its calibration and debug methods do
 * nothing.
 */
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class DummyGlobalVRService : IGlobalVRService
    {
        public string ServiceName => "DummyGlobalVRService";

        public bool IsServiceReady { get { return true; } }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            // Raised synchronously, so subscribers run inside GlobalInitialization;
            // OnServiceFailed is never raised by this class.
            OnServiceReady?.Invoke(this);
        }

        public bool IsVR()
        {
            return false;
        }

        public bool UsesLeapMotion()
        {
            return false;
        }

        public void LoadCalibration()
        { }

        public void LoadCalibration(string vehicle)
        { }

        public Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece)
        {
            return Vector3.zero;
        }

        public Vector3 GetCalibratedRotation(CalibrableObject.CalibrablePiece piece)
        {
            return Vector3.zero;
        }

        public void DebugBaseStations(bool debug)
        { }

        public void SetDebugCenter(Transform parent)
        { }
    }
}

using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// A vehicle piece whose place can be calibrated to the real cabin in VR. On start it takes the
    /// local position and rotation the VR service holds for its piece, unless the service has
    /// none (INVALID_POSITION). The lock flags name the axes the calibration may not move or turn.
    /// </summary>
    public class CalibrableObject : MonoBehaviour
    {
        public enum CalibrablePiece
        {
            Wheel,
            Handlers,
            LeftThrone,
            RightThrone,
            ParkingBrake,
            Seat,
            PedalLevers,
            VehicleDashboard
        }

        /// <summary>
        /// Returned by the VR service for a piece that has no calibration.
        /// </summary>
        public static readonly Vector3 INVALID_POSITION = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

        public CalibrablePiece piece;

        public bool LockTranslateX;
        public bool LockTranslateY;
        public bool LockTranslateZ;
        public bool LockRotateX;
        public bool LockRotateY;
        public bool LockRotateZ;

        [InjectOptional] private IGlobalVRService _vrService;

        private void Start()
        {
            if (_vrService == null)
            {
                return;
            }

            Vector3 position = _vrService.GetCalibratedPosition(piece);
            if (position != INVALID_POSITION)
            {
                transform.localPosition = position;
            }

            Vector3 rotation = _vrService.GetCalibratedRotation(piece);
            if (rotation != INVALID_POSITION)
            {
                transform.localRotation = Quaternion.Euler(rotation);
            }
        }
    }
}

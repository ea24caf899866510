using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// A vehicle piece whose place can be calibrated to the real cabin in VR. In VR it takes, once,
    /// the local position and rotation the VR service holds for its piece, as soon as the service
    /// has them (not INVALID_POSITION). The lock flags name the axes the calibration may not move
    /// or turn.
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

        private bool _calibrated;

        /// <summary>
        /// The scene's VR service loads the calibration while the scene initializes, which may be
        /// after this piece starts, so the piece checks every frame until it has been placed once.
        /// Outside VR nothing is moved.
        /// </summary>
        private void Update()
        {
            if (_calibrated || _vrService == null || !_vrService.IsVR())
            {
                return;
            }

            Vector3 position = _vrService.GetCalibratedPosition(piece);
            Vector3 rotation = _vrService.GetCalibratedRotation(piece);
            if (position == INVALID_POSITION || rotation == INVALID_POSITION)
            {
                return;
            }

            transform.localPosition = position;
            transform.localRotation = Quaternion.Euler(rotation);
            _calibrated = true;
        }
    }
}

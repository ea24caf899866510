using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// SetSpeedRate and SetBlocked are keyed by an object, so each caller holds its own rate or
    /// block.
    /// </summary>
    public interface ITracks
    {
        bool IsBlocked { get; }

        bool AreTracksMoving();

        /// <summary>
        /// NOTE This speed doesn't represent vehicle speed, it only moves the tracks at a certain speed
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="rate"></param>
        void SetSpeedRate(object identity, float rate);
        float LeftTrack { get; }
        float RightTrack { get; }

        void SetLeftTrackInput(float input);
        void SetRightTrackInput(float input);

        void SetBlocked(object blocker, bool isBlocked);
    }
}

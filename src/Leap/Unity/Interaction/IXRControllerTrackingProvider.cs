using System;
using UnityEngine;

namespace Leap.Unity.Interaction {

    public interface IXRControllerTrackingProvider {

        /// <summary>
        /// A polled flag, separate from the OnTrackingDataUpdate event below.
        /// </summary>
        bool isTracked { get; }

        /// <summary>
        /// Called when the controller tracking information is updated. The parameters
        /// supplied are the controller's tracked position and rotation.
        /// </summary>
        event Action<Vector3, Quaternion> OnTrackingDataUpdate;

    }

}

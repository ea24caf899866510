/*
 * Camera panel selectables in two sets, marked by the PI and PO suffixes. Each set has
 * next-student, next-instructor, driving and free cameras, and there are separate clone and
 * minimap selectables.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
    public class HDES_PI_GeneralCamera : AbstractHComponentDescriptor {

        //Internal Cameras
        public Selectable NextStudentCameraPISelectable;
        public Selectable NextInstructorCameraPISelectable;
        public Selectable DrivingCameraPISelectable;
        public Selectable FreeCameraPISelectable;
        /// <summary>
        /// Clone has no PO counterpart in the external group.
        /// </summary>
        public Selectable CloneCameraSelectable;

        //External Cameras
        public Selectable NextStudentCameraPOSelectable;
        public Selectable NextInstructorCameraPOSelectable;
        public Selectable DrivingCameraPOSelectable;
        public Selectable FreeCameraPOSelectable;

        /// <summary>
        /// Minimap belongs to neither camera group.
        /// </summary>
        public Selectable MinimapSelectable;
    }
}

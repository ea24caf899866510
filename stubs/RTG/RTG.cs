// Stand-in for Runtime Transform Gizmos (RTG): gizmos that keep their enabled state and target; nothing is drawn or dragged.
using UnityEngine;

namespace RTG
{
    public enum UndoRedoOpType { }

    public class YesNoAnswer { }

    public class CameraPrjSwitchTransition
    {
        public enum Type { }
    }

    public class GizmoHandleHoverData { }

    public class GizmoTransform
    {
        public class ChangeData { }
    }

    public class Gizmo
    {
        public bool IsEnabled { get; private set; } = true;
        public void SetEnabled(bool isEnabled) { IsEnabled = isEnabled; }
    }

    public class ObjectTransformGizmo
    {
        public Gizmo Gizmo { get; } = new Gizmo();
        public GameObject TargetObject { get; private set; }
        public void SetTargetObject(GameObject targetObject) { TargetObject = targetObject; }
    }

    public class RTGizmosEngine : MonoBehaviour
    {
        private static RTGizmosEngine instance;
        public static RTGizmosEngine Get => instance;
        private void Awake() { instance = this; }
        public ObjectTransformGizmo CreateObjectMoveGizmo() => new ObjectTransformGizmo();
        public ObjectTransformGizmo CreateObjectRotationGizmo() => new ObjectTransformGizmo();
        public ObjectTransformGizmo CreateObjectScaleGizmo() => new ObjectTransformGizmo();
    }

    public class RTFocusCamera : MonoBehaviour
    {
        public Camera TargetCamera { get; private set; }
        public void SetTargetCamera(Camera camera) { TargetCamera = camera; }
    }
}

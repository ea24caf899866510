using HutongGames.PlayMaker;

using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Camera that follows the target keeping the pivot offset, using only the target's heading for the position.
    /// </summary>
    [ActionCategory("JALTALOR Camera Behaviours")]
    public class ExternalFollowBehaviourAction : BaseCameraBehaviourAction
    {
        /// <summary>
        /// Cached game object to which this camera is attached.
        /// </summary>
        private GameObject cachedObject;

        /// <summary>
        /// Cached Transform.
        /// </summary>
        private Transform myTransform;

        /// <summary>
        /// Holds the game object which we want to follow.
        /// </summary>
        private GameObject cachedTarget;

        /// <summary>
        /// Holds te transform of the target.
        /// </summary>
        private Transform targetTransform;

        /// <summary>
        /// Pivot of transform.
        /// </summary>
        private Pivot currentPivot;

        private FollowTransformBehaviourData sfData;

        private Vector3 currentOffsetPosition;
        private Quaternion currentOffsetRotation;

        //////////////////////////////////////////////////////////////////////////////////////
        // PlayMaker functions.
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// First update.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            // Get camera behaviour data.
            object obj = cameraBehaviourData.Value;
            sfData = (FollowTransformBehaviourData)obj;

            cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedObject.transform;

            cachedTarget = sfData.Target;
            targetTransform = cachedTarget.transform;

            currentPivot = cachedTarget.GetComponent<Pivot>();

            // The pivot offset is read once on entering; moving the pivot later has no effect
            // until re-entry.
            currentOffsetPosition = sfData.Pivot.transform.localPosition;
            currentOffsetRotation = sfData.Pivot.transform.localRotation;
        }

        /// <summary>
        /// Update camera attributes.
        /// </summary>
        public override void OnLateUpdate()
        { 
            // The camera stays where it is once the target is destroyed.
            if (targetTransform == null) return;

            // Position uses only the target's yaw, so vehicle pitch and roll do not swing the
            // camera.
            Quaternion rot = Quaternion.Euler(0, targetTransform.rotation.eulerAngles.y, 0);
            Matrix4x4 m = Matrix4x4.TRS(targetTransform.position, rot, Vector3.one);

            // The offset is in yaw-only target space, e.g. (0, 2, -5) stays 2 up and 5 behind at
            // any heading.
            myTransform.position = m.MultiplyPoint3x4(currentOffsetPosition);
            
            float newXRot = CalculateRotation(targetTransform.rotation.eulerAngles.x, currentOffsetRotation.eulerAngles.x);
            float newYRot = CalculateRotation(targetTransform.rotation.eulerAngles.y, currentOffsetRotation.eulerAngles.y);

            // Roll is dropped; pitch and yaw combine the target and offset angles.
            Quaternion result = Quaternion.Euler(newXRot, newYRot, 0);

            myTransform.rotation = result;
        }

        float CalculateRotation(float targetAngle, float offsetAngle)
        {
            float rot = targetAngle > 180 ? targetAngle : targetAngle - 360;
            rot += offsetAngle;
            rot = rot > 180 ? rot : rot - 360;

            return rot;
        }
    }
}

/*
 * Chase camera for a PlayMaker state that keeps the owner Distance behind and Height above a
 * target, following only the target's yaw. OnEnter caches both transforms. Each late update damps
 * the heading and height toward the target's, places the camera behind along the damped heading,
 * and looks at the target.
 */
using HutongGames.PlayMaker;

using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public class CrashCameraSmoothAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmGameObject targetObject;
                
        public FsmFloat Distance;
        public FsmFloat Height;
        public FsmFloat RotationDamping;
        public FsmFloat HeightDamping;
                
        private GameObject cachedOwnerObject;
        private Transform myTransform;
        private Transform targetTransform;
        
        public override void OnEnter()
        {
            cachedOwnerObject = Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedOwnerObject.transform;
            // targetObject must be set when the state is entered, since its transform is cached
            // only here.
            targetTransform = targetObject.Value.transform;
        }

        public override void OnLateUpdate()
        {
            if (ObjectUtil.IsNull(myTransform) || ObjectUtil.IsNull(targetTransform)) return;

            // If the camera is more than |Distance| + 20 units away (beyond 30 for a Distance of
            // 10), it first jumps to the target's pose raised by Height, so the damping restarts
            // near the target.
            if (Mathf.Abs(Vector3.Distance(myTransform.position, targetTransform.position)) >Mathf.Abs(Distance.Value) + 20)
            {                
                myTransform.position = targetTransform.position + new Vector3(0, Height.Value, 0);
                myTransform.rotation = targetTransform.rotation;
            }

            float wantedRotationAngle = targetTransform.eulerAngles.y;
            float wantedHeight = targetTransform.position.y + Height.Value;

            float currentRotationAngle = myTransform.eulerAngles.y;
            float currentHeight = myTransform.position.y;

            // LerpAngle takes the short way around, so going from 350 to 10 degrees passes through
            // 0 rather than 180.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, RotationDamping.Value * Time.deltaTime);            
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, HeightDamping.Value* Time.deltaTime);
            
            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
            
            myTransform.position = targetTransform.position;
            // Only the damped yaw sets the offset, so the target's pitch and roll do not move the
            // camera.
            myTransform.position -= currentRotation * Vector3.forward * Distance.Value;

            // The damped height replaces the y produced by the offset step.
            myTransform.position = new Vector3(myTransform.position.x, currentHeight, myTransform.position.z);
            
            myTransform.LookAt(targetTransform);
        }
    }
}

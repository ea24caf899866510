/*
 * Turns the owner camera left or right from the turn-seat buttons inside a PlayMaker state, easing
 * back to a rest rotation when neither button is held. Zenject supplies the input and camera
 * services. OnEnter captures the rest rotation and subscribes to pivot changes, OnExit
 * unsubscribes, and OnUpdate does the easing while EnableBehaviour is true.
 */
using HutongGames.PlayMaker;


using UnityEngine;

using Zenject;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public class CameraRotationByInputAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmFloat RotationSmoothness;
        public FsmFloat RotationLimitLeft;
        public FsmFloat RotationLimitRight;

        public FsmBool EnableBehaviour;

        private bool leftPressed;
        private bool rightPressed;

        /// <summary>
        /// Rest rotation: the camera's local rotation at OnEnter, replaced by the driving pivot's
        /// rotation offset whenever a driving pivot is announced.
        /// </summary>
        Quaternion initialRotation;

        private Transform cameraTransform;
        private IInputService inputService;
        private IAWSCameraService cameraService;

        [Inject]
        void Resolve(IInputService input, IAWSCameraService cs)
        {
            inputService = input;
            cameraService = cs;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            cameraTransform = go.transform;
            initialRotation = cameraTransform.localRotation;
            // Must stay paired with the removal in OnExit, or the camera service keeps a handler
            // pointing at this action after the state ends.
            cameraService.OnCameraPivotChanged += UpdateCameraPivot;
        }
        public override void OnExit()
        {
            cameraService.OnCameraPivotChanged -= UpdateCameraPivot;
        }

        void UpdateCameraPivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            // Pivot changes of other types leave the rest rotation as it is.
            if(type == PIVOT_TYPE.DRIVING)
            {
                initialRotation = Quaternion.Euler(pivot.GetPivotTypeInfo(PIVOT_TYPE.DRIVING).RotationOffset);
            }
        }

        public override void OnUpdate()        
        {
            if (!EnableBehaviour.Value) return;
            
            leftPressed = inputService.GetButton(InputActions.VEH_TURN_SEAT_LEFT);
            rightPressed = inputService.GetButton(InputActions.VEH_TURN_SEAT_RIGHT);
            
            // Left takes priority when both buttons are held.
            if (leftPressed)
            {
                // The Slerp factor is RotationSmoothness * deltaTime, so each frame covers a
                // fraction of the remaining angle. Smoothness 5 at 60 fps moves about 8% of the
                // way, approaching the limit without overshooting.
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, Quaternion.Euler(new Vector3(0, -RotationLimitLeft.Value, 0)), RotationSmoothness.Value * Time.deltaTime);
            }
            else if (rightPressed)
            {                
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, Quaternion.Euler(new Vector3(0, RotationLimitRight.Value, 0)), RotationSmoothness.Value * Time.deltaTime);                
            }
            else
            {               
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, initialRotation, RotationSmoothness.Value * Time.deltaTime);
            }
        }
    }
}

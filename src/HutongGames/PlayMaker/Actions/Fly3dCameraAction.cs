/*
 * PlayMaker state action for a free-flying perspective camera. On entry it resets its accumulated
 * angles, tilts the owner to 45 degrees and listens for the 2D-mode signal. Each update adds
 * Ctrl-plus-mouse input to yaw and pitch targets, passes them through ClampAngle with the
 * inspector limits and eases the rotation toward them. It then moves a target position with the
 * move axes and eases toward that. Tab cycles a speed multiplier, which is shown through the
 * runtime menu.
 */
using GLOBALDEFINES;
using HutongGames.PlayMaker;
using TellaDor.Services;

using UnityEngine;

using Zenject;
using TrainingManager.Signals;
using TellaDor.Services.AWSCamera;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute("JALTALOR Camera")]
    public class Fly3DCameraAction : FsmStateAction
    {
        public FsmFloat ShiftAdd = 4f;
        public FsmFloat CamSens = 0.25f;

        public FsmFloat MinVerticalAngle = -80f;
        public FsmFloat MaxVerticalAngle = 80f;
        public FsmFloat MinHorizontalAngle = -180f;
        public FsmFloat MaxHorizontalAngle = 180f;

        public FsmFloat DampingHorizontal = 4f;
        public FsmFloat DampingVertical = 4f;

        public FsmFloat MoveSpeed = 50f;
        public FsmFloat MoveDamping = 5f;

        /// <summary>
        /// Accumulated yaw and pitch targets in degrees. OnEnter resets both to 0, so Update eases
        /// the camera from its 45 degree tilt toward these targets.
        /// </summary>
        private float _mRotH;
        private float _mRotV;

        /// <summary>
        /// Speed multiplier that Tab cycles through 1, 2, 4, 8 and back to 1.
        /// </summary>
        private int speedLevel = 1;
        private int maxSpeedLevel = 8;

        private Vector3 _mPos = new Vector3(0, 0, 0);

        public FsmEvent To2DStateEvent;

        private Transform _cachedTransform;
        private SignalBus _signalBus;
        private IInputService _inputService;
        private TMRuntimeMenu runtimeMenu;

        public override void Awake()
        {
            _cachedTransform = Owner.transform;
        }

        [Inject]
        private void Construct(IInputService inputService, SignalBus signalBus, TMRuntimeMenu runtimeMenu)
        {
            _inputService = inputService;
            _signalBus = signalBus;

            this.runtimeMenu = runtimeMenu;

            // Menu subscriptions are made once at injection and last for the action's lifetime,
            // while the signal subscription is limited to OnEnter and OnExit.
            this.runtimeMenu.CameraToDefault += HandleOnCameraToDefault;
            this.runtimeMenu.FocusOnGameObject += HandleOnFocusOnGameObject;
        }

        public override void OnUpdate()
        {
            Update();
        }
        
        public override void OnEnter()
        {
            _mRotH = _mRotV = 0;

            _mPos = _cachedTransform.transform.position;
            _cachedTransform.transform.rotation = Quaternion.Euler(45, 0, 0);
            
            _signalBus.Subscribe<Camera2DModeSignal>(HandleOnCameraOrthoModePressed);
        }

        public override void OnExit()
        {            
            _signalBus.Unsubscribe<Camera2DModeSignal>(HandleOnCameraOrthoModePressed);
        }

        private void HandleOnCameraOrthoModePressed()
        {
            Fsm.Event(To2DStateEvent);
        }

        private void HandleOnCameraToDefault()
        {
            _mPos = runtimeMenu.DefaultCameraPosition;
        }

        private void HandleOnFocusOnGameObject(GameObject go)
        {
            _mPos = go.transform.position;
        }

        private void Update()
        {
            if (_inputService == null)
            {
                return;
            }

            float camY = 0;
            float camX = 0;

            if (_inputService.GetButton(InputButton.LeftControl))
            {
                camY = _inputService.GetAxis(InputAxis.MouseX);
                camX = _inputService.GetAxis(InputAxis.MouseY);
            }            

            _mRotH += camY * CamSens.Value;
            _mRotV += camX * CamSens.Value;

            _mRotH = BaseCameraBehaviourAction.ClampAngle(_mRotH, MinHorizontalAngle.Value, MaxHorizontalAngle.Value);
            _mRotV = BaseCameraBehaviourAction.ClampAngle(_mRotV, MinVerticalAngle.Value, MaxVerticalAngle.Value);

            // The lerp factor is damping times frame time: 4 × 0.02 = 0.08, so each frame covers
            // 8% of the remaining angle. LerpAngle takes the shorter way around 360 degrees.
            float hDampRotation = Mathf.LerpAngle(_cachedTransform.localEulerAngles.y, _mRotH, DampingHorizontal.Value * Time.deltaTime);
            float vDampRotation = Mathf.LerpAngle(_cachedTransform.localEulerAngles.x, _mRotV, DampingVertical.Value * Time.deltaTime);

            _cachedTransform.localRotation = Quaternion.Euler(vDampRotation, hDampRotation, _cachedTransform.localEulerAngles.z);


            if (_inputService.GetButtonDown(InputButton.Tab))
            {
                // At 8 the next press wraps to 1; for example 4 becomes 8 and 8 becomes 1.
                speedLevel = speedLevel >= maxSpeedLevel ? 1: speedLevel*2;
                runtimeMenu.SetCameraSpeedLabel(speedLevel);
            }

            if (MoveSpeed.Value > 0)
            {
                // For example, MoveSpeed 50 at 0.02 s and speed level 4 gives 4 units this frame,
                // multiplied by ShiftAdd while Shift is held.
                float moveAmount = MoveSpeed.Value * Time.deltaTime * speedLevel;         

                if (_inputService.GetButton(InputButton.LeftShift))
                {
                    moveAmount *= ShiftAdd.Value;
                }

                _mPos += _inputService.GetAxis(InputAxis.Horizontal) * _cachedTransform.right * moveAmount;

                Vector3 eulerWithoutZ = new Vector3(_cachedTransform.forward.x, _cachedTransform.forward.y, _cachedTransform.forward.z);
                // Moves along the camera's forward vector including its vertical part, so flying
                // while pitched changes height.
                _mPos += _inputService.GetAxis(InputAxis.Vertical) * eulerWithoutZ.normalized * moveAmount;
            }
            
            // This runs even when MoveSpeed is 0, so jumps to the default or a focused position
            // still glide in.
            _cachedTransform.localPosition = Vector3.Lerp(_cachedTransform.localPosition, _mPos, MoveDamping.Value * Time.deltaTime);
        }
    }
}

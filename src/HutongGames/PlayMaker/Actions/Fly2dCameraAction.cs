/*
 * PlayMaker state action that flies a top-down camera. On entering the state it points the owner
 * straight down and subscribes to zoom, movement-toggle and 3D-mode signals, and it unsubscribes
 * on exit. Each update turns Ctrl plus mouse, or else the move axes, into a target position _mPos.
 * Sensitivity is scaled by the average raycast distance to the scene, and the transform eases
 * toward the target. The menu's default-position and focus events overwrite the same target.
 */
using GLOBALDEFINES;
using HutongGames.PlayMaker;
using TellaDor.Services;

using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using Zenject;

using TrainingManager.Signals;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute("JALTALOR Camera")]
    public class Fly2DCameraAction: FsmStateAction
    {
        public FsmFloat ShiftAdd = 4f;
        public FsmFloat CamSens = 0.25f;
        public FsmFloat DampingHorizontal = 4f;
        public FsmFloat DampingVertical = 4f;
        public FsmFloat MoveSpeed = 50f;
        public FsmFloat MoveDamping = 5f;

        /// <summary>
        /// Target position that Update moves and the transform eases toward; OnEnter and the menu
        /// handlers reset it.
        /// </summary>
        private Vector3 _mPos = new Vector3(0, 0, 0);

        /// <summary>
        /// Target height, replaced by each CameraSliderZoom signal; Update lerps _mPos.y toward it.
        /// </summary>
        private float _valueFromSlider = 0.5f;

        private bool _enableMovement = true;

        public FsmEvent To3DStateEvent;

        private Transform _cachedTransform;
        private IInputService _inputService;
        private IAWSCameraService cameraService;
        private SignalBus _signalBus;
        private Camera camera;
        private TMRuntimeMenu runtimeMenu;

        private FsmFloat distanceBetweenRays = 300f;
        private readonly int distanceCamsensRatio = 1150;

        private readonly int camSensKeyboardMultiplier = 5;
        private readonly float defaultCamSens = 0.25f;

        public override void Awake()
        {
            _cachedTransform = Owner.transform;
        }

        [Inject]
        private void Construct(IInputService inputService, IAWSCameraService cameraService, SignalBus signalBus, TMRuntimeMenu runtimeMenu)
        {
            _inputService = inputService;

            this.cameraService = cameraService;

            // camera is assigned only once the camera service reports ready, and that handler then
            // detaches itself.
            cameraService.OnServiceReady += HandleOnCameraServiceReady;

            _signalBus = signalBus;

            this.runtimeMenu = runtimeMenu;
            runtimeMenu.CameraToDefault += HandleOnCameraToDefault;
            runtimeMenu.FocusOnGameObject += HandleOnFocusOnGameObject;
        }

        private void HandleOnCameraToDefault()
        {
            _mPos = runtimeMenu.DefaultCameraPosition;
        }

        private void HandleOnFocusOnGameObject(GameObject go)
        {
            _mPos = go.transform.position;
        }

        public override void OnUpdate()
        {
            Update();
        }

        private void HandleOnCameraServiceReady(IService service)
        {
            camera = cameraService.MainCamera.GetComponent<Camera>();
            cameraService.OnServiceReady -= HandleOnCameraServiceReady;
        }

        public override void OnEnter()
        {
            _mPos = _cachedTransform.transform.position;
            _cachedTransform.transform.rotation = Quaternion.Euler(90, 0, 0);


            // These are subscribed on entry and removed in OnExit, so signals reach this action
            // only while its state is active.
            _signalBus.Subscribe<Camera3DModeSignal>(HandleOnCameraOrthoModePressed);
            _signalBus.Subscribe<CameraSliderZoom>(HandleOnCameraSliderZoom);
            _signalBus.Subscribe<CameraEnableMovement>(HandleOnCameraEnableMovement);
        }

        public override void OnExit()
        {
            _signalBus.Unsubscribe<Camera3DModeSignal>(HandleOnCameraOrthoModePressed);
            _signalBus.Unsubscribe<CameraSliderZoom>(HandleOnCameraSliderZoom);
            _signalBus.Unsubscribe<CameraEnableMovement>(HandleOnCameraEnableMovement);
        }

        private void HandleOnCameraOrthoModePressed()
        {
            // Fires To3DStateEvent on the owning FSM, which leaves this state.
            Fsm.Event(To3DStateEvent);
        }

        private void HandleOnCameraSliderZoom(CameraSliderZoom signal)
        {
            _valueFromSlider = signal.Value;
        }

        private void HandleOnCameraEnableMovement(CameraEnableMovement signal)
        {
            _enableMovement = signal.Value;
        }

        private void Update()
        {
            if (_inputService == null)
            {
                return;
            }

            if (MoveSpeed.Value > 0)
            {
                // moveAmount is both the travel scale and the height lerp factor. For example,
                // MoveSpeed 50 at 0.02 s per frame gives 1, and holding Shift multiplies it by
                // ShiftAdd.
                float moveAmount = MoveSpeed.Value * Time.deltaTime;

                if (_inputService.GetButton(InputButton.LeftShift))
                {
                    moveAmount *= ShiftAdd.Value;
                }

                float camY = 0;
                float camX = 0;                

                if (_inputService.GetButton(InputButton.LeftControl) && _enableMovement)
                {
                    // CamSens is overwritten every frame with a distance-based value, so a camera
                    // far from geometry pans faster.
                    CamSens.Value = CalculateCamSens();
                    
                    camY = _inputService.GetAxis(InputAxis.MouseX) * CamSens.Value;
                    camX = (-_inputService.GetAxis(InputAxis.MouseY)) * CamSens.Value;
                }
                else if (_enableMovement)
                {                    
                    // Keyboard panning uses five times the mouse sensitivity.
                    CamSens.Value = CalculateCamSens() * camSensKeyboardMultiplier;
                    
                    camY = _inputService.GetAxis(InputAxis.Vertical) * CamSens.Value;
                    camX = _inputService.GetAxis(InputAxis.Horizontal) * CamSens.Value;
                }                               


                _mPos += camX * _cachedTransform.right * moveAmount;

                // Mathf.Lerp clamps its factor to 0..1. With moveAmount at or above 1 the height
                // snaps straight to the slider value; at 0.4 it closes 40% of the gap per frame.
                _mPos = new Vector3(_mPos.x, Mathf.Lerp(_mPos.y, _valueFromSlider, moveAmount), _mPos.z);

                Vector3 eulerWithoutZ = new Vector3(_cachedTransform.up.x, _cachedTransform.up.y, _cachedTransform.up.z);
                // Facing straight down, the transform's up vector lies along the ground, so this
                // input pans across the map rather than changing height.
                _mPos += camY * eulerWithoutZ.normalized * moveAmount;
            }

            // Eases the real position toward _mPos; MoveDamping 5 at 0.02 s closes 10% of the gap
            // per frame. This also runs when MoveSpeed is 0, so menu jumps still glide.
            _cachedTransform.localPosition = Vector3.Lerp(_cachedTransform.localPosition, _mPos, MoveDamping.Value * Time.deltaTime);
        }

        private float CalculateCamSens()
        {
            // Divides the mean hit distance by 1150: 575 units gives 0.5, or 2.5 for keyboard
            // panning. With no hit the result is 0 and the 0.25 default is used instead.
            float result = MouseMultiRayDistance();

            if (result == 0) return defaultCamSens;
            else return result/distanceCamsensRatio;
        }

        private float MouseMultiRayDistance()
        {
            // Samples five screen points: the cursor and four diagonal offsets of
            // distanceBetweenRays pixels. Only rays that hit count toward the average.
            List<Vector3> mousePositions = new List<Vector3>();

            mousePositions.Add(Input.mousePosition);
            mousePositions.Add(Input.mousePosition + new Vector3(-distanceBetweenRays.Value, distanceBetweenRays.Value, 0f));
            mousePositions.Add(Input.mousePosition + new Vector3(distanceBetweenRays.Value, distanceBetweenRays.Value, 0f));
            mousePositions.Add(Input.mousePosition + new Vector3(-distanceBetweenRays.Value, -distanceBetweenRays.Value, 0f));
            mousePositions.Add(Input.mousePosition + new Vector3(distanceBetweenRays.Value, -distanceBetweenRays.Value, 0f));

            List<float> distances = new List<float>();

            foreach(Vector3 mousePos in mousePositions)
            {
                if (ShootRay(mousePos, out RaycastHit hitResult))
                {
                    distances.Add(hitResult.distance);
                }
            }

            if (distances.Count > 0) return distances.Average();
            else return 0;
        }

        private bool ShootRay(Vector3 screenPoint, out RaycastHit hitResult)
        {
            Ray ray = camera.ScreenPointToRay(screenPoint);
            // ~0 selects every layer, and trigger colliders are ignored, with no distance limit.
            LayerMask layerMask = ~0;
            var queryTriggerInteraction = QueryTriggerInteraction.Ignore;
            bool hit = Physics.Raycast(ray, out hitResult, Mathf.Infinity, layerMask, queryTriggerInteraction);
            return hit;
        }
    }
}

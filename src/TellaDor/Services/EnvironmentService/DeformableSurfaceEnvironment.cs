using System;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The deformable snow of the scene. It follows the vehicle (the user's, or the replay's
    /// graphic vehicle) to enable the deformable surfaces under it, keeps the snow thickness and
    /// tells its listeners when the snow changes. OnDSReady fires once it is set up.
    /// </summary>
    public class DeformableSurfaceEnvironment : EnvironmentEvent, IDeformableSurfaceEnvironment
    {
        [SerializeField] private Camera _additionalCamera;
        [SerializeField] private bool _enableDeformation = true;
        [SerializeField] private ThicknessSnowMode _thicknessSnowDefault = ThicknessSnowMode.Snow15;

        public override event EnvironmentEventDelegate OnEnvEvent;
        public event Action OnDSReady;

        private ICoroutineService _coroutineService;
        private IVehicleService _vehicleService;
        private DeformableSurfaceController _controller;
        private GameObject _replayVehicle;

        public Camera AdditionalCamera => _additionalCamera;
        public bool EnableDeformation => _enableDeformation;
        public ThicknessSnowMode ThicknessSnowDefault => _thicknessSnowDefault;
        public bool IsReady { get; private set; }

        [Inject]
        private void Inject(ICoroutineService coroutineService, [InjectOptional] IVehicleService vehicleService)
        {
            _coroutineService = coroutineService;
            _vehicleService = vehicleService;
        }

        void Start()
        {
            Transform castPosition = ObjectUtil.IsNotNull(_replayVehicle) ? _replayVehicle.transform : UserVehicleTransform();
            if (_coroutineService != null && ObjectUtil.IsNotNull(castPosition))
            {
                _controller = new DeformableSurfaceController(_coroutineService, castPosition);
                if (_enableDeformation)
                    _controller.InitEnabledDeformableSurfaces();
            }
            IsReady = true;
            OnDSReady?.Invoke();
        }

        private Transform UserVehicleTransform()
        {
            var vehicle = _vehicleService?.MainVehicle as Component;
            return ObjectUtil.IsNotNull(vehicle) ? vehicle.transform : null;
        }

        public void SetReplayVehicle(GameObject replayVehicle)
        {
            _replayVehicle = replayVehicle;
        }

        /// <summary>
        /// Sets the snow thickness; disabled, the snow is gone (no thickness, no deformation).
        /// </summary>
        public void OnThicknessSnow(bool enable, ThicknessSnowMode thickness)
        {
            _enableDeformation = enable;
            _thicknessSnowDefault = enable ? thickness : ThicknessSnowMode.Snow0;
            OnEnvEvent?.Invoke(this, enable);
        }

        public float GetCollisionOffset(Vector3 point)
        {
            if (!_enableDeformation || _controller == null)
                return 0f;
            return _controller.GetCollisionOffset(point);
        }

        void OnDestroy()
        {
            _controller?.Release();
            _controller = null;
        }
    }
}

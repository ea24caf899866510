/*
 * Reports whether the vehicle is under a roof by running the optional RaycastUnderRoof from the
 * vehicle model and firing a VehicleEnterInZone signal with each result. Injection subscribes to
 * both vehicle ready and environment ready, which can arrive in either order. The raycast
 * coroutine starts once both have happened and a raycaster was injected. Spawning pauses the
 * raycaster, and Dispose stops it.
 */
namespace TellaDor.Vehicles
{
    using System.Collections;
    using UnityEngine;
    using Services;
    using Services.EnvironmentService;
    using VehicleDynamics;
    using Zenject;

    public class VehicleInZoneVehicleBehaviour : BaseUserVehicleBehaviour
    {
        private SignalBus _signalBus;
        private IVehicleService _vehicleService;
        private IEnvironmentService _environmentService;
        /// <summary>
        /// Copied to the raycaster when casting starts; the inspector limits it to between 1 and 5
        /// seconds.
        /// </summary>
        [Range(1, 5)] public float RaycastIntervalInSeconds = 1f;
        private IEnumerator _rayCastForCeiling;
        private bool _isStarted;
        private bool _environmentReady;
        private bool _inside;
        private Transform _modelTransform;
        private WaitForSecondsRealtime _waitForSeconds;
        private RaycastHit[] _results;
        private RaycastUnderRoof _raycaster;
        
        [Inject]
        private void Construct(IVehicleService vehicleService,
                               IEnvironmentService environmentService,
                               SignalBus signalBus, 
                               [InjectOptional] RaycastUnderRoof raycastUnderRoof)
        {
            _vehicleService = vehicleService;
            _environmentService = environmentService;
            _signalBus = signalBus;
            _raycaster = raycastUnderRoof;
            
            _vehicleService.SubscribeVehicleReady(HandleVehicleReady);
            _environmentService.OnServiceReady += HandleEnvironmentReady;
        }

        private void HandleEnvironmentReady(IService service)
        {
            // Unsubscribes at once so the event triggers this handler at most once;
            // HandleVehicleReady may still call it directly.
            _environmentService.OnServiceReady -= HandleEnvironmentReady;
            _environmentReady = true;

            if (_raycaster == null) { return; }
            
            // If the vehicle is not ready yet, no model transform exists and raycasting is
            // started once the vehicle becomes ready.
            if (_modelTransform != null && !_isStarted)
            {
                // The flag keeps a second call from starting another coroutine or adding the
                // under-roof handler twice.
                _isStarted = true;
                _raycaster.CasterTransform = _modelTransform;
                _raycaster.RaycastIntervalInSeconds = RaycastIntervalInSeconds;
                _raycaster.OnUnderRoof += HandleUnderRoof;
                
                _rayCastForCeiling = _raycaster.RayCastForCeiling();
                StartCoroutine(_rayCastForCeiling);
            }
        }
        
        private void HandleUnderRoof(bool inside)
        {
            _signalBus?.Fire<VehicleEnterInZone>(new VehicleEnterInZone(inside));
        }
        
        private void HandleVehicleReady()
        {
            _modelTransform = _vehicleService.MainVehicle.Model3D.transform;
            // If the environment was ready first, its handler returned without starting because no
            // model transform existed yet, so it is called again now; the service argument is not
            // used.
            if (_environmentReady) HandleEnvironmentReady(null);
        }

        public override void StartSpawn()
        {
            if (_raycaster != null) _raycaster.Paused = true;
        }

        public override void EndSpawn()
        {
            if (_raycaster != null) _raycaster.Paused = false;
        }

        public override void Dispose()
        {
            _raycaster?.Stop();
            if(_rayCastForCeiling != null) StopCoroutine(_rayCastForCeiling);
            // With the raycaster cleared, later StartSpawn and EndSpawn calls do nothing.
            _raycaster = null;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawRay(_modelTransform.position, _modelTransform.up);
        }
    }
}

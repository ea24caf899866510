/*
 * Toggles the shadow manager's tunnel distance when a known camera collider enters this trigger,
 * and switches out of tunnel once a vehicle spawn follows. The collider-to-controller map is
 * static, so the first instance initialised outside training-manager mode builds it for every
 * trigger. Destroying any instance while the map exists clears it for all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.SimulatorModes;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;
using TellaDor.Services.EnvironmentService;

namespace Perception
{
    public class ShadowTunnelTrigger : MonoBehaviour, IInitializeInScene
    {
        [Inject] private IVehicleService _vehicleService;
        [Inject] private IShadowManager shadowManager;
        [Inject] private IAWSCameraService _cameraService;
        [Inject] private IOrchestrator _orchestrator;
        [Inject] private ISimulatorModes mode;

        /// <summary>
        /// Shared by all triggers; only its keys are read here.
        /// </summary>
        private static Dictionary<Collider, BasePerceptionController> _dict;
        private IAWSPIPOCameraService _pipoCameraService;

        private Collider _col;
        private bool isPIVehicle;

        /// <summary>
        /// Runs after field injection, so the vehicle service and orchestrator are already set.
        /// </summary>
        [Inject]
        private void OnInjections()
        {
            _vehicleService.OnCompletedSpawn += _vehicleService_OnCompletedSpawn;
            SubscribeToFlow(_orchestrator);
        }
        /// <summary>
        /// Calls OutOfTunnel if a collider was recorded on entry and it still matches a key, or if
        /// this trigger came through the three-argument InitializeInScene and the map has an entry;
        /// the record is cleared in every case.
        /// </summary>
        void _vehicleService_OnCompletedSpawn()
        {
            if (_col.IsNull())
                return;

            foreach (var item in _dict)
            {
                if (item.Key == _col || isPIVehicle)
                {
                    shadowManager.OutOfTunnel();
                    _col = null;
                    return;
                }
            }

            _col = null;
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            if (_dict == null && !mode.IsTrainingManagerMode())
            {
                _dict = new Dictionary<Collider, BasePerceptionController>();
                var c = _cameraService.MainCamera.GetComponent<LogicCamera>().CameraCollider;
                // The cast throws InvalidCastException if the main logic camera carries another
                // controller type.
                BasePerceptionController perceptionController = (CameraPerceptionController) _cameraService.MainLogicCamera.PerceptionController;
                _dict.Add(c, perceptionController);
            }
        }
        /// <summary>
        /// Marks this trigger so that any collider counts as a match, and listens to the vehicle
        /// service passed in.
        /// </summary>
        public void InitializeInScene(IAWSPIPOCameraService cameraService,
            IVehicleService vehicleService, IEnvironmentService environmentService)
        {
            InitializeInScene();
            this._vehicleService = vehicleService;
            _vehicleService.OnCompletedSpawn += _vehicleService_OnCompletedSpawn;
            isPIVehicle = true;
        }

        public void OnDestroy()
        {
            if (_dict != null)
            {

                if (_vehicleService.IsNotNull())
                    _vehicleService.OnCompletedSpawn -= _vehicleService_OnCompletedSpawn;

                _dict.Clear();
                _dict = null;
            }
        }

        /// <summary>
        /// With isPIVehicle set, the first map entry matches whatever collider entered, so the map
        /// needs just one entry.
        /// </summary>
        void OnTriggerEnter(Collider c)
        {
            if (_dict == null)
                return;

            foreach (var item in _dict)
            {
                if (item.Key == c || isPIVehicle)
                {
                    shadowManager.ToggleTunnelDistance();
                    _col = c;
                    return;
                }
            }
        }

    }
}

/*
 * Drives alternating left and right police lights while the driver holds the V control and the
 * vehicle's ignition is not off. Zenject injection stores the services and registers for scene
 * initialize and finalize. InitializeInScene caches renderers, looks up the ignition, starts dark
 * and subscribes to V press, V release and ignition changes. While the lights are enabled, a
 * coroutine flips sides every BlinkTimeInterval seconds, switching the lights in the two lists and
 * setting matching shader floats on every child mesh renderer. Releasing V, turning the ignition
 * off or calling TurnOff ends it, and FinalizeInScene removes the subscriptions.
 */
namespace TellaDor.Vehicles
{
    using System.Collections.Generic;
    using Services;
    using SimulatorModes;
    using UnityEngine;
    using Zenject;
    
    public class PoliceLightHandler : MonoBehaviour, IInitializeInScene, IFinalizeInScene
    {
        public bool IsReady { get; private set; }
        
        private const string L_LIGHT_SHADER_KEY = "_R";
        private const string R_LIGHT_SHADER_KEY = "_G";

        private ICoroutineService coroutineService;
        private IOrchestrator orchestrator;
        private VehicleDynamics.IVehicleService vehicleService;
        private IInputService inputService;

        private ISimulatorModes simMode;
        
        public List<Light> LeftLight;
        public List<Light> RightLight;
        public float BlinkTimeInterval;
        
        private MeshRenderer[] _meshRenderers;
        private VehicleDynamics.IIgnitionController ignitionController;
        public bool _blinking { get; private set; }
        public bool leftLightOn { get; private set; }

        private MaterialPropertyBlock _block;
        private int _blinkRun;

        [Inject]
        void Inject(IInputService inputService, VehicleDynamics.IVehicleService vehicleService, IOrchestrator orchestrator,
                    ICoroutineService coroutineService, ISimulatorModes modes)
        {
            // Once Init has run, later injections are ignored, so the services and the flow
            // registration are set up only once.
            if(IsReady) return;

            this.inputService = inputService;
            this.vehicleService = vehicleService;
            this.orchestrator = orchestrator;
            this.coroutineService = coroutineService;
            simMode = modes;
            
            SubscribeToFlow(this.orchestrator);
        }
        
        public void Init()
        {
            _block = new MaterialPropertyBlock();
            // Includes inactive children, so renderers that are disabled at start still receive
            // the shader values.
            _meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
            IsReady = true;
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            this.orchestrator.SubscribeInitializeInScene(this);
            this.orchestrator.SubscribeFinalizeInScene(this);
        }
        
        public void InitializeInScene()
        {
            Init();
            
            ignitionController = GetIgnitionController();
            TurnOff();
            SubscribeToEvents();

            // If V is already held when the scene starts, no press event will arrive, so blinking
            // starts here when there is power.
            if (HasElectricity() && inputService.GetButton((int)DriverControls.V))
            {
                OnEnableLights(new InputEventData());
            }
        }

        private VehicleDynamics.IIgnitionController GetIgnitionController()
        {
            // In replay mode there is no ignition controller, so HasElectricity stays false and
            // the lights never start.
            return simMode.IsReplayMode() ? null : vehicleService.MainVehicle.GetComponentInVehicle<VehicleDynamics.IIgnitionController>();
        }

        private void SubscribeToEvents()
        {
            inputService.SubscribeButtonPressed(OnEnableLights, (int)DriverControls.V);
            inputService.SubscribeButtonReleased(OnDisableLights, (int)DriverControls.V);
            if(ignitionController != null)
                ignitionController.OnStatusChanged += OnIgnitionStatusChanged;
        }

        private void OnIgnitionStatusChanged(VehicleDynamics.IgnitionState newStatus)
        {
            if (newStatus == VehicleDynamics.IgnitionState.Off)
            {
                OnDisableLights(new InputEventData());
                return;
            }

            // Any state other than off restarts blinking if V is still held, so holding V while
            // switching the ignition on lights them.
            if (inputService.GetButton((int)DriverControls.V))
            {
                OnEnableLights(new InputEventData());
            }
        }

        private void OnEnableLights(InputEventData inputEventData)
        {
            if (!HasElectricity())
            {
                return;
            }
            
            // The flag stops a second press from starting a second loop, and bumping _blinkRun
            // marks any older loop still waiting as stale. For example, with press, release and
            // press again within one interval, the first loop holds run 1, sees _blinkRun 2 when
            // it wakes and exits, which leaves only the new loop.
            if(!_blinking)
            {
                _blinking = true;
                _blinkRun++;
                coroutineService.StartCoroutine(this, Blink(BlinkTimeInterval));
            }
        }
        private void OnDisableLights(InputEventData inputEventData)
        {
            coroutineService.StopCoroutine(this, Blink(BlinkTimeInterval));
            TurnOff();
        }

        /// <summary>
        /// Alternates sides every blinkTime seconds, starting with the left side lit, until the
        /// blinking flag goes false or a newer loop has started.
        /// </summary>
        private IEnumerator<float> Blink(float blinkTime)
        {
            // Captured once so this loop can tell whether a newer loop has replaced it.
            var run = _blinkRun;
            var currentState = true;
            while (_blinking && run == _blinkRun)
            {
                SetLights(currentState);
                leftLightOn = currentState;
                currentState = !currentState;
                yield return CoroutineUtils.WaitForSeconds(blinkTime);
            }
        }

        private void SetShader(MeshRenderer renderer, string shaderKey, bool status)
        {
            // Reads the renderer's current block first so its other properties are kept, then
            // writes it back with only this key changed. _block is a single scratch object shared
            // by all renderers.
            renderer.GetPropertyBlock(_block);
            _block.SetFloat(shaderKey, status ? 1 : 0);
            renderer.SetPropertyBlock(_block);
        }

        public void TurnOff()
        {
            // Clearing the flag makes a running Blink loop exit on its next check without lighting
            // a side again.
            _blinking = false;
            
            foreach (var mr in _meshRenderers)
            {
                SetShader(mr, L_LIGHT_SHADER_KEY, false);
                SetShader(mr, R_LIGHT_SHADER_KEY, false);

            }

            foreach (var light in LeftLight)
            {
                light.enabled = false;
            }

            foreach (var light in RightLight)
            {
                light.enabled = false;
            }
        }

        public void SetLights(bool left)
        {
            foreach (var mr in _meshRenderers)
            {
                // Each renderer gets 1 under the lit side's key and 0 under the other, so the
                // shader values and the Light components always agree on which side is on.
                SetShader(mr, L_LIGHT_SHADER_KEY, left);
                SetShader(mr, R_LIGHT_SHADER_KEY, !left);

            }

            foreach (var light in LeftLight)
            {
                light.enabled = left;
            }

            foreach (var light in RightLight)
            {
                light.enabled = !left;
            }
        }

        private bool HasElectricity()
        {
            return ignitionController != null && ignitionController.Status != VehicleDynamics.IgnitionState.Off;
        }

        public void FinalizeInScene()
        {
            inputService.UnsubscribeButtonPressed(OnEnableLights, (int)DriverControls.V);
            inputService.UnsubscribeButtonReleased(OnDisableLights, (int)DriverControls.V);
            if (ignitionController != null)
                ignitionController.OnStatusChanged -= OnIgnitionStatusChanged;
            coroutineService.StopCoroutine(this, Blink(BlinkTimeInterval));
            // Clears both light lists and drops the property block, so after finalizing the
            // handler holds no scene lights.
            LeftLight.Clear();
            RightLight.Clear();
            _block.Clear();
            _block = null;
        }
    }
}

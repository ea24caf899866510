/*
 * Renders a reflection probe again after each environment configuration and each completed vehicle
 * spawn, not when the distance changes. Distance callbacks only set currentPriority: HIGH for the
 * three nearest levels, MEDIUM for Mid and MidFar, LOW for Far and VeryFar. Each trigger starts a
 * coroutine that waits refreshDelay seconds, then passes a render action and the priority of that
 * moment to the shared Queue. Initialize(queue) has to run first so that Queue and probe are set.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace Core.CullingSystem.Behaviours
{
    public class ReflectionProbeCullingBehaviour : BaseCullingBehaviour
    {

        [Inject]
        private IEnvironmentService environmentService;

        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;

        /// <summary>
        /// Seconds of game time waited by WaitForSeconds before the render is queued.
        /// </summary>
        public float refreshDelay = 2.0f;

        private ReflectionProbe probe;
        private Priority currentPriority;

        protected override void Initialize()
        {
            this.probe = GetComponent<ReflectionProbe>();
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
            vehicleService.OnCompletedSpawn += OnSpawnVehicle;
        }

        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            RenderProbe(true);
        }

        private void OnSpawnVehicle()
        {
            RenderProbe(true);
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            currentPriority = Priority.HIGH;
        }

        public override void SetNearDistanceBehaviour()
        {
            currentPriority = Priority.HIGH;
        }

        public override void SetMidNearDistanceBehaviour()
        {
            currentPriority = Priority.HIGH;
        }

        public override void SetMidDistanceBehaviour()
        {
            currentPriority = Priority.MEDIUM;
        }

        public override void SetMidFarDistanceBehaviour()
        {
            currentPriority = Priority.MEDIUM;
        }

        public override void SetFarDistanceBehaviour()
        {
            currentPriority = Priority.LOW;
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            currentPriority = Priority.LOW;
        }

        private void RenderProbe(bool force = false)
        {
            // Calls that are not forced return without doing anything; both event handlers pass
            // true.
            if(force == false)
            {
                return;
            }
            StartCoroutine(DelayedRenderProbe());
        }

        private IEnumerator DelayedRenderProbe()
        {
            yield return new WaitForSeconds(refreshDelay);

            // currentPriority is read after the delay, so distance changes during the wait do
            // count. The probe renders only when the queue runs the action.
            Queue.EnqueueProbe(this, () => { probe.RenderProbe(); } , currentPriority);
        }

        public override void Destroy()
        {
            if (environmentService != null)
            {
                environmentService.OnEnvConfiguration -= OnEnvConfiguration;
            }
            if (vehicleService != null)
            {
                vehicleService.OnCompletedSpawn -= OnSpawnVehicle;
            }
            // Unity's overloaded comparison makes this false once the component has been
            // destroyed.
            if (this != null)
            {
                StopCoroutine(DelayedRenderProbe());
            }
        }
    }
}

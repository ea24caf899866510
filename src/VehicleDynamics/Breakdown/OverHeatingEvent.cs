namespace VehicleDynamics.Breakdown
{
    using UnityEngine;
    using TellaDor.Services;

    /// <summary>
    /// The overheating smoke: FireSmokeEvent creates the descriptor's smoke prefab under the vehicle
    /// model at the descriptor's position, StopSmokeEvent removes it. Firing twice keeps one smoke.
    /// </summary>
    public class OverHeatingEvent
    {
        private OverHeatSmokeDescriptor descriptor;
        private Transform parent;
        private IGameObjectCreationService gameObjectCreationService;
        private GameObject smoke;

        public bool IsSmoking => smoke != null;

        public void Init(OverHeatSmokeDescriptor smokeDescriptor, Transform smokeParent, IGameObjectCreationService creationService)
        {
            descriptor = smokeDescriptor;
            parent = smokeParent;
            gameObjectCreationService = creationService;
        }

        /// <summary>
        /// A model without a smoke descriptor or prefab shows no smoke.
        /// </summary>
        public void FireSmokeEvent()
        {
            if (smoke != null || descriptor == null || descriptor.smokePrefab == null)
            {
                return;
            }
            smoke = gameObjectCreationService.Create(descriptor.smokePrefab);
            smoke.transform.SetParent(parent, false);
            smoke.transform.localPosition = descriptor.smokePosition;
        }

        public void StopSmokeEvent()
        {
            if (smoke == null)
            {
                return;
            }
            gameObjectCreationService.Destroy(smoke);
            smoke = null;
        }
    }
}

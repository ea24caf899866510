/*
 * Registers the DeformableTerrain on its own GameObject with the deformable terrain service when
 * the orchestrator initializes the scene, and unregisters it at scene finalization. Zenject method
 * injection supplies the orchestrator and the service, and subscribes this component to both
 * phases. Training manager mode skips registration, and a missing service is logged instead.
 */
using UnityEngine;
using Zenject;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(MultiTag))]
    [RequireComponent(typeof(DeformableTerrain))]
    public class DeformableTerrainWrapper : MonoBehaviour, IInitializeInScene, IFinalizeInScene
    {
        [HideInInspector]
        public bool isInitialized = false;

        [HideInInspector]
        public int Id = 0;

        IDeformableTerrainsOperationsService _deformableTerrainService;
        [Inject] TellaDor.SimulatorModes.ISimulatorModes simMode;


        DeformableTerrain _defTerrain;

        [Zenject.Inject]
        void Inject(IOrchestrator orchestrator, IDeformableTerrainsOperationsService service)
        {
            // A component that is inactive or disabled at injection time keeps no service and
            // never subscribes, so the orchestrator never initializes or finalizes it.
            if (!isActiveAndEnabled)
                return;

            _deformableTerrainService = service;
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInScene(this);
        }

        public void InitializeInScene()
        {
            if (simMode.IsTrainingManagerMode())
            {
                return;
            }
            
            if (_deformableTerrainService == null)
            {
                Debug.LogError("Deformable Terrain Service is null. Terrain cannot be initialized");
                return;
            }

            _defTerrain = GetComponent<DeformableTerrain>();
            _deformableTerrainService.RegisterTerrain(_defTerrain);
        }

        public void FinalizeInScene()
        {
            _deformableTerrainService.UnregisterTerrain(_defTerrain);
        }
    }
}

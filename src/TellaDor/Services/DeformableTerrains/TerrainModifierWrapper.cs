/*
 * Registers the TerrainModifier on its GameObject with the deformable terrain service when the
 * orchestrator initializes the scene, and unregisters it at finalization. It subscribes whatever
 * its enabled state and in every simulator mode; the service itself skips modifiers that are
 * disabled when registration runs.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(TerrainModifier))]
    public class TerrainModifierWrapper : MonoBehaviour, IInitializeInScene, IFinalizeInScene {

        IDeformableTerrainsOperationsService _deformableTerrainService;
        TerrainModifier _modifier;

        [Zenject.Inject]
        void Inject(IOrchestrator orchestrator, IDeformableTerrainsOperationsService deformableService)
        {
            _deformableTerrainService = deformableService;

            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInScene(this);
        }

        public void InitializeInScene()
        {
            // With no service, an error is logged and the modifier is never registered.
            if (_deformableTerrainService == null)
            {
                Debug.LogError("Deformable Terrain Service is null. This terrain modifier cannot be initialized");
                return;
            }

            _modifier = GetComponent<TerrainModifier>();
            _deformableTerrainService.RegisterTerrainModifier(_modifier);
        }
        
        public void FinalizeInScene()
        {
            _deformableTerrainService.UnregisterTerrainModifier(_modifier);
        }

    }
}

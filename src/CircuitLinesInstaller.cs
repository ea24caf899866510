/*
 * Registers circuit-line services in the Zenject container according to the sim mode. Training
 * manager mode gets the editor lines manager, the line controller factory, the edit and distance
 * canvases and a node factory. Instructor mode and training manager mode both get the line
 * renderer factory. Instructor mode also gets a PICircuitLinesSync. The injected settings supply
 * every prefab used here, so they have to be bound before these bindings are installed.
 */
using RouteCreator;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using UnityEngine;
using Zenject;

public class CircuitLinesInstaller : SMKMonoInstaller
{
    [Inject] private CircuitLineSettings _settings;
    [Inject] IContextService context;

    public override void InstallBindings()
    {
        if (SimMode.IsTrainingManagerMode())
        {
            // One manager is instantiated from the Resources prefab and bound both to its own type
            // and to all of its interfaces.
            Container.BindInterfacesAndSelfTo<TrainingManagerEditorCircuitLinesManager>().FromComponentInNewPrefabResource("Prefabs/tm_CircuitLineManager").AsSingle();
            Container.BindFactory<Vector3, CircuitLineController, CircuitLineController.LineControllerFactory>();
            Container.BindFactory<EditCircuitLinesCanvas, EditCircuitLinesCanvas.EditCircuitLinesCanvasFactory>().FromComponentInNewPrefab(_settings.editCircuitLinesCanvas);
            Container.BindFactory<DistanceToNextNodeCanvas, DistanceToNextNodeCanvas.DistanceToNextNodeCanvasFactory>().FromComponentInNewPrefab(_settings.distanceToNextNodeCanvas);
            // Each node is built from the three given arguments, and the new instance is parented
            // under a "CircuitLineNodes" group object.
            Container.BindFactory<Vector3, int, int, TmCircuitLineNode, TmCircuitLineNode.NodeFactory>()
                .FromComponentInNewPrefab(_settings.circuitLineNodePrefab)
                .UnderTransformGroup("CircuitLineNodes");
        }

        context.GetVariableValue<bool>("ExerciseType");

        if (SimMode.IsInstructorMode() || SimMode.IsTrainingManagerMode() )
        {
            Container.BindFactory<CircuitLineRenderer, CircuitLineRenderer.CircuitLineRendererFactory>()
                .FromComponentInNewPrefab(_settings.circuitLineRenderer)
                .UnderTransformGroup("CircuitLineRenderers");
        }

        if (SimMode.IsInstructorMode())
        {
            // NonLazy creates the sync object while the bindings are installed, even though
            // nothing asks for it. Its Construct method then registers for network messages.
            Container.Bind<PICircuitLinesSync>().FromComponentInNewPrefab(_settings.piCircuitLineSyncPrefab).AsSingle().NonLazy();
        }
    }

    /// <summary>
    /// Serializable so the settings asset can fill these fields in the inspector.
    /// </summary>
    [Serializable]
    public class CircuitLineSettings
    {
        [Header("Prefabs")]
        public GameObject circuitLineRenderer;
        public Material TMModeMaterial;
        /// <summary>
        /// PICircuitLinesSync uses this material for the lines it builds from server data.
        /// </summary>
        public Material SimModeMaterial;
        public GameObject circuitLineNodePrefab;
        public GameObject editCircuitLinesCanvas;
        public GameObject distanceToNextNodeCanvas;
        public GameObject piCircuitLineSyncPrefab;
        [Header("Node UI settings")]
        public NodeUISettings nodeUISettings;
        [Header("Default line paramenters")]
        public float defaultLineWidth;
        [Tooltip("Line needs to be a bit above from the floor to be seen. This height above from floor is set here.")]
        public float lineHeightInSimMode;

    }
}

/*
 * Binds the training manager editor scene's service, menu, dialog, input-to-entities manager,
 * add-item panel, route factories and camera signals, but only in training manager mode. In any
 * other mode InstallBindings returns before binding anything.
 */
using TellaDor.Services.TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

public class TrainingManagerSceneInstaller : TellaDor.Services.JALTALORMonoInstaller
{
    [SerializeField] private GameObject _trainingManagerServicePrefab;
    [SerializeField] private GameObject _trainingManagerInputToEntitiesPrefab;
    [SerializeField] private GameObject _createOnScenePanel;
    [SerializeField] private RouteCreator.RouteCreatorManager userVehicleRoutePrefab;
    [SerializeField] private RouteCreator.RouteCreatorManager trafficRoutePrefab;

    public override void InstallBindings()
    {
        if (!SimMode.IsTrainingManagerMode())
        {
            return;
        }

        Container.BindInterfacesTo<TrainingManagerEditorSceneService>()
            .FromComponentInNewPrefab(_trainingManagerServicePrefab)
            .AsSingle();
               
        Container.BindInterfacesAndSelfTo<TMRuntimeMenu>()
        .FromComponentInNewPrefabResource("TMRuntimeMenu")
        .AsSingle();

        Container.BindInterfacesAndSelfTo<TMRuntimeDialog>()
        .FromComponentInNewPrefabResource("TMRuntimeDialog")
        .AsSingle();

        // Binding the manager together with IInitializable makes the same prefab instance
        // injectable and lets the container call its Initialize.
        Container.Bind(typeof(TrainingManager.TMInputToEntitiesManager), typeof(IInitializable))
            .FromComponentInNewPrefab(_trainingManagerInputToEntitiesPrefab)
            .AsSingle();

        Container.Bind<AddItemController>().FromComponentInNewPrefab(_createOnScenePanel).AsSingle();

        InstallRoute();

        Container.DeclareSignal<CameraOrthoModeSignal>();
        Container.DeclareSignal<Camera2DModeSignal>();
        Container.DeclareSignal<Camera3DModeSignal>();
        Container.DeclareSignal<CameraSliderZoom>();
        Container.DeclareSignal<CameraEnableMovement>();
    }

    private void InstallRoute()
    {
        // Both factories make the same type and are told apart by the ids userVehicle and traffic,
        // so a consumer must inject with the matching id; each Create builds a new instance from
        // that prefab.
        Container.BindFactory<RouteCreator.RouteCreatorManager, RouteCreatorManager.Factory>().WithId("userVehicle").FromComponentInNewPrefab(userVehicleRoutePrefab);
        Container.BindFactory<RouteCreator.RouteCreatorManager, RouteCreatorManager.Factory>().WithId("traffic").FromComponentInNewPrefab(trafficRoutePrefab);
    }
}

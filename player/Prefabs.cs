using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace Player
{
    /// <summary>
    /// The prefabs that src/ loads by name from Resources, and the ones that the installers' inspector fields point at, as
    /// their prefab files held them: a GameObject with the components that its binding or its users need.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.Register(ProjectContext.ProjectContextResourcePath, BuildProjectContext);
            Resources.Register("NetworkManager", BuildNetworkManager);
            SceneBuilder.RegisterPrefab("NetworkMessages", "TellaDor.Services.NetworkMessageService");
            Resources.Register("RegistryService", BuildRegistry);
            SceneBuilder.RegisterPrefab("GlobalLocutionService", "TellaDor.Services.Locutions.GlobalLocutionService");
            SceneBuilder.RegisterPrefab("SceneryService", "TellaDor.Services.GlobalSceneryService");
            SceneBuilder.RegisterPrefab("Orchestrator", "TellaDor.Services.OrchestratorFromList");
            SceneBuilder.RegisterPrefab("Installers/Default/ProductInstallerPrefab", "DefaultProductInstaller");
            SceneBuilder.RegisterPrefab("CullingManager", "Core.CullingSystem.CullingManager");
            Resources.Register("Prefabs/TrainingManagerRuntimeService", Scenes.TrainingManagerRuntimeService);
            Resources.Register("DefaultTelemetryToBabel", () => SceneBuilder.Serialized(SceneBuilder.Asset("TellaDor.Services.Telemetry.TelemetryToBabel")));
            Gui.Register();
            Fsms.Register();
            Resources.Register(TrainingManagerFsm, BuildTrainingManagerFsm);
        }

        /// <summary>The simulator FSM of the training-manager product (its Product_SimulatorFsmPrefabName).</summary>
        public const string TrainingManagerFsm = "SC_TrainingManagerFSM";

        /// <summary>
        /// The training-manager product's simulator FSM: on "StartSimulator" (sent once the editor's global services are
        /// up) it runs the licence check as the simulator's FSM does, then sets the flow to the menu and loads the editor's
        /// menu scene (EditorScene), where the editor's user goes on. It holds none of the simulator's other states: their checks and exercise actions take the
        /// services (interop, the runtime training manager) that this mode neither starts nor installs.
        /// </summary>
        private static GameObject BuildTrainingManagerFsm()
        {
            FsmBuilder b = new FsmBuilder(TrainingManagerFsm, "Simulator");
            FsmObject result = b.Var<FsmObject>("InteropResult");
            b.State("Wait Start",
                    FsmBuilder.Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Start"))
                .State("Check Simulator",
                    FsmBuilder.Action("TellaDor.PlayMaker.Actions.CheckSimAction", "eventContinue", "CONTINUE", "eventError", "ERROR",
                        "storeSimulatorInfo", b.Var<FsmObject>("SimulatorInfo"), "storeInteropResultsIn", result))
                .State("Editor Menu",
                    FsmBuilder.Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Menu"),
                    FsmBuilder.Action("HutongGames.PlayMaker.Actions.LoadLevel", "levelName", EditorScene.Menu, "additive", true))
                .State("Error",
                    FsmBuilder.Action("TellaDor.PlayMaker.Actions.GUIServiceShowPopupAction", "popupPrefabNameID", Gui.DefaultPopup,
                        "popupData", new FsmVar { variableName = result.Name, NamedVar = result, Type = VariableType.Object },
                        "acceptEvent", "ACCEPT", "showAcceptButton", true, "closeOnClick", true));
            b.On("Wait Start", "StartSimulator", "Check Simulator")
                .On("Check Simulator", "CONTINUE", "Editor Menu").On("Check Simulator", "ERROR", "Error");
            return b.Start("Wait Start");
        }

        /// <summary>
        /// The network manager with the discovery it announces the session through (SimNetworkManager takes it in
        /// Awake). The project adds no player object per connection (its objects are spawned by its own spawn
        /// messages, with client authority), so the manager creates none. Its offline scene is the starting scene: the
        /// host's stop goes back to it, leaving the exercise's scenes (its online scene, the scenery's occlusion scene
        /// that SetOcclusionScene names, and SimulationScene on top of it).
        /// </summary>
        private static GameObject BuildNetworkManager()
        {
            GameObject gameObject = SceneBuilder.Object("NetworkManager", "TellaDor.Services.SimNetworkDiscovery.SimNetworkDiscovery",
                "TellaDor.Services.SimNetworkManager");
            SceneBuilder.Set(SceneBuilder.Of(gameObject, "TellaDor.Services.SimNetworkManager"), "m_AutoCreatePlayer", false);
            SceneBuilder.Set(SceneBuilder.Of(gameObject, "TellaDor.Services.SimNetworkManager"), "m_OfflineScene", Scenes.Starting);
            return gameObject;
        }

        /// <summary>
        /// The RegistryService with its network registry: the network prefabs of the vehicle database.
        /// </summary>
        private static GameObject BuildRegistry()
        {
            GameObject gameObject = SceneBuilder.Object("RegistryService", "TellaDor.Services.Registry.RegistryService");
            SceneBuilder.Set(SceneBuilder.Of(gameObject, "TellaDor.Services.Registry.RegistryService"), "NetworkRegistry", new System.Collections.Generic.List<GameObject>(VehicleData.NetworkPrefabs));
            // What a replay makes again from the recording's ids: the record service's services object and the network prefabs
            // that are replay objects too.
            SceneBuilder.Set(SceneBuilder.Of(gameObject, "TellaDor.Services.Registry.RegistryService"), "ReplayRegistry", new System.Collections.Generic.List<GameObject>(VehicleData.NetworkPrefabs
                .Where(p => p.GetComponent<TellaDor.Services.Registry.RegistrableIdentity>().IsRegistredOnType(TellaDor.Services.Registry.RegistryType.Replay))) { Resources.BuildPrefab(Scenes.ServicesRecorder) });
            return gameObject;
        }

        /// <summary>
        /// The ProjectContext with the global installers in their order (GlobalInstaller first: the others read the
        /// configuration and mode it sets) and the prefabs their inspector fields point at.
        /// </summary>
        private static GameObject BuildProjectContext()
        {
            GameObject gameObject = new GameObject("ProjectContext");
            ProjectContext context = gameObject.AddComponent<ProjectContext>();
            MonoInstaller[] installers = SceneBuilder.Components<MonoInstaller>(gameObject,
                "GlobalInstaller", "TellaDor.Services.GlobalServicesInstaller", "GlobalInputInstaller", "GlobalOutputInstaller",
                "VehicleDatabaseInstaller", "ProductInstaller");
            context.Installers.AddRange(installers);

            Component global = SceneBuilder.Of(gameObject, "GlobalInstaller");
            SceneBuilder.Set(global, "SessionTimeManager", SceneBuilder.Of(SceneBuilder.Prefab("SessionTimeManager", "SessionTimeManager"), "SessionTimeManager"));
            SceneBuilder.Set(global, "LocalizationDataSetting", LocalizationData.Setting());

            GameObject inputSystem = SceneBuilder.Prefab("InputSystem", "RewiredInputSystem", "InputMapSystem");
            Component services = SceneBuilder.Of(gameObject, "TellaDor.Services.GlobalServicesInstaller");
            SceneBuilder.Set(services, "loadAssetsFrom", "Prefab");
            SceneBuilder.Set(services, "inputSystem", inputSystem);
            SceneBuilder.Set(services, "coroutineService", SceneBuilder.Prefab("CoroutineService", "CoroutineService"));
            GameObject productService = SceneBuilder.Prefab("ProductService", "TellaDor.Services.ProductService.ProductService");
            SceneBuilder.Set(SceneBuilder.Of(productService, "TellaDor.Services.ProductService.ProductService"), "_productDataSetting", ProductData.Setting());
            SceneBuilder.Set(services, "productService", productService);
            SceneBuilder.Set(services, "assetBundleService", SceneBuilder.Prefab("AssetBundleService", "TellaDor.Services.AssetBundleService"));
            SceneBuilder.Set(services, "globalAudioService", SceneBuilder.Prefab("GlobalAudioService", "TellaDor.Services.Audio.GlobalAudioService"));
            SceneBuilder.Set(services, "machineryGlobalAudioService", SceneBuilder.Prefab("MachineryGlobalAudioService", "TellaDor.Services.Audio.MachineryGlobalAudioService"));
            SceneBuilder.Set(services, "globalCameraService", SceneBuilder.Prefab("GlobalCameraService", "TellaDor.Services.GlobalCameraService"));
            SceneBuilder.Set(SceneBuilder.Of(gameObject, "GlobalInputInstaller"), "inputSystem", inputSystem);
            SceneBuilder.Set(SceneBuilder.Of(gameObject, "GlobalOutputInstaller"), "outputSystem", SceneBuilder.Prefab("OutputSystem", "OutputService"));

            Component database = SceneBuilder.Of(gameObject, "VehicleDatabaseInstaller");
            if (database != null)
            {
                object settings = System.Activator.CreateInstance(database.GetType().GetNestedType("Settings"));
                GameObject databasePrefab = SceneBuilder.Prefab("VehicleDatabaseService", "TellaDor.Services.VehicleDatabaseService", "VehicleDatabase.DataModel.DataModelManager", "VehicleFactory.VehiclePiecesCollection");
                Component databaseService = SceneBuilder.Of(databasePrefab, "TellaDor.Services.VehicleDatabaseService");
                SceneBuilder.Set(databaseService, "dataModelManager", VehicleData.Manager(databasePrefab));
                SceneBuilder.Set(settings, "databaseService", databaseService);
                SceneBuilder.Set(database, "settings", settings);
            }

            return gameObject;
        }
    }
}

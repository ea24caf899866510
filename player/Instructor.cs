using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using static Player.FsmBuilder;

namespace Player
{
    /// <summary>
    /// The instructor station's own FSM and screens (product PI, product_config_PI.xml names them): its simulator FSM,
    /// which after the licence check listens for the simulators' sessions on the sessions screen and joins the one whose
    /// button is clicked, loading SimulationScene in instructor mode; or plays a recorded session back in the replay mode.
    /// The screens are those of data/Resources/GUIManagerConfigPI.xml.
    /// </summary>
    public static class Instructor
    {
        public const string Fsm = "SC_InstructorFSM";

        // Screen ids of GUIManagerConfigPI.xml that the instructor's FSM changes to.
        public const string Sessions = "SimulatorSessions";
        public const string Replay = "ReplayScreen";

        /// <summary>The event of a session row's connect button (HFsmPISessionButton.fsmEvent).</summary>
        public const string ConnectEvent = "Connect";

        /// <summary>The HUD element that the sessions screen makes per session (DefaultParameters.xml maps the session's class to it).</summary>
        public const string SessionButton = "PISessionButton";

        public static void Register()
        {
            Resources.Register(Fsm, BuildInstructorFsm);
            Resources.Register("SimulatorSessionsScreen", BuildSessionsScreen);
            Resources.Register(SessionButton, BuildSessionButton);
            Resources.Register("ReplayScreen", BuildReplayScreen);
            Resources.Register("InstructorScreen", BuildInstructorScreen);
            Resources.Register("TwoScreenHudInstructorConfiguration", BuildHudPositions);
            Resources.Register("InstructorScreens", BuildScreens);
        }

        /// <summary>
        /// The instructor's two HUD monitors, side by side: the main one and the one on its right (where the minimap's
        /// relocation offsets the user's vehicle).
        /// </summary>
        private static Object BuildHudPositions()
        {
            HudScreenConfiguration positions = ScriptableObject.CreateInstance<HudScreenConfiguration>();
            positions.name = "TwoScreenHudInstructorConfiguration";
            positions.hudPositions.AddRange(new[] { ScreenConfiguration.ScreenPosition.MainRight, ScreenConfiguration.ScreenPosition.Right });
            return positions;
        }

        /// <summary>
        /// The instructor station's screens (Product_Screens_Configuration): two 1920x1080 screens that share display 0.
        /// </summary>
        private static Object BuildScreens()
        {
            ScreensConfiguration screens = ScriptableObject.CreateInstance<ScreensConfiguration>();
            screens.name = "InstructorScreens";
            foreach ((ScreenConfiguration.ScreenPosition position, string name) in new[] { (ScreenConfiguration.ScreenPosition.MainRight, "Main"), (ScreenConfiguration.ScreenPosition.Right, "Right") })
            {
                screens.screens.Add(new ScreenConfiguration { displayIndex = 0, screenPosition = position, name = name, resolution = new Vector2(1920, 1080), orientation = ScreenOrientation.LandscapeLeft });
            }

            return screens;
        }

        /// <summary>
        /// Waits for "StartSimulator", runs the licence check, then shows the sessions screen and listens for the
        /// simulators' announcements. A session's button joins it: the scenery asked of the simulator, the client's
        /// connection and SimulationScene in instructor mode; a lost connection ("gDisconnected") goes back to the list.
        /// The screen's local replay ("LocalReplay", the file in ReplayFilePath) switches to the replay mode and loads
        /// the same scene; once its services are up (the orchestrator's "EXERCISE_STARTED") the replay screen plays it back.
        /// </summary>
        private static GameObject BuildInstructorFsm()
        {
            FsmBuilder b = new FsmBuilder(Fsm, "Simulator");
            FsmObject result = b.Var<FsmObject>("InteropResult");
            FsmVar popup = new FsmVar { variableName = result.Name, NamedVar = result, Type = VariableType.Object };

            b.State("Wait Start",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Start"))
                .State("Check Simulator",
                    Action("TellaDor.PlayMaker.Actions.CheckSimAction", "eventContinue", "CONTINUE", "eventError", "ERROR",
                        "storeSimulatorInfo", b.Var<FsmObject>("SimulatorInfo"), "storeInteropResultsIn", result))
                .State("Sessions",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Menu"),
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Sessions, "ScreenData", b.Var<FsmObject>("NoData"),
                        "eventSendToError", "ERROR"),
                    Action("TellaDor.PlayMaker.Actions.StartDiscovery"))
                .State("Occlusion Scene",
                    Action("TellaDor.PlayMaker.Actions.StopDiscovery"),
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "LoadSimulation"),
                    Action("OrchestratorOnSimulationAction"),
                    Action("SetOcclusionScene", "simulationSceneName", b.Var<FsmString>("SimulationScene")))
                .State("Connect",
                    Action("TellaDor.PlayMaker.Actions.StartNetAction"))
                .State("Load Simulation Scene",
                    Action("HutongGames.PlayMaker.Actions.LoadLevel", "levelName", Scenes.Simulation, "additive", true,
                        "loadedEvent", "LEVEL_LOADED"))
                .State("Simulation",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Simulation"))
                .State("Disconnected",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "ExitSimulation"),
                    Action("OrchestratorOnMenuAction"),
                    Action("TellaDor.PlayMaker.Actions.StopNetAction"),
                    Action("HutongGames.PlayMaker.Actions.UnloadScene", "sceneByName", Scenes.Simulation))
                .State("Replay Mode",
                    Action("TellaDor.PlayMaker.Actions.StopDiscovery"),
                    Action("SetSimulatorModeAction", "modeSelected", "Replay"),
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "LoadSimulation"),
                    Action("OrchestratorOnSimulationAction"),
                    Action("SetOcclusionScene", "simulationSceneName", b.Var<FsmString>("SimulationScene")))
                .State("Load Replay Scene",
                    Action("HutongGames.PlayMaker.Actions.LoadLevel", "levelName", Scenes.Simulation, "additive", true,
                        "loadedEvent", "LEVEL_LOADED"))
                .State("Wait Replay Scene")
                .State("Replay",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Simulation"),
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Replay, "ScreenData", b.Var<FsmObject>("NoData"),
                        "eventSendToError", "ERROR"))
                .State("Error",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceShowPopupAction", "popupPrefabNameID", Gui.DefaultPopup, "popupData", popup,
                        "acceptEvent", "ACCEPT", "showAcceptButton", true, "closeOnClick", true))
                .State("Quit",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "End"),
                    Action("TellaDor.PlayMaker.Actions.CloseLogAction"),
                    Action("HutongGames.PlayMaker.Actions.ApplicationQuit"));

            b.On("Wait Start", "StartSimulator", "Check Simulator")
                .On("Check Simulator", "CONTINUE", "Sessions").On("Check Simulator", "ERROR", "Error")
                .On("Sessions", ConnectEvent, "Occlusion Scene").On("Sessions", "LocalReplay", "Replay Mode").On("Sessions", "ERROR", "Error")
                .On("Occlusion Scene", "FINISHED", "Connect")
                .On("Connect", "FINISHED", "Load Simulation Scene")
                .On("Load Simulation Scene", "LEVEL_LOADED", "Simulation")
                .On("Disconnected", "FINISHED", "Sessions")
                .On("Replay Mode", "FINISHED", "Load Replay Scene")
                .On("Load Replay Scene", "LEVEL_LOADED", "Wait Replay Scene")
                .On("Wait Replay Scene", "EXERCISE_STARTED", "Replay")
                .On("Error", "ACCEPT", "Quit")
                .Global("gDisconnected", "Disconnected")
                .Global(Gui.QuitEvent, "Quit");
            return b.Start("Wait Start");
        }

        /// <summary>
        /// What SimulationScene holds for the instructor station and the replay: the installer of the instructor's own scene
        /// services (the minimap, the telemetry received) with their prefabs, the cameras' instructor and replay services, and the infractions
        /// prefab of the modes other than simulation.
        /// </summary>
        public static void SimulationSceneParts(GameObject context, Zenject.SceneContext sceneContext)
        {
            sceneContext.Installers.AddRange(SceneBuilder.Components<Zenject.MonoInstaller>(context, "InstructorSceneInstaller"));
            Component instructor = SceneBuilder.Of(context, "InstructorSceneInstaller");
            SceneBuilder.Set(instructor, "_miniMapServicePrefab", Resources.BuildPrefab(MiniMapService));
            SceneBuilder.Fill(instructor, "_telemetryServicePrefab", "TellaDor.Services.Telemetry.PITelemetryService");
            Component cameras = SceneBuilder.Of(context, "AWSCameraInstaller");
            SceneBuilder.Fill(cameras, "piCameraService", "TellaDor.Services.AWSPIPOCameraService");
            SceneBuilder.Fill(cameras, "replayCameraService", "TellaDor.Services.AWSReplayCameraService");
            SceneBuilder.Fill(SceneBuilder.Of(context, "TellaDor.Services.InfractionInstaller"), "settings.emptyInfractionServicePrefab", "TellaDor.Services.Infractions");
            // The circuit lines' settings (the editor's installer): the instructor's sync object and the line renderer it draws with.
            CircuitLinesInstaller.CircuitLineSettings lines = sceneContext.ScriptableObjectInstallers.OfType<CircuitLinesSettingsInstaller>().Single().CircuitLinesInstaller;
            lines.piCircuitLineSyncPrefab = SceneBuilder.Prefab("PICircuitLinesSync", "PICircuitLinesSync");
            GameObject renderer = SceneBuilder.Prefab("CircuitLineRenderer", "RouteCreator.CircuitLineRenderer", "UnityEngine.LineRenderer");
            SceneBuilder.Set(SceneBuilder.Of(renderer, "RouteCreator.CircuitLineRenderer"), "_unityEngineLineRender", renderer.GetComponent<LineRenderer>());
            lines.circuitLineRenderer = renderer;
        }

        /// <summary>
        /// The minimap service: its relocation of the user's vehicle beside it, the minimap (LogicMinimap and its camera)
        /// that it instantiates, and the player's and instructor's icons.
        /// </summary>
        private static GameObject MiniMapService()
        {
            GameObject service = SceneBuilder.Object("MiniMapService", "TellaDor.Services.MiniMapService");
            SceneBuilder.Add(Child(service, "VehicleRelocation"), "MinimapUserVehicleRelocation");
            Component component = SceneBuilder.Of(service, "TellaDor.Services.MiniMapService");
            SceneBuilder.Set(component, "_miniMapPrefab", Resources.BuildPrefab(() =>
            {
                GameObject minimap = new GameObject("MiniMap");
                Component logic = SceneBuilder.Add(Child(minimap, "LogicMinimap"), "TellaDor.HUD.LogicMinimap");
                SceneBuilder.Set(logic, "_minimapCamera", Child(logic.gameObject, "MinimapCamera", typeof(Camera)).GetComponent<Camera>());
                return minimap;
            }));
            SceneBuilder.Set(component, "_playerIcon", new bl_MMItemInfo(Vector3.zero));
            SceneBuilder.Set(component, "_instructorIcon", new bl_MMItemInfo(Vector3.zero));
            return service;
        }

        /// <summary>
        /// The sessions screen: the list's descriptor (HCOM_SimulatorSessions) with the grid that holds a row per
        /// simulator, the local replay button and the shutdown button.
        /// </summary>
        private static GameObject BuildSessionsScreen()
        {
            GameObject screen = Screen("SimulatorSessionsScreen", "TellaDor.HUD.HSCR_SimulatorSessions");
            GameObject list = Child(screen, "SimulatorSessions");
            Component descriptor = SceneBuilder.Add(list, "TellaDor.HUD.HDES_SimulatorSessions");
            SceneBuilder.Set(descriptor, "Grid", Child(list, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "LocalReplayButton", Child(list, "LocalReplayButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(descriptor, "ShutdownButton", Child(list, "ShutdownButton", typeof(Button)).GetComponent<Button>());
            return screen;
        }

        /// <summary>
        /// A session's row: its texts, status images and the connect and replay buttons.
        /// </summary>
        private static GameObject BuildSessionButton()
        {
            GameObject row = new GameObject(SessionButton);
            row.AddComponent<RectTransform>();
            Component button = SceneBuilder.Add(row, "HFsmPISessionButton");
            SceneBuilder.Set(button, "fsmEvent", ConnectEvent);
            foreach (string text in new[] { "stateText", "serialNumberText", "ipText", "userNameText" })
            {
                SceneBuilder.Set(button, text, Child(row, text, typeof(Text)).GetComponent<Text>());
            }

            foreach (string image in new[] { "activeStatusImage", "deactiveStatusImage", "backgroundImage" })
            {
                SceneBuilder.Set(button, image, Child(row, image, typeof(Image)).GetComponent<Image>());
            }

            SceneBuilder.Set(button, "conectButton", Child(row, "ConnectButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(button, "loadReplayButton", Child(row, "LoadReplayButton", typeof(Button)).GetComponent<Button>());
            return row;
        }

        /// <summary>
        /// The instructor's HUD, the in-game screen of the instructor station.
        /// </summary>
        private static GameObject BuildInstructorScreen()
        {
            return Screen("InstructorScreen", "TellaDor.HUD.HSCR_InstructorScreen");
        }

        /// <summary>
        /// The replay screen: HCOM_Replay's descriptor with its slider, the play and pause buttons and the time.
        /// </summary>
        private static GameObject BuildReplayScreen()
        {
            GameObject screen = Screen("ReplayScreen", "TellaDor.HUD.HSCR_ReplayScreen");
            GameObject replay = Child(screen, "Replay");
            Component descriptor = SceneBuilder.Add(replay, "TellaDor.HUD.HDES_Replay");
            SceneBuilder.Set(descriptor, "slider", SceneBuilder.Add(Child(replay, "Slider"), "TellaDor.HUD.HSlider"));
            SceneBuilder.Set(descriptor, "labelInformation", Child(replay, "Information", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "playButton", SceneBuilder.Add(Child(replay, "PlayButton", typeof(Button)), "HEventButton"));
            SceneBuilder.Set(descriptor, "pauseButton", SceneBuilder.Add(Child(replay, "PauseButton", typeof(Button)), "HEventButton"));
            SceneBuilder.Set(descriptor, "replayTime", Child(replay, "ReplayTime", typeof(Text)).GetComponent<Text>());
            return screen;
        }

        private static GameObject Screen(string name, string screenClass)
        {
            GameObject screen = new GameObject(name);
            screen.AddComponent<RectTransform>();
            SceneBuilder.Add(screen, screenClass);
            return screen;
        }

        private static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            GameObject child = new GameObject(name);
            child.AddComponent<RectTransform>();
            foreach (System.Type type in components)
            {
                child.AddComponent(type);
            }

            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}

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

        /// <summary>The resource of the instructor's events panel (the vehicles' HUD data name it).</summary>
        public const string EventsPanel = "InstructorEventsPanel";

        public static void Register()
        {
            Resources.Register(Fsm, BuildInstructorFsm);
            Resources.Register("SimulatorSessionsScreen", BuildSessionsScreen);
            Resources.Register(SessionButton, BuildSessionButton);
            Resources.Register("ReplayScreen", BuildReplayScreen);
            Resources.Register("InstructorScreen", BuildInstructorScreen);
            Resources.Register(EventsPanel, BuildEventsPanel);
            Resources.Register("ThreeScreenHudInstructorConfiguration", BuildHudPositions);
            Resources.Register("InstructorScreens", BuildScreens);
        }

        /// <summary>
        /// The instructor's three HUD monitors, side by side: the main one, the second (by which the minimap's relocation
        /// offsets the user's vehicle) and the third, the instructor's screen (HSCR_InstructorScreen's monitor 2).
        /// </summary>
        private static Object BuildHudPositions()
        {
            HudScreenConfiguration positions = ScriptableObject.CreateInstance<HudScreenConfiguration>();
            positions.name = "ThreeScreenHudInstructorConfiguration";
            positions.hudPositions.AddRange(new[] { ScreenConfiguration.ScreenPosition.MainRight, ScreenConfiguration.ScreenPosition.Left, ScreenConfiguration.ScreenPosition.Right });
            return positions;
        }

        /// <summary>
        /// The instructor station's screens (Product_Screens_Configuration): three 1920x1080 screens that share display 0.
        /// </summary>
        private static Object BuildScreens()
        {
            ScreensConfiguration screens = ScriptableObject.CreateInstance<ScreensConfiguration>();
            screens.name = "InstructorScreens";
            foreach ((ScreenConfiguration.ScreenPosition position, string name) in new[] { (ScreenConfiguration.ScreenPosition.MainRight, "Main"), (ScreenConfiguration.ScreenPosition.Left, "Left"), (ScreenConfiguration.ScreenPosition.Right, "Right") })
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
        /// An error a service raises ("gOnError") shows the simulator's error popup.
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
            Fsms.RaisedError(b);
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
            // The replay's driving cameras, the instructor's and the trainee's, which it parents to the vehicle's driving pivot.
            VehicleCameraSettings cameraSettings = (VehicleCameraSettings)SceneBuilder.Get(cameras, "cameraSettings");
            foreach (TellaDor.Services.LOGIC_CAMERAS type in new[] { TellaDor.Services.LOGIC_CAMERAS.PI_DRIVING_REPLAY, TellaDor.Services.LOGIC_CAMERAS.PO_DRIVING_REPLAY })
            {
                TellaDor.Services.LogicCameraSetting setting = SceneBuilder.Serialized(ScriptableObject.CreateInstance<TellaDor.Services.LogicCameraSetting>());
                setting.Id = type.ToString();
                setting.CameraType = type;
                setting.ScreenConfigurations.Add(new TellaDor.Services.LogicCameraSetting.CameraScreenConfiguration { Location = ScreenConfiguration.ScreenPosition.MainRight });
                cameraSettings.CameraSettings.Add(setting);
            }

            cameraSettings.BehaviourData.Add(ScriptableObject.CreateInstance<TellaDor.Services.AWSCamera.ParentTransformBehaviourData>());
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
            SceneBuilder.Add(Gui.Child(service, "VehicleRelocation"), "MinimapUserVehicleRelocation");
            Component component = SceneBuilder.Of(service, "TellaDor.Services.MiniMapService");
            SceneBuilder.Set(component, "_miniMapPrefab", Resources.BuildPrefab(() =>
            {
                GameObject minimap = new GameObject("MiniMap");
                Component logic = SceneBuilder.Add(Gui.Child(minimap, "LogicMinimap"), "TellaDor.HUD.LogicMinimap");
                SceneBuilder.Set(logic, "_minimapCamera", Gui.Child(logic.gameObject, "MinimapCamera", typeof(Camera)).GetComponent<Camera>());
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
            GameObject screen = Gui.Screen("SimulatorSessionsScreen", "TellaDor.HUD.HSCR_SimulatorSessions");
            GameObject list = Gui.Child(screen, "SimulatorSessions");
            Component descriptor = SceneBuilder.Add(list, "TellaDor.HUD.HDES_SimulatorSessions");
            SceneBuilder.Set(descriptor, "Grid", Gui.Child(list, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "LocalReplayButton", Gui.Child(list, "LocalReplayButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(descriptor, "ShutdownButton", Gui.Child(list, "ShutdownButton", typeof(Button)).GetComponent<Button>());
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
                SceneBuilder.Set(button, text, Gui.Child(row, text, typeof(Text)).GetComponent<Text>());
            }

            foreach (string image in new[] { "activeStatusImage", "deactiveStatusImage", "backgroundImage" })
            {
                SceneBuilder.Set(button, image, Gui.Child(row, image, typeof(Image)).GetComponent<Image>());
            }

            SceneBuilder.Set(button, "conectButton", Gui.Child(row, "ConnectButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(button, "loadReplayButton", Gui.Child(row, "LoadReplayButton", typeof(Button)).GetComponent<Button>());
            return row;
        }

        /// <summary>
        /// A vehicle's HUD data with the instructor's events panel (HSCR_InstructorScreen loads the resource of its name
        /// once the simulator's vehicle is known).
        /// </summary>
        public static HUDVehicleData WithEventsPanel(HUDVehicleData hud)
        {
            SceneBuilder.Set(hud, "_instructorEventsPanel", new GameObject(EventsPanel));
            return hud;
        }

        /// <summary>
        /// The instructor's events panel: the session time (the simulator's, asked by the exercise's time manager), the
        /// vehicle's values from its telemetry, the cameras, the GPS (minimap), the webcam, and the command buttons whose
        /// action ids go to the simulator (PI_EVENT): the truck's breakdowns.
        /// </summary>
        private static GameObject BuildEventsPanel()
        {
            GameObject panel = new GameObject(EventsPanel);
            panel.AddComponent<RectTransform>();
            foreach ((string name, string descriptor) in new[] { ("SessionTime", "TellaDor.HUD.HDES_IG_Timer"), ("VelocityRPM", "TellaDor.HUD.HDES_PI_VelocityRPM"),
                ("GPS", "TellaDor.HUD.HDES_PI_GPSPanel"), ("Webcam", "TellaDor.HUD.HDES_PI_Webcam") })
            {
                Widgets(SceneBuilder.Add(Gui.Child(panel, name), descriptor));
            }

            // The GPS camera follows the vehicle.
            SceneBuilder.Add(panel.transform.Find("GPS/gpsCamera").gameObject, "minimap.JALTALORSmoothFollow");

            // The cameras' toggles, each a camera button: the next student (exterior) or instructor (scenery) camera, the
            // driving and free cameras, of the instructor's view (PI) or the trainee's (PO), the clone of the one into the
            // other, and the minimap.
            Component cameras = SceneBuilder.Add(Gui.Child(panel, "Cameras"), "TellaDor.HUD.HDES_PI_GeneralCamera");
            foreach (System.Reflection.FieldInfo field in cameras.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
            {
                GameObject toggle = Gui.Child(cameras.gameObject, field.Name, typeof(Toggle));
                field.SetValue(cameras, toggle.GetComponent<Toggle>());
                if (field.Name.StartsWith("Minimap"))
                {
                    continue;
                }

                Component button = SceneBuilder.Add(toggle, "TellaDor.HUD.HDES_PI_CameraButton");
                SceneBuilder.Set(button, "IsCloneButton", field.Name.StartsWith("Clone"));
                SceneBuilder.Set(button, "CameraButtonType", field.Name.StartsWith("NextStudent") ? TellaDor.Services.CAMERA_TYPES.EXTERNAL_CAMERA
                    : field.Name.StartsWith("NextInstructor") ? TellaDor.Services.CAMERA_TYPES.SCENERY_CAMERA
                    : field.Name.StartsWith("Free") ? TellaDor.Services.CAMERA_TYPES.FREE_CAMERA : TellaDor.Services.CAMERA_TYPES.DRIVING_CAMERA);
                SceneBuilder.Set(button, "ApplyOnCamera", field.Name.EndsWith("POSelectable") ? TellaDor.Services.APPLY_ON_CAMERA.PO_CAMERA : TellaDor.Services.APPLY_ON_CAMERA.PI_CAMERA);
            }

            // The cameras' category header: its button opens and closes the toggles.
            TellaDor.HUD.AbstractHComponentDescriptor.InstructorCategoryComponent category = ((TellaDor.HUD.AbstractHComponentDescriptor)cameras).CategoryComponent;
            category.CategoryButton = Gui.Child(cameras.gameObject, "CategoryButton", typeof(Button)).GetComponent<Button>();
            category.OpeningSprite = Gui.Child(category.CategoryButton.gameObject, "OpeningSprite", typeof(Image)).GetComponent<Image>();

            foreach ((string name, int action) in new[] { ("NoFuel", RewiredActions.Breakdown_No_Fuel), ("BreakMirror", RewiredActions.Breakdown_Break_Left_Mirror) })
            {
                SceneBuilder.Set(SceneBuilder.Add(Gui.Child(panel, name, typeof(Button)), "TellaDor.HUD.HDES_PI_Value"), "actionId", action);
            }

            return panel;
        }

        /// <summary>
        /// A descriptor's widgets, each a child of its own named by its field (a selectable is a button, a text of
        /// TextMesh Pro its UI text, a graphic an image).
        /// </summary>
        private static void Widgets(Component descriptor)
        {
            foreach (System.Reflection.FieldInfo field in descriptor.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
            {
                System.Type type = field.FieldType == typeof(Selectable) ? typeof(Button) : field.FieldType == typeof(TMPro.TMP_Text) ? typeof(TMPro.TextMeshProUGUI)
                    : field.FieldType == typeof(Graphic) ? typeof(Image) : field.FieldType;
                if (type == typeof(GameObject))
                {
                    field.SetValue(descriptor, Gui.Child(descriptor.gameObject, field.Name));
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    GameObject child = Gui.Child(descriptor.gameObject, field.Name);
                    field.SetValue(descriptor, child.GetComponent(type) ?? SceneBuilder.Serialized(child.AddComponent(type)));
                }
            }
        }

        /// <summary>
        /// The instructor's HUD, the in-game screen of the instructor station.
        /// </summary>
        private static GameObject BuildInstructorScreen()
        {
            return Gui.Screen("InstructorScreen", "TellaDor.HUD.HSCR_InstructorScreen");
        }

        /// <summary>
        /// The replay screen: HCOM_Replay's descriptor with its slider, the play and pause buttons and the time.
        /// </summary>
        private static GameObject BuildReplayScreen()
        {
            GameObject screen = Gui.Screen("ReplayScreen", "TellaDor.HUD.HSCR_ReplayScreen");
            GameObject replay = Gui.Child(screen, "Replay");
            Component descriptor = SceneBuilder.Add(replay, "TellaDor.HUD.HDES_Replay");
            SceneBuilder.Set(descriptor, "slider", SceneBuilder.Add(Gui.Child(replay, "Slider"), "TellaDor.HUD.HSlider"));
            SceneBuilder.Set(descriptor, "labelInformation", Gui.Child(replay, "Information", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "playButton", SceneBuilder.Add(Gui.Child(replay, "PlayButton", typeof(Button)), "HEventButton"));
            SceneBuilder.Set(descriptor, "pauseButton", SceneBuilder.Add(Gui.Child(replay, "PauseButton", typeof(Button)), "HEventButton"));
            SceneBuilder.Set(descriptor, "replayTime", Gui.Child(replay, "ReplayTime", typeof(Text)).GetComponent<Text>());
            return screen;
        }
    }
}

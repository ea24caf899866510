using System.Linq;
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Player
{
    /// <summary>
    /// The training-manager editor's scenes, as their scene files held them: the editor's menu ("TrainingManagerMenu",
    /// loaded by the editor FSM's "Editor Menu" state), whose wizard creates or opens an exercise, gives it its texts,
    /// goals and parameters, saves it under StreamingAssets/TrainingManager and launches it in the editing scene; and the
    /// editing scene's part, the TrainingManagerSceneInstaller that build index 1 (SimulationScene, which the menu's
    /// launch loads) holds beside its simulation installers, binding nothing outside the editor's mode.
    /// </summary>
    public static class EditorScene
    {
        public const string Menu = "TrainingManagerMenu";

        public static void Register()
        {
            SceneManager.RegisterScene(Menu, BuildMenu);
            Resources.Register("TMRuntimeMenu", BuildRuntimeMenu);
            Resources.Register("Prefabs/tm_RTGApp", () =>
            {
                GameObject app = new GameObject("tm_RTGApp", typeof(RTG.RTGizmosEngine));
                Child(app, "RTFocusCamera", typeof(RTG.RTFocusCamera));
                return app;
            });
            Resources.Register("Prefabs/tm_freeRouteManager", () => SceneBuilder.Object("tm_freeRouteManager", "TellaDor.Services.TrainingManager.TrainingManagerEditorFreeRouteManager"));
            Resources.Register("Prefabs/tm_CircuitLineManager", () => SceneBuilder.Object("tm_CircuitLineManager", "TellaDor.Services.TrainingManager.TrainingManagerEditorCircuitLinesManager"));
        }

        /// <summary>
        /// The editing scene's installers (in SimulationScene's context, after its own): the editor's scene services,
        /// its camera and its circuit lines, with the prefabs their fields point at.
        /// </summary>
        public static void Install(GameObject context, SceneContext sceneContext)
        {
            sceneContext.Installers.AddRange(SceneBuilder.Components<MonoInstaller>(context, "TrainingManagerSceneInstaller", "TrainingManagerCameraInstaller", "CircuitLinesInstaller"));
            CircuitLinesSettingsInstaller lines = ScriptableObject.CreateInstance<CircuitLinesSettingsInstaller>();
            lines.CircuitLinesInstaller = SceneBuilder.Serialized(new CircuitLinesInstaller.CircuitLineSettings());
            sceneContext.ScriptableObjectInstallers.Add(lines);
            Component installer = SceneBuilder.Of(context, "TrainingManagerSceneInstaller");
            GameObject service = SceneBuilder.Prefab("TrainingManagerEditorSceneService", "TellaDor.Services.TrainingManager.TrainingManagerEditorSceneService",
                "TellaDor.Services.TrainingManager.ItemCreatorManager", "TellaDor.Services.TrainingManager.RouteCreatorManager");
            Component sceneService = SceneBuilder.Of(service, "TellaDor.Services.TrainingManager.TrainingManagerEditorSceneService");
            Component items = SceneBuilder.Of(service, "TellaDor.Services.TrainingManager.ItemCreatorManager");
            SceneBuilder.Set(sceneService, "itemCreator", items);
            foreach ((string field, string item) in new[] { ("spawnPointPrefab", "SpawnPointController"), ("triggerPrefab", "TriggerController"), ("palletPrefab", "Pallet"),
                ("assetsPanelPrefab", "AssetController"), ("indicationsPanelPrefab", "IndicationController"), ("logSimAssetsPanelPrefab", "LogSimAssetController") })
            {
                SceneBuilder.Set(items, field, field == "palletPrefab" ? SceneBuilder.Prefab(item) : SceneBuilder.Of(SceneBuilder.Prefab(item, item), item));
            }
            SceneBuilder.Set(sceneService, "routeCreator", SceneBuilder.Of(service, "TellaDor.Services.TrainingManager.RouteCreatorManager"));
            SceneBuilder.Set(installer, "_trainingManagerServicePrefab", service);
            SceneBuilder.Fill(installer, "_trainingManagerInputToEntitiesPrefab", "TrainingManager.TMInputToEntitiesManager");
            SceneBuilder.Set(installer, "_createOnScenePanel", Resources.BuildPrefab(BuildAddItemPanel));
            SceneBuilder.Fill(installer, "userVehicleRoutePrefab", "RouteCreator.RouteCreatorManager");
            SceneBuilder.Fill(installer, "trafficRoutePrefab", "RouteCreator.RouteCreatorManager");
            SceneBuilder.Set(SceneBuilder.Of(context, "TrainingManagerCameraInstaller"), "LogicCameraTemplate", Resources.BuildPrefab(BuildCamera));
            SceneBuilder.Fill(SceneBuilder.Of(context, "TellaDor.Services.EnvironmentService.EnvironmentInstaller"), "environmentSettings.tmEnvironmentService", "TMEnvironmentService");
            // The scenery's height range, which the editor's camera zoom spans (the asset's serialized default).
            TellaDor.Services.SceneryService.ScenesDataSetting scenes = (TellaDor.Services.SceneryService.ScenesDataSetting)SceneBuilder.Get(SceneBuilder.Of(context, "Assets.platform.installers.SceneryServiceInstaller"), "ScenesData");
            SceneBuilder.Serialized(scenes.Setting[new TellaDor.Services.SceneryService.ScenesDataKey(TellaDor.Services.SceneryParams.TScenery.DEFAULT)].BasicScenerySetting);
            foreach (FreeRoutesSettingsInstaller routes in sceneContext.ScriptableObjectInstallers.OfType<FreeRoutesSettingsInstaller>())
            {
                SceneBuilder.Fill(routes.FreeRoutesInstaller, "vehicleEntities", "TrafficVehicleFactoryService");
                routes.FreeRoutesInstaller.child = Resources.BuildPrefab(() => new GameObject("Child"));
                routes.FreeRoutesInstaller.wheelChair = Resources.BuildPrefab(() => new GameObject("WheelChair"));
            }
        }

        /// <summary>
        /// The menu's scene context, with the menu and dialog manager bound for the scene's objects that take them (its
        /// ZenjectBinding components); the config menu with its buttons (new, open, save, launch, and those that open the
        /// goal and text dialogs) and the parameter widgets it reads by the parameter's name; the exercise's title and
        /// description fields; the dialog manager with its goal and text dialogs (accept stores and closes); the wizard
        /// and the goals table.
        /// </summary>
        private static void BuildMenu(Scene scene)
        {
            GameObject context = new GameObject("SceneContext");
            SceneContext sceneContext = context.AddComponent<SceneContext>();
            GameObject menu = SceneBuilder.Object("TMConfigMenu", "TrainingManager.TMConfigMenu");
            GameObject dialogs = SceneBuilder.Object("TMDialogManager", "TrainingManager.TMDialogManager");
            TMConfigMenu configMenu = menu.GetComponent<TMConfigMenu>();
            TMDialogManager dialogManager = dialogs.GetComponent<TMDialogManager>();
            sceneContext.PreInstall += () =>
            {
                sceneContext.Container.Bind<TMConfigMenu>().FromInstance(configMenu);
                sceneContext.Container.Bind<TMDialogManager>().FromInstance(dialogManager);
            };

            Button newButton = Button(menu, "NewButton", configMenu.CreateExerciseTemplate);
            Button(menu, "SaveButton", configMenu.SaveExercise);
            Button(menu, "OpenButton", () => dialogManager.OpenFileList((int)ResourceType.Exercise));
            // The launch saves first (the menu's save makes a new exercise's folders once), as the editing scene's save
            // writes into the exercise's folder.
            Button(menu, "LaunchButton", () => { configMenu.SaveExerciseTemplate(); configMenu.ConfigParams(true); configMenu.LaunchNewExercise(); });
            TellaDor.Configuration.IConfiguration configuration = ProjectContext.Instance.Container.Resolve<TellaDor.Configuration.IConfiguration>();
            TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService editor = ProjectContext.Instance.Container.Resolve<TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService>();
            GameObject parameters = Child(menu, "Parameters");
            foreach (TellaDor.Configuration.Param parameter in configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]].Parameters)
            {
                Parameter(parameters, parameter, newButton.onClick, editor);
            }

            // No script of the project's sets the exercise's title (a text alias) and description: the fields' end of edit
            // sets them on the editor's service.
            Field(menu, "TitleInput").onEndEdit.AddListener(text => editor.Title = text);
            Field(menu, "DescriptionInput").onEndEdit.AddListener(text => editor.Description = text);

            GameObject goals = Child(dialogs, "GoalsDialog");
            SceneBuilder.Set(dialogManager, "GoalsDialogInstance", goals);
            SceneBuilder.Set(dialogManager, "GoalText", Field(goals, "GoalText"));
            SceneBuilder.Set(dialogManager, "GoalAlias", Field(goals, "GoalAlias"));
            SceneBuilder.Set(dialogManager, "GoalCount", Field(goals, "GoalCount"));
            Button(goals, "AcceptButton", () => { dialogManager.StoreGoal(); dialogManager.CloseGoalsDialog(); });
            Button(menu, "GoalButton", dialogManager.OpenGoalDialog);
            goals.SetActive(false);
            GameObject locutions = Child(dialogs, "LocutionsDialog");
            SceneBuilder.Set(dialogManager, "LocutionsDialogInstance", locutions);
            SceneBuilder.Set(dialogManager, "LocutionText", Field(locutions, "LocutionText"));
            SceneBuilder.Set(dialogManager, "LocutionAlias", Field(locutions, "LocutionAlias"));
            Button(locutions, "AcceptButton", () => { dialogManager.StoreLocution(); dialogManager.CloseLocutionsDialog(); });
            Button(menu, "LocutionButton", dialogManager.OpenLocutionDialog);
            locutions.SetActive(false);

            GameObject wizard = Child(dialogs, "Wizard");
            SceneBuilder.Set(dialogManager, "_wizardPagesController", SceneBuilder.Add(wizard, "TrainingManager.UI.WizardPagesController"));
            GameObject globalParams = Child(wizard, "GlobalExerciseParams");
            Component global = SceneBuilder.Add(globalParams, "TrainingManager.GlobalExerciseParamsController");
            SceneBuilder.Set(global, "PreviewImage", Child(globalParams, "PreviewImage", typeof(Image)).GetComponent<Image>());
            SceneBuilder.Set(global, "PreviewImagePlaceholder", Child(globalParams, "PreviewImagePlaceholder"));
            SceneBuilder.Set(dialogManager, "_globalExerciseParams", global);
            GameObject table = Child(wizard, "Goals");
            Component goalsTable = SceneBuilder.Add(table, "TrainingManager.TMGoalsComponentController");
            SceneBuilder.Set(goalsTable, "TableTmExerciseGoals", SceneBuilder.Add(Child(table, "Table"), "TrainingManager.UI.TableExerciseGoals"));
            SceneBuilder.Set(goalsTable, "GoalsDialog", SceneBuilder.Add(Child(table, "GoalsDialog"), "TrainingManager.UI.GoalsDialog"));
        }

        /// <summary>
        /// The editor camera's logic camera template: the camera FSM that the camera service starts, the simple logic
        /// camera with its fly (3D) and orthographic (2D) movements and the camera.
        /// </summary>
        private static GameObject BuildCamera()
        {
            FsmBuilder b = new FsmBuilder("TMLogicCamera", "Camera");
            b.State("Idle").State("Running");
            b.On("Idle", "Start", "Running");
            b.GameObject.AddComponent<Camera>();
            foreach (string component in new[] { "FlyCamera", "OrthoCamera", "TellaDor.Services.SimpleLogicCamera" })
            {
                SceneBuilder.Add(b.GameObject, component);
            }
            return b.Start("Idle");
        }

        /// <summary>
        /// The create-on-scene panel (the add (+) button's): its panel in its canvas, and the asset, logistics-asset and
        /// pallet buttons.
        /// </summary>
        private static GameObject BuildAddItemPanel()
        {
            GameObject root = new GameObject("CreateOnScenePanel", typeof(Canvas));
            AddItemController panel = SceneBuilder.Serialized(root.AddComponent<AddItemController>());
            SceneBuilder.Set(panel, "canvas", root.GetComponent<Canvas>());
            GameObject content = Child(root, "Panel", typeof(RectTransform));
            SceneBuilder.Set(panel, "panel", content);
            foreach (string button in new[] { "assetButton", "logSimAssetButton", "palletButton" })
            {
                SceneBuilder.Set(panel, button, Child(content, button, typeof(Button)));
            }
            return root;
        }

        /// <summary>
        /// The editing scene's menu (Resources "TMRuntimeMenu"): its canvas, shown once the scene has loaded, with the
        /// validate and save buttons, the undo and redo buttons, the view, develop, texts and trigger buttons, the validation and layer
        /// icons and the camera speed label; the develop panel with the runtime and user-vehicle script editors, the texts
        /// and objects panels.
        /// </summary>
        private static GameObject BuildRuntimeMenu()
        {
            GameObject root = new GameObject("TMRuntimeMenu");
            TMRuntimeMenu menu = SceneBuilder.Serialized(root.AddComponent<TMRuntimeMenu>());
            GameObject canvas = Child(root, "Canvas", typeof(Canvas));
            menu.canvas = canvas;
            Button(canvas, "ValidateButton", menu.ValidateExercise);
            Button(canvas, "SaveButton", menu.SaveExercise);
            foreach (string button in new[] { "button2DView", "button3DView", "buttonUndo", "buttonRedo", "buttonDevelop", "buttonLocutions", "buttonPreviousTrigger", "buttonNextTrigger" })
            {
                SceneBuilder.Set(menu, button, Child(canvas, button, typeof(Button)).GetComponent<Button>());
            }
            foreach (string image in new[] { "validationButtonImage", "vegetationLayerIcon", "buildingsLayerIcon" })
            {
                SceneBuilder.Set(menu, image, Child(canvas, image, typeof(Image)).GetComponent<Image>());
            }
            SceneBuilder.Set(menu, "cameraSpeedLabel", Child(canvas, "CameraSpeedLabel", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            GameObject program = Child(canvas, "ProgramPanel");
            SceneBuilder.Set(menu, "programPanel", program);
            SceneBuilder.Set(menu, "_tmRuntimeController", SceneBuilder.Serialized(Child(program, "Runtime").AddComponent<MojoRuntimeController>()));
            SceneBuilder.Set(menu, "_tmUserVehicleController", SceneBuilder.Serialized(Child(program, "UserVehicle").AddComponent<MojoUserVehicleController>()));
            program.SetActive(false);
            ((Button)SceneBuilder.Get(menu, "buttonUndo")).onClick.AddListener(menu.Undo);
            ((Button)SceneBuilder.Get(menu, "buttonRedo")).onClick.AddListener(menu.Redo);
            GameObject locutions = Child(canvas, "LocutionsPanel");
            locutions.SetActive(false);
            SceneBuilder.Set(menu, "locutionsPanel", locutions);
            SceneBuilder.Set(menu, "objectsPanel", Child(canvas, "ObjectsPanel"));
            return root;
        }

        /// <summary>
        /// The widget of a template parameter, named by its key: a toggle for an ACTIVATE/DEACTIVATE pair, else a dropdown
        /// of its values showing the first. Its ExerciseParameterEvent, raised with the value it shows when the user changes
        /// it and when a new exercise starts (after the new button's call), sets the parameter (one value a key) on the
        /// editor's exercise; the session time's sets the exercise's time too, which the save writes as SESSION_TIME. An
        /// opened exercise's value is shown and raised, as the exercise's option toggles show it on the load's event.
        /// </summary>
        private static void Parameter(GameObject parent, TellaDor.Configuration.Param parameter, UnityEngine.Events.UnityEvent newExercise,
            TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService editor)
        {
            GameObject widget = Child(parent, parameter.key);
            TrainingManager.UI.ExerciseParameterEvent changed = new TrainingManager.UI.ExerciseParameterEvent();
            changed.AddListener((value, sharedKey) => editor.AddExerciseParam(parameter.key, value.Value, sharedKey));
            if (parameter.key == "SESSION_TIME")
            {
                changed.AddListener((value, sharedKey) => editor.Exercise.ExerciseTime = int.Parse(value.Value));
            }
            System.Func<string> shown;
            System.Action<string> show;
            if (parameter.values.Length == 2 && parameter.values[0] == "ACTIVATE")
            {
                Toggle toggle = Child(widget, "Toggle", typeof(Toggle)).GetComponent<Toggle>();
                shown = () => toggle.isOn ? "ACTIVATE" : "DEACTIVATE";
                show = value => toggle.isOn = value == "ACTIVATE";
                toggle.onValueChanged.AddListener(on => Raise());
            }
            else
            {
                Dropdown dropdown = Child(widget, "Dropdown", typeof(Dropdown)).GetComponent<Dropdown>();
                dropdown.captionText = Child(widget, "Label", typeof(Text)).GetComponent<Text>();
                foreach (string value in parameter.values)
                {
                    dropdown.options.Add(new Dropdown.OptionData(value));
                }
                dropdown.RefreshShownValue();
                shown = () => dropdown.captionText.text;
                show = value => dropdown.value = System.Array.IndexOf(parameter.values, value);
                dropdown.onValueChanged.AddListener(index => Raise());
            }
            newExercise.AddListener(Raise);
            editor.OnLoadExerciseTemplateSuccess += () =>
            {
                TellaDor.Configuration.Param opened = editor.Exercise.Parameters.FirstOrDefault(p => p.key == parameter.key);
                if (opened != null)
                {
                    show(opened.value);
                }
                Raise();
            };

            void Raise()
            {
                changed.Invoke(new TellaDor.Configuration.ExerciseParamValue { ID = shown(), Value = shown() }, false);
            }
        }

        private static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform);
            return child;
        }

        private static TMP_InputField Field(GameObject parent, string name)
        {
            return Child(parent, name, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        }

        /// <summary>
        /// A button whose click calls a method of a menu behaviour (the persistent call of its OnClick).
        /// </summary>
        private static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction click)
        {
            Button button = Child(parent, name, typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(click);
            return button;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.Services.TrainingManager;
using TMCommand;
using TrainingManager;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The training-manager editor, the login's web-service messages and their refusal, the cargo manager's counting and
    /// the quit's session batch.
    /// </summary>
    public class EditorAndInteropTests : IDisposable
    {
        private readonly string streamingAssets = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The exercise folders that a test's editor saved under data/StreamingAssets/TrainingManager (each with its zip).
        /// </summary>
        private readonly List<string> saved = new List<string>();

        public void Dispose()
        {
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
            if (Directory.Exists(streamingAssets))
            {
                Directory.Delete(streamingAssets, true);
            }
            foreach (string exercise in saved.Where(Directory.Exists))
            {
                Directory.Delete(exercise, true);
                File.Delete(exercise + ".zip");
            }
        }

        /// <summary>
        /// The project container as the player fills it (its ProjectContext prefab with the global installers), with the
        /// streaming assets, where the editor writes its exercises, in a folder of the test's own.
        /// </summary>
        private DiContainer ProjectContainer()
        {
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
            FrameLoop.Reset();
            Application.dataPath = Player.Program.FindDataPath();
            Application.streamingAssetsPath = streamingAssets;
            Application.isEditor = true;
            Player.Prefabs.Register();
            return ProjectContext.Instance.Container;
        }

        // Job 21: the training-manager editor.

        /// <summary>
        /// The player's start as "player -Configuration_ProductModel TM" (the editor's product), once its global services
        /// are up, with the editor's FSM put by the test at the state after the licence check ("Editor Menu"), which loads
        /// the editor's menu scene.
        /// </summary>
        private static DiContainer StartEditorMenu()
        {
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            PlayerWorld.StartedWith("-Configuration_ProductModel", "TM");
            try
            {
                Player.Program.Start(Player.Program.FindDataPath());
            }
            finally
            {
                PlayerWorld.StartedWith(null);
            }
            DiContainer project = ProjectContext.Instance.Container;
            Assert.True(FrameLoop.RunUntil(() => project.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized, 600));
            PlayerWorld.SimulatorFsm().SetState("Editor Menu");
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName(Player.EditorScene.Menu).isLoaded, 60));
            FrameLoop.Step();
            return project;
        }

        /// <summary>
        /// The menu's new exercise (titled when a title is given) launched (its launch button): the editing scene, once
        /// loaded and its menu shown.
        /// </summary>
        private TMRuntimeMenu LaunchNewExercise(string title = null)
        {
            TMConfigMenu menu = UnityEngine.Object.FindObjectsOfType<TMConfigMenu>().Single();
            Click(menu, "NewButton");
            if (title != null)
            {
                Title(menu, title);
            }
            Click(menu, "LaunchButton");
            saved.Add(ProjectContext.Instance.Container.Resolve<TrainingManagerEditorGlobalService>().ExercisePath);
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TMRuntimeMenu>().Any(m => m.canvas.activeSelf), 600));
            return UnityEngine.Object.FindObjectsOfType<TMRuntimeMenu>().Single();
        }

        private static void Click(Component menu, string button)
        {
            menu.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == button).onClick.Invoke();
        }

        /// <summary>
        /// The exercise's title as the menu gives it: a text of the exercise's own ("title_ex", its text dialog) and the
        /// title field naming it.
        /// </summary>
        private static void Title(TMConfigMenu menu, string text)
        {
            TMDialogManager dialogs = UnityEngine.Object.FindObjectsOfType<TMDialogManager>().Single();
            Click(menu, "LocutionButton");
            Type(dialogs, "LocutionAlias", "title_ex");
            Type(dialogs, "LocutionText", text);
            Click(dialogs.LocutionsDialogInstance.transform, "AcceptButton");
            Type(menu, "TitleInput", "title_ex");
        }

        private static void Type(Component menu, string field, string text)
        {
            TMPro.TMP_InputField input = menu.GetComponentsInChildren<TMPro.TMP_InputField>(true).Single(f => f.name == field);
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        /// <summary>
        /// The editor's menu as its user drives it: a new exercise, its title text, title and description, a goal, the
        /// session time on its widget, the save under StreamingAssets/TrainingManager (removed after the test), the open of
        /// the saved file (the open button's file chooser), whose values the widgets show, and its save again unchanged with
        /// the parameters it had; then, on the simulator, the teaching plan's exercise
        /// that the centre has as that saved folder (its store's TP-2) runs from the plan's screens with the saved session time.
        /// </summary>
        [Fact]
        public void EditorMenuCreatesAndSavesAnExerciseThatItOpensBack()
        {
            DiContainer project = StartEditorMenu();
            TMConfigMenu menu = UnityEngine.Object.FindObjectsOfType<TMConfigMenu>().Single();
            TMDialogManager dialogs = UnityEngine.Object.FindObjectsOfType<TMDialogManager>().Single();
            TrainingManagerEditorGlobalService editor = project.Resolve<TrainingManagerEditorGlobalService>();
            Assert.Equal(TellaDor.Services.WorkFlow.WorkflowStatus.Menu, project.Resolve<TellaDor.Services.WorkFlow.IWorkflowService>().CurrentFlowStatus);

            Click(menu, "NewButton");
            Title(menu, "Yard drill");
            Type(menu, "DescriptionInput", "Park");
            Click(menu, "GoalButton");
            Type(dialogs, "GoalAlias", "goal_park");
            Type(dialogs, "GoalText", "Park in bay 3");
            Type(dialogs, "GoalCount", "2");
            Click(dialogs.GoalsDialogInstance.transform, "AcceptButton");
            UnityEngine.UI.Dropdown sessionTime = menu.GetComponentsInChildren<UnityEngine.UI.Dropdown>(true).Single(d => d.transform.parent.name == "SESSION_TIME");
            sessionTime.value = sessionTime.options.FindIndex(o => o.text == "600");
            string id = editor.Exercise.Id;
            Click(menu, "SaveButton");
            saved.Add(editor.ExercisePath);
            string file = Path.Combine(editor.ExercisePath, id + ".tm");
            sessionTime.value = sessionTime.options.FindIndex(o => o.text == "60");
            PlayerWorld.Typed(file, () => Click(menu, "OpenButton"));
            Click(menu, "SaveButton");

            Assert.Equal(Path.Combine(Application.streamingAssetsPath, "TrainingManager", "Yard drill"), Path.GetFullPath(editor.ExercisePath));
            Assert.Equal(32, id.Length);
            Assert.Equal(id, editor.Exercise.Id);
            Assert.Equal("Yard drill", editor.GetLocution(editor.Exercise.Title).Text);
            Assert.Equal(2, Assert.Single(editor.Exercise.TrainingManagerExercise.Goals).Repetitions);
            Assert.Equal("Park in bay 3", editor.GetLocution("goal_park").Text);
            Assert.False(dialogs.GoalsDialogInstance.activeSelf);
            Assert.Equal("600", sessionTime.captionText.text);
            Assert.Equal(new[] { "SCENARIO=Testland", "SESSION_TIME=600", "SPAWN_POINT=1", "TRANSMISSION_TYPE=AUTOMATIC", "VEHICLE_TYPE=TRUCK_R440",
                "WEATHER_INTENSITY=LOW", "WEATHER_TYPE=SUNNY" },
                TellaDor.Configuration.ExerciseTemplateDB.LoadExerciseTemplateFile(file, true).GetTemplate().Parameters.Select(p => p.key + "=" + p.value).OrderBy(s => s));

            PlayerWorld.DestroyProjectContext();
            IGUIService gui = PlayerWorld.StartToLicenceCheck().Resolve<IGUIService>();
            PlayerWorld.SimulatorFsm().SetState("Initial Login");
            Assert.True(FrameLoop.RunUntil(() => StartTests.Screen(gui) == "MainMenuScreen(Clone)", 60));
            StartTests.Click(Player.Gui.TeachingPlanEvent);
            Assert.True(FrameLoop.RunUntil(() => StartTests.Screen(gui) == "TeachingPlanCoursesScreen(Clone)", 10));
            StartTests.Click(Player.Gui.CourseEvent);
            Assert.True(FrameLoop.RunUntil(() => StartTests.Screen(gui) == "TeachingPlanExercisesScreen(Clone)", 10));
            ((UnityEngine.EventSystems.IPointerClickHandler)UnityEngine.Object.FindObjectsOfType<TellaDor.HUD.HButtonExerciseAction>()
                .Single(b => b.gameObject.activeInHierarchy && b.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "Yard drill"))).OnPointerClick(null);
            Assert.True(FrameLoop.RunUntil(() => StartTests.Screen(gui) == "ExerciseConfirmationScreen(Clone)", 60));
            ExerciseTimeManager time = StartTests.BeginExercise().Container.Resolve<ExerciseTimeManager>();
            Assert.True(FrameLoop.RunUntil(() => time.GetCurrentTime() > 0f, 600));
            Assert.Equal(600f - time.GetCurrentTime(), time.GetTime(), 2);
        }

        /// <summary>
        /// A new exercise saved from the menu, then a second of the same title launched into the editing scene and saved
        /// there: the second gets a folder of its own and the first's files stay whole.
        /// </summary>
        [Fact]
        public void ASecondNewExerciseSavedInTheEditingSceneLeavesTheFirstWhole()
        {
            TrainingManagerEditorGlobalService editor = StartEditorMenu().Resolve<TrainingManagerEditorGlobalService>();
            TMConfigMenu menu = UnityEngine.Object.FindObjectsOfType<TMConfigMenu>().Single();
            Click(menu, "NewButton");
            Title(menu, "Yard drill");
            Click(menu, "SaveButton");
            string first = editor.ExercisePath;
            string id = editor.Exercise.Id;
            saved.Add(first);
            string[] files = Directory.GetFiles(first, "*", SearchOption.AllDirectories);

            Click(LaunchNewExercise("Yard drill"), "SaveButton");

            Assert.NotEqual(first, editor.ExercisePath);
            Assert.Equal(files, Directory.GetFiles(first, "*", SearchOption.AllDirectories));
            Assert.Contains(Path.Combine(first, "locutions", id + ".loc"), files);
        }

        /// <summary>
        /// The menu's launch of a new exercise: the editing scene (SimulationScene in the editor's mode) loads with the
        /// editor's scene service and its menu, whose validation refuses the exercise while it has no title.
        /// </summary>
        [Fact]
        public void EditorLaunchesItsExerciseIntoTheEditingSceneWhichRefusesItWithoutATitle()
        {
            DiContainer project = StartEditorMenu();
            TMRuntimeMenu runtimeMenu = LaunchNewExercise();

            Click(runtimeMenu, "ValidateButton");

            Assert.Empty(UnityEngine.Object.FindObjectsOfType<TMConfigMenu>());
            Assert.True(UnityEngine.Object.FindObjectsOfType<TrainingManagerEditorSceneService>().Single().IsServiceReady);
            Assert.Equal("Testland", project.Resolve<IContextService>().OriginalExerciseParameteres["SCENARIO"]);
            TMRuntimeDialog dialog = UnityEngine.Object.FindObjectsOfType<TMRuntimeDialog>().Single(d => d.gameObject.activeSelf);
            Assert.Equal(project.Resolve<ILocalizationService>().Get(ErrorTemplates.GetErrorMessage(2)),
                dialog.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Single(t => t.name == "Subtitle").text);

            // The editor's 2D camera keeps its zoom while the scroll wheel is still.
            Camera camera = UnityEngine.Object.FindObjectsOfType<OrthoCamera>().Single().GetComponent<Camera>();
            camera.orthographicSize = 100f;
            FrameLoop.Step();
            Assert.Equal(100f, camera.orthographicSize, 2);
        }

        /// <summary>
        /// An exercise saved by the editor's product, then loaded by the simulator's own runtime training manager.
        /// </summary>
        [Fact]
        public void EditorSavesAnExerciseThatTheRuntimeLoadsBack()
        {
            TrainingManagerEditorGlobalService editor = StartEditorMenu().Resolve<TrainingManagerEditorGlobalService>();
            string exercise = SaveNew(editor, "EX1", e =>
            {
                e.TMSpawnPointsManager.AddOrModify("SpawnPoint", new Vector3(4f, 0f, 2f), Vector3.zero, Vector3.one, true);
                e.AddExerciseParam("SCENARIO", "Testland", false);
            });
            Assert.Equal(Path.Combine(TrainingManagerEditorGlobalService.SystemExercisePath(), "Yard drill"), exercise);
            Assert.True(File.Exists(exercise + ".zip"));

            DiContainer project = ProjectContainer();
            IExerciseTemplate loaded = project.Resolve<ITrainingManagerGlobalService>().LoadExercise(Path.Combine(exercise, "EX1.tm"));
            Assert.Equal("EX1", loaded.Id);
            Assert.Equal(new[] { "SCENARIO=Testland", "SPAWN_POINT=1", "SESSION_TIME=1800" }.OrderBy(s => s),
                loaded.Parameters.Select(p => p.key + "=" + p.value).OrderBy(s => s));
            Assert.Equal("goal_park", Assert.Single(project.Resolve<ITrainingManagerGlobalService>().GetObjectives()).Alias);
            Assert.Equal(new Vector3(4f, 0f, 2f), Assert.Single(loaded.TrainingManagerExercise.SpawnPoints).Position);
            Assert.Equal("Park in bay 3", project.Resolve<ILocalizationService>().GetFromExercise("goal_park"));
        }

        [Fact]
        public void EditorReopensItsSavedExerciseWithItsPictureAndASecondOfTheSameNameGetsItsOwnFolder()
        {
            TrainingManagerEditorGlobalService editor = StartEditorMenu().Resolve<TrainingManagerEditorGlobalService>();
            Directory.CreateDirectory(streamingAssets);
            string picture = Path.Combine(streamingAssets, "yard.png");
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            string first = SaveNew(editor, "EX3", e =>
            {
                e.CopyResource(picture, ResourceType.IMAGE, true);
                e.AddExerciseParam("WEATHER_TYPE", "SUNNY");
                e.AddExerciseParam("WEATHER_TYPE", "RAIN");
            });
            string second = SaveNew(editor, "EX4", e => { });

            editor.LoadExerciseTemplate(Path.Combine(first, "EX3.tm"));

            Assert.Equal(first + "_0", second);
            Assert.Equal(first, editor.ExercisePath);
            Assert.Equal("EX3", editor.Exercise.Id);
            Assert.Equal("Park in bay 3", Assert.Single(editor.Exercise.TrainingManagerExercise.Goals).Text);
            Assert.Equal("Yard drill", editor.GetLocution("title_ex").Text);
            Assert.Equal(new[] { "EX3.loc" }, Directory.GetFiles(Path.Combine(first, "locutions")).Select(Path.GetFileName));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(editor.GetImagePath()));
            // Saved again, the reopened exercise keeps the parameters it was saved with.
            editor.SaveExerciseTemplate();
            Assert.Equal(new[] { "SUNNY", "RAIN" }, TellaDor.Configuration.ExerciseTemplateDB.LoadExerciseTemplateFile(Path.Combine(first, "EX3.tm"), true)
                .GetTemplate().Parameters.Single(p => p.key == "WEATHER_TYPE").values);
        }

        /// <summary>
        /// A new exercise as the editor's menus make it (an id, then the exercise, its title and description, texts and
        /// a goal, what the test adds), its folders and its save.
        /// </summary>
        private string SaveNew(TrainingManagerEditorGlobalService editor, string id, Action<TrainingManagerEditorGlobalService> more)
        {
            editor.Id = id;
            editor.CreateExerciseTemplate();
            editor.Title = "title_ex";
            editor.Description = "Park";
            editor.AddOrModifyExerciseLocution("title_ex", "Yard drill");
            editor.AddOrModifyExerciseLocution("goal_park", "Park in bay 3");
            editor.AddExerciseGoal(new TMGoal { Alias = "goal_park", Repetitions = 1 });
            more(editor);
            editor.CreateExerciseFolders();
            saved.Add(editor.ExercisePath);
            editor.SaveExerciseTemplate();
            return editor.ExercisePath;
        }

        [Fact]
        public void ValidationGivesTheCodeOfTheFirstRuleTheExerciseBreaks()
        {
            TrainingManagerEditorGlobalService editor = StartEditorMenu().Resolve<TrainingManagerEditorGlobalService>();
            Assert.Equal(-1, editor.ValidateExercise());

            editor.Id = "EX2";
            editor.CreateExerciseTemplate();
            int noTitle = editor.ValidateExercise();
            editor.Title = "title_ex2";
            int noDescription = editor.ValidateExercise();
            editor.Description = "Cones";
            int noSpawnPoint = editor.ValidateExercise();
            editor.TMSpawnPointsManager.AddOrModify("SpawnPoint", Vector3.zero, Vector3.zero, Vector3.one, true);
            editor.TMSpawnPointsManager.AddOrModify("SpawnPoint", Vector3.one, Vector3.zero, Vector3.one, true);
            editor.AddExerciseGoal(new TMGoal { Alias = "goal_cones", Repetitions = 1 });
            editor.AddExerciseGoal(new TMGoal { Alias = "goal_cones", Repetitions = 2 });
            int sameGoalTwice = editor.ValidateExercise();
            // The swap makes the last point the only initial one, so the goals' rule is still the first broken.
            editor.TMSpawnPointsManager.SwapLastToFirstAndSetAsInitial(Vector3.zero);
            int swappedInitialSpawnPoint = editor.ValidateExercise();
            // The spawn point's own initial toggle (SpawnPointController.SetIsInitial) on the other point.
            TMSpawnPoint other = editor.Exercise.TrainingManagerExercise.SpawnPoints[1];
            other.InitialSpawnPoint = true;
            editor.TMSpawnPointsManager.AddOrModify(other);
            int twoInitialSpawnPoints = editor.ValidateExercise();

            Assert.Equal(new[] { 2, 3, 6, 11, 11, 5 }, new[] { noTitle, noDescription, noSpawnPoint, sameGoalTwice, swappedInitialSpawnPoint, twoInitialSpawnPoints });
            // The editor's dialogs show each code's text in the station's language, not its key.
            ILocalizationService texts = ProjectContext.Instance.Container.Resolve<ILocalizationService>();
            Assert.Equal(new[] { "Falta la descripción del ejercicio", "El ejercicio no tiene ningún punto de salida" },
                new[] { noDescription, noSpawnPoint }.Select(code => texts.Get(ErrorTemplates.GetErrorMessage(code))));
            Assert.Equal(new[] { "SpawnPoint_0", "SpawnPoint_1" }, editor.Exercise.TrainingManagerExercise.SpawnPoints.Select(s => s.Name).OrderBy(n => n));
        }

        /// <summary>
        /// The editing scene's commands (its scene service runs each gizmo edit and deletion of an item as one) and the
        /// undo and redo buttons of its menu.
        /// </summary>
        [Fact]
        public void UndoPutsTheItemBackAndANewEditDropsWhatWasUndone()
        {
            StartEditorMenu();
            TMRuntimeMenu menu = LaunchNewExercise();
            TrainingManagerEditorSceneService editing = UnityEngine.Object.FindObjectsOfType<TrainingManagerEditorSceneService>().Single();
            GameObject item = new GameObject("Cone_1");
            item.transform.position = new Vector3(1f, 0f, 1f);

            editing.Execute(new MoveItemCommand(item, item.transform.position, new Vector3(5f, 0f, 5f)));
            editing.Execute(new RotateItemCommand(item, item.transform.rotation, Quaternion.Euler(0f, 90f, 0f)));
            editing.Execute(new DeleteItemCommand(item));
            bool hiddenByDelete = !item.activeSelf;
            Click(menu, "buttonUndo");
            Click(menu, "buttonUndo");
            Click(menu, "buttonUndo");
            Vector3 placeAfterUndo = item.transform.position;
            Click(menu, "buttonRedo");
            editing.Execute(new ScaleItemCommand(item, item.transform.localScale, new Vector3(2f, 2f, 2f)));
            Click(menu, "buttonRedo");

            Assert.True(hiddenByDelete);
            Assert.True(item.activeSelf);
            Assert.Equal(new Vector3(1f, 0f, 1f), placeAfterUndo);
            Assert.Equal(new Vector3(5f, 0f, 5f), item.transform.position);
            Assert.Equal(Quaternion.identity, item.transform.rotation);
            Assert.Equal(new Vector3(2f, 2f, 2f), item.transform.localScale);
        }

        // Job 6: login and the web services.

        /// <summary>
        /// The simulator FSM as FsmConfigurator creates it, with the context as the licence step leaves it (the station's
        /// identity), put at the initial login by the test's own call, and the login FSM sent its "Login" with a CPF as the
        /// login screen enters it. The training centre's server (its stand-in and store) answers on a later frame: the
        /// station's student is logged in and the menu offers what the store gives them; a CPF the centre doesn't know is
        /// refused with the server's code and message in the login's error popup.
        /// </summary>
        [Fact]
        public void TheTrainingCentresServerLogsInTheStationsStudentAndRefusesAnUnknownUser()
        {
            DiContainer project = ProjectContainer();
            project.Resolve<IInteropService>().GlobalInitialization();
            IContextService context = project.Resolve<IContextService>();
            context.CurrentSimulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
            PlayMakerFSM simulator = project.Resolve<FsmFactory>().CreateAndInjectSimulatorFsm().GetComponent<PlayMakerFSM>();
            PlayMakerFSM login = project.Resolve<FsmFactory>().CreateAndInjectLoginFsm().GetComponent<PlayMakerFSM>();
            FrameLoop.Step();

            simulator.SetState("Initial Login");
            Assert.True(FrameLoop.RunUntil(() => simulator.ActiveStateName != "Initial Login", 10));
            // (this container has no GUI manager, so the menu's screen change itself fails)
            Assert.Equal("Main Menu", simulator.Fsm.PreviousActiveState.Name);
            Assert.Equal("Ana Ribeiro", context.GetVariableValue<string>("StudentName"));
            Assert.Equal("1001", context.CurrentStudent.ID);
            TellaDor.FreePracticeScreenData menu = (TellaDor.FreePracticeScreenData)simulator.FsmVariables.GetFsmObject("gLoginResponse").Value;
            Assert.True(menu.FreeExercise.IsFreeExercise());
            Assert.Equal(new[] { "TP-1", "TP-2" }, menu.Exercises.Course.Single().Exercise.Select(e => e.ID));

            // (the CPF as the login's credential entry puts it in the context)
            context.CurrentStudent.CPF = "11144477735";
            login.SetState("Login");
            Assert.True(FrameLoop.RunUntil(() => login.ActiveStateName == "Login Error", 10));
            Assert.Equal("104", login.FsmVariables.GetFsmString("LoginErrorCode").Value);
            Assert.Equal(104, login.FsmVariables.Get<HutongGames.PlayMaker.FsmInt>("LoginResultCode").Value);
            Assert.Equal("User not registered in the training centre",
                ((TellaDor.HUD.PopUpData)login.FsmVariables.GetFsmObject("LoginError").Value).message);
        }

        [Fact]
        public void LoginAndSessionEndMessagesCarryTheStationTheSessionAndTheResults()
        {
            DiContainer project = ProjectContainer();
            IInteropService interop = project.Resolve<IInteropService>();
            IContextService context = project.Resolve<IContextService>();
            context.CurrentSimulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
            context.SetVariableValue("SessionID", "S-42");
            ExerciseResult results = ScriptableObject.CreateInstance<ExerciseResult>();
            results.Statistics = new Dictionary<string, string> { { TellaDor.Services.Statistics.StatisticId.DistanceTraveled.Header, "12.5" } };
            results.CargoCycles = new List<MachineryCargoCycle> { new MachineryCargoCycle { CycleId = 1, CargoUnloaded = 3000f } };
            List<System.Xml.Linq.XElement> sent = new List<System.Xml.Linq.XElement>();
            Application.LogCallback capture = (message, stack, type) =>
            {
                int xml = message.IndexOf("<?xml", StringComparison.Ordinal);
                if (xml >= 0) sent.Add(System.Xml.Linq.XElement.Parse(message.Substring(message.IndexOf('<', xml + 1)).TrimEnd(']')));
            };

            Application.logMessageReceived += capture;
            try
            {
                interop.InitialLogin();
                interop.EndExercise(results);
            }
            finally
            {
                Application.logMessageReceived -= capture;
            }

            System.Xml.Linq.XElement login = sent.Single(m => m.Name == "LOGIN_REQUEST");
            Assert.Equal(new[] { "XXXX", "YYYY", "0.0.0.0" }, login.Element("SIM_INFO").Elements().Where(e => e.Name != "name" && e.Name != "hideFlags").Select(e => e.Value));
            Assert.Equal("SIM", (string)login.Element("PRODUCT_TYPE"));
            System.Xml.Linq.XElement end = sent.Single(m => m.Name == "SESSION_END_REQUEST");
            Assert.Equal("S-42", (string)end.Element("SESSION_ID"));
            Assert.Equal("12.5", (string)end.Element("EXERCISE_RESULT").Element("DISTANCE_TRAVELED"));
            Assert.Equal("3000", (string)end.Element("EXERCISE_RESULT").Descendants("CYCLE_CARGO_UNLOADED").Single());
        }

        /// <summary>
        /// The exam system's login: off (web services below level 2) it completes at once with code 0; on, the server's
        /// answer (here canned, as the configuration names one) gives its return code: 0 is a success, another an error.
        /// </summary>
        [Fact]
        public void ExamSystemCallsThatReturnZeroSucceedAndOtherCodesAreErrors()
        {
            DiContainer project = ProjectContainer();
            TellaDor.Configuration.Configuration configuration = (TellaDor.Configuration.Configuration)project.Resolve<TellaDor.Configuration.IConfiguration>();
            Func<string, WSResult> answered = code =>
            {
                configuration.LoadConfigurationParams(new Dictionary<string, TellaDor.Configuration.Param>
                {
                    { "Configuration_EnableWebservices", new TellaDor.Configuration.Param("Configuration_EnableWebservices", "2") },
                    { "SocratesLogin_Response", new TellaDor.Configuration.Param("SocratesLogin_Response", "<LOGIN_RESPONSE><RETURN_CODE>" + code + "</RETURN_CODE></LOGIN_RESPONSE>") },
                });
                return SocratesLogin(project).SynchronousExecution();
            };

            WSResult disabled = SocratesLogin(project).SynchronousExecution();
            WSResult accepted = answered("0");
            WSResult refused = answered("104");

            Assert.Equal((0, false), (disabled.GetReturnCode(), disabled.IsError()));
            Assert.Equal((0, false), (accepted.GetReturnCode(), accepted.IsError()));
            Assert.Equal((104, true), (refused.GetReturnCode(), refused.IsError()));
        }

        private static SocratesLoginWS SocratesLogin(DiContainer project)
        {
            SocratesLoginWS login = new SocratesLoginWS { RequestMessage = new LoginRequest { StudentCPF = "11144477735" } };
            project.Inject(login);
            return login;
        }

        /// <summary>
        /// The server names a scheduled exercise's settings by number; the login and exercise-info actions put them in the
        /// context under the simulator's names (reachable only with a server that answers, so the rule is taken alone).
        /// </summary>
        [Fact]
        public void ScheduledSettingsFromTheServerBecomeTheSimulatorsNamesAndNamesPassThrough()
        {
            Assert.Equal(new[] { "Testland", "Mineland", "Testland", "MountainPass" },
                new[] { "2", "5", "9", "MountainPass" }.Select(SocratesParametersTranslator.TranslateScenarioToSim));
            Assert.Equal(new[] { "DAWN", "DAY", "DAY", "DUSK", "NIGHT" },
                new[] { "7", "8", "18", "19", "22" }.Select(SocratesParametersTranslator.TranslateDayTimeToSim));
            Assert.Equal(new[] { "SUNNY", "RAINY", "AUTOMATIC", "MANUAL", "FRONT", "7" }, new[]
            {
                SocratesParametersTranslator.TranslateWeatherTypeToSim("0"), SocratesParametersTranslator.TranslateWeatherTypeToSim("3"),
                SocratesParametersTranslator.TranslateTransmissionTypeToSim("2"), SocratesParametersTranslator.TranslateTransmissionTypeToSim("1"),
                SocratesParametersTranslator.TranslatePayLoadDistributionToSim("1"), SocratesParametersTranslator.TranslatePayLoadDistributionToSim("7")
            });
            Assert.Equal(12.5f, float.Parse(SocratesParametersTranslator.TranslatePayLoadSizeToSim("1250")));
        }

        // Job 33: the cargo manager of the deformable terrain service.

        private static UnloadZoneContainer Zone(UnloadZone kind, float maxCargo)
        {
            UnloadZoneContainer zone = new GameObject(kind + "Zone").AddComponent<UnloadZoneContainer>();
            zone._unloadZone = kind;
            zone.zoneMaxCargo = maxCargo;
            return zone;
        }

        /// <summary>
        /// The scenery's unload zones and the cargo manager on the deformable terrain service's object, handed the
        /// network message service as the service hands it on the simulator.
        /// </summary>
        [Fact]
        public void CargoManagerCountsWhatTheTraineeUnloadsInEachZoneButNotLevelsSetByTheInstructor()
        {
            DiContainer project = ProjectContainer();
            UnloadZoneContainer crusher = Zone(UnloadZone.Crusher, 0f);
            UnloadZoneContainer rockDumper = Zone(UnloadZone.RockDumper, 10000f);
            UnloadZoneContainer rocks = Zone(UnloadZone.Rocks, 10000f);
            SceneryCargoManager cargo = new GameObject("DeformableTerrainService").AddComponent<SceneryCargoManager>();
            FrameLoop.Step();
            cargo.InitializedByService(null, project.Resolve<INetworkMessageService>(), true);
            List<float[]> clearedLevels = new List<float[]>();
            cargo.OnUserClearDumpersLoad += clearedLevels.Add;

            crusher.AddCargo(2000f, CargoType.ROCK);
            rockDumper.AddCargo(1500f, CargoType.ROCK);
            rocks.AddCargo(500f, CargoType.SAND);
            rocks.AddCargo(700f, CargoType.ROCK);
            cargo.SetDumpersLoadLevel50();
            float dumperAtHalf = rockDumper.GetCargo();
            cargo.SetDumpersEmptyFromUser();

            Assert.Equal(new[] { 2f, 1.5f, 0.7f }, new[] { cargo.MaterialUnloadedOnCrusher, cargo.RocksUnloadedOnDumper, cargo.RocksUnloadedOnGround });
            Assert.Equal(5000f, dumperAtHalf);
            Assert.Equal(0.5f, Assert.Single(clearedLevels)[Array.IndexOf(cargo.GetUnloadZoneContainers.ToArray(), rockDumper)]);
            Assert.Equal(0f, rockDumper.GetCargo());
            Assert.Equal(0, cargo.LoadCyclesCounter);

            // Disposed at the scene's end, it lets go of every zone: what is unloaded afterwards is counted no more.
            cargo.Dispose();
            crusher.AddCargo(2000f, CargoType.ROCK);
            rockDumper.AddCargo(1500f, CargoType.ROCK);
            rocks.AddCargo(700f, CargoType.ROCK);
            Assert.Equal(new[] { 2f, 1.5f, 0.7f }, new[] { cargo.MaterialUnloadedOnCrusher, cargo.RocksUnloadedOnDumper, cargo.RocksUnloadedOnGround });
            Assert.Empty(cargo.GetUnloadZoneContainers);
        }

        // Job 51: the session batch at the quit. The batch files themselves are started only by a built player (they are
        // skipped where Application.isEditor is set, as the player runs), so what is asserted is the quit that holds them.

        [Fact]
        public void RestartEndsTheProgramOnlyAfterItsFinalBatchStep()
        {
            DiContainer project = ProjectContainer();
            ICoroutineService coroutines = project.Resolve<ICoroutineService>();
            coroutines.OnServiceReady += service => { };
            coroutines.GlobalInitialization();

            AppQuit.RestartApp(coroutines);
            bool quitAtOnce = FrameLoop.QuitRequested;
            FrameLoop.Run(10);

            Assert.False(quitAtOnce);
            Assert.True(FrameLoop.QuitRequested);
        }

        [Fact]
        public void RestartOfABuiltPlayerStillQuitsWhenItsFinalBatchCannotStart()
        {
            DiContainer project = ProjectContainer();
            ICoroutineService coroutines = project.Resolve<ICoroutineService>();
            coroutines.OnServiceReady += service => { };
            coroutines.GlobalInitialization();
            List<string> errors = new List<string>();
            Application.LogCallback capture = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };

            // A built player runs the batch from the application's folder, written the Windows way, which this station
            // does not have: the start fails before anything runs.
            Application.isEditor = false;
            Application.logMessageReceived += capture;
            try
            {
                AppQuit.RestartApp(coroutines);
                FrameLoop.Run(10);
            }
            finally
            {
                Application.logMessageReceived -= capture;
                Application.isEditor = true;
            }

            Assert.Contains(errors, e => e.StartsWith("SMKsessionBatch Error running FinalBatch", StringComparison.Ordinal));
            Assert.True(FrameLoop.QuitRequested);
        }
    }
}

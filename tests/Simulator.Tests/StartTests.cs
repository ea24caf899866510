using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The start as the player does it: the global services, the simulator FSM and its licence check, and what a run can
    /// reach behind that check when a test puts the flow at the state that follows it.
    /// </summary>
    public class StartTests : IDisposable
    {
        public void Dispose()
        {
            PlayerWorld.StartedWith(null);
        }

        [Fact]
        public void SimulationStartReadiesTheGlobalServicesInOrderThenTheLicenceCheckRefuses()
        {
            DiContainer global = PlayerWorld.Start();
            Assert.True(global.Resolve<TellaDor.SimulatorModes.ISimulatorModes>().IsSimulationMode());

            List<Type> order = ServicesInitializationList.GlobalInitializationOrder;
            List<Type> ready = new List<Type>();
            foreach (IGlobalService service in global.Resolve<List<IGlobalService>>())
            {
                Type role = service.GetType().GetInterfaces().FirstOrDefault(order.Contains);
                service.OnServiceReady += s => { if (role != null && !ready.Contains(role)) ready.Add(role); };
            }

            Assert.True(FrameLoop.RunUntil(() => global.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized, 600));
            Assert.Equal(order, ready);

            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            Assert.Equal("Check Simulator", PlayerWorld.SimulatorFsm().Fsm.PreviousActiveState.Name);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<COM_Popup>(), p => p.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Behind the licence check (the test's own call puts the flow at the initial login), the trainee's path to the
        /// exercise with the screens' buttons: the main menu's free practice, the confirmation's accept; frames until
        /// SimulationScene has loaded.
        /// </summary>
        private static SceneContext LoadExercise(DiContainer global, string sessionTime = null)
        {
            IGUIService gui = global.Resolve<IGUIService>();
            PlayerWorld.SimulatorFsm().SetState("Initial Login");
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 60));
            return FreePractice(global, sessionTime);
        }

        /// <summary>
        /// The main menu's free practice: its confirmation lists the exercise's options, the session time the centre's (30
        /// min); a test that needs a short exercise shortens it in its own run (the context's SESSION_TIME); the accept.
        /// </summary>
        private static SceneContext FreePractice(DiContainer global, string sessionTime)
        {
            IGUIService gui = global.Resolve<IGUIService>();
            Click(Player.Gui.FreePracticeEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ExerciseConfirmationScreen(Clone)", 60));
            TellaDor.HUD.HDES_InfoParam time = ((Component)gui.CurrentScreen).GetComponentsInChildren<TellaDor.HUD.HDES_InfoParam>()
                .Single(p => p.m_Title.text == "Session time");
            Assert.Equal("30 min", time.transform.Find("Value").GetComponent<UnityEngine.UI.Text>().text);
            if (sessionTime != null)
            {
                global.Resolve<IContextService>().OriginalExerciseParameteres["SESSION_TIME"] = sessionTime;
            }
            return BeginExercise();
        }

        /// <summary>
        /// The confirmation's accept: frames until the exercise runs in SimulationScene (loaded once, on the scenery's
        /// occlusion scene); its scene context.
        /// </summary>
        internal static SceneContext BeginExercise(string scenery = "Testland")
        {
            Click(Player.Gui.AcceptEvent);
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Simulation"
                && UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").isLoaded, 60));
            UnityEngine.SceneManagement.Scene[] scenes = Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount)
                .Select(UnityEngine.SceneManagement.SceneManager.GetSceneAt).ToArray();
            Assert.Equal(new[] { scenery + "_oc", "SimulationScene" }, scenes.Select(s => s.name).Take(2));
            Assert.Single(scenes, s => s.name == "SimulationScene");
            return scenes[1].GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Single(c => c != null);
        }

        [Fact]
        public void BehindTheChecksTheExerciseLoadBringsUpTheSimulationSceneAndSpawnsTheVehicle()
        {
            DiContainer global = PlayerWorld.StartToLicenceCheck();
            SceneContext sceneContext = LoadExercise(global);
            Assert.True(global.Resolve<INetworkService>().IsConnected());
            Assert.True(sceneContext.HasInstalled);
            Assert.True(sceneContext.Container.HasBinding<IOrchestrator>());
            Assert.True(sceneContext.Container.HasBinding<ExerciseTimeManager>());

            VehicleDynamics.IVehicleService vehicles = sceneContext.Container.Resolve<VehicleDynamics.IVehicleService>();
            Assert.True(FrameLoop.RunUntil(() => vehicles.IsServiceReady, 300));
            Assert.False(vehicles.MainVehicle.Model3D.GetComponent<UnityEngine.Networking.NetworkIdentity>().netId.IsEmpty());

            // The orchestrator brings up every scene service in their order (its plugins all done), then the exercise FSM
            // starts the exercise and its time runs.
            IOrchestrator orchestrator = sceneContext.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ExerciseTimeManager time = sceneContext.Container.Resolve<ExerciseTimeManager>();
            Assert.True(FrameLoop.RunUntil(() => time.GetCurrentTime() > 0f, 10));
            float started = time.GetCurrentTime();
            FrameLoop.Run(60);
            Assert.Equal(1f, time.GetCurrentTime() - started, 2);
            // The exercise's time (SESSION_TIME) is the centre's: 30 min in its store.
            Assert.Equal(1800f - time.GetCurrentTime(), time.GetTime(), 2);
        }

        /// <summary>
        /// The mining product ("player -Configuration_ProductModel CONSTRUSIM") behind the licence check: the centre knows its
        /// station by the serial number and software type that its login sends, so the main menu's free practice, with the
        /// screens' buttons, is that station's loading practice: the confirmation shows Mineland and the wheel loader, with
        /// the infractions of the loader's unloading among the exercise's; the accept loads them.
        /// </summary>
        [Fact]
        public void TheMiningProductsFreePracticeLoadsTheLoadingPracticeInMinelandWithTheWheelLoader()
        {
            PlayerWorld.DestroyProjectContext();
            PlayerWorld.StartedWith("-Configuration_ProductModel", "CONSTRUSIM");
            DiContainer global = PlayerWorld.StartToLicenceCheck();
            IGUIService gui = global.Resolve<IGUIService>();
            PlayerWorld.SimulatorFsm().SetState("Initial Login");
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 60));
            Click(Player.Gui.FreePracticeEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ExerciseConfirmationScreen(Clone)", 60));
            Dictionary<string, string> shown = ((Component)gui.CurrentScreen).GetComponentsInChildren<TellaDor.HUD.HDES_InfoParam>()
                .ToDictionary(p => p.m_Title.text, p => p.transform.Find("Value").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(("Mineland", "Wheel loader"), (shown["Scenario"], shown["Vehicle"]));
            Assert.Subset(global.Resolve<IContextService>().ExerciseInfractions.Select(i => i.ID).ToHashSet(), new HashSet<string> { "360", "368" });

            DiContainer scene = BeginExercise(Player.Mining.Mineland).Container;
            Assert.True(FrameLoop.RunUntil(() => scene.Resolve<IOrchestrator>().OrchestratorReady, 600));
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName(Player.Mining.Mineland).isLoaded);
            Assert.NotNull(scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase
                .GetComponent<VehiclePhysics.Specialized.WheelLoaderControl>());
        }

        /// <summary>
        /// Clicks the shown button of the current screen that sends the given event, as the trainee does.
        /// </summary>
        internal static void Click(string fsmEvent)
        {
            HFsmEventButton button = UnityEngine.Object.FindObjectsOfType<HFsmEventButton>().First(b => b.fsmEvent == fsmEvent && b.gameObject.activeInHierarchy);
            ((UnityEngine.EventSystems.IPointerClickHandler)button).OnPointerClick(null);
        }

        /// <summary>
        /// The shown row of the results screen with the given title.
        /// </summary>
        internal static TellaDor.HUD.HWID_ResultsParameterHSelectionButton Row(IGUIService gui, string title) =>
            ((Component)gui.CurrentScreen).GetComponentsInChildren<TellaDor.HUD.HWID_ResultsParameterHSelectionButton>().Single(r => r.ButtonTitle.text == title && r.gameObject.activeInHierarchy);

        /// <summary>
        /// The results screen's back button, from a kind's rows to the first level.
        /// </summary>
        private static void ResultsBack(IGUIService gui) =>
            ((Component)gui.CurrentScreen).GetComponentInChildren<TellaDor.HUD.HDES_Results>().BackButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        internal static string Screen(IGUIService gui) => ((Component)gui.CurrentScreen).gameObject.name;

        /// <summary>
        /// Behind the licence check the test's own call puts the flow at the initial login; from there only the screens'
        /// buttons: the training centre's server (its stand-in) logs the station's student in, the menu offers the free
        /// practice and the teaching plan, the free exercise is confirmed (its session time the centre's), begun with a new
        /// session, loaded and run until its time (shortened to 2 s in this run) is up; its results reach the server's store
        /// and the results screen with their values; the exit goes back to the menu, a next choice is cancelled at its
        /// confirmation; and the disconnect logs out (the station then has no student, so the login screen shows);
        /// there a CPF the centre doesn't know, entered in the login's credential entry, gets the server's refusal in the error
        /// popup, whose accept shows the login screen again, where a known CPF logs in: that student opens the teaching plan,
        /// runs two exercises in a row, the free practice and the plan's exercise (its course, then the exercise, whose option
        /// is chosen in its configuration), driven over the speed limit, whose infraction and the exercise's goal show in its
        /// results, each back to the menu that the login showed, SimulationScene loaded once each time, and logs out; and an
        /// error a service raises shows in the popup too.
        /// </summary>
        [Fact]
        public void FromTheInitialLoginTheScreensButtonsRunAnExerciseToItsResultsAndLogOut()
        {
            DiContainer global = PlayerWorld.StartToLicenceCheck();
            IGUIService gui = global.Resolve<IGUIService>();
            IContextService context = global.Resolve<IContextService>();
            LoadExercise(global, "2");
            Assert.Equal("Ana Ribeiro", context.GetVariableValue<string>("StudentName"));
            string session = context.GetVariableValue<string>("SessionID");
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ResultsScreen(Clone)", 5 * 60));
            string received = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SocratesServer", session + ".xml");
            System.Xml.Linq.XElement kept = System.Xml.Linq.XElement.Load(received);
            Assert.Equal("1001", (string)kept.Element("STUDENT_ID"));
            Assert.NotNull(kept.Element("EXERCISE_RESULT"));
            // The results screen shows the exercise's values: its errors by kind, and the statistics' row opens their values.
            Assert.Equal("0", Row(gui, "Security").SelectionValueLabel.text);
            Row(gui, "Statistics").OnPointerClick(null);
            Assert.Equal("0.00", Row(gui, "Cargas movidas").SelectionValueLabel.text);
            ResultsBack(gui);

            Click(Player.Gui.ExitEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 600));
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").isLoaded);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<OrchestratorFromList>());
            // The store gives the student a teaching plan as well.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<HFsmEventButton>(), b => b.fsmEvent == Player.Gui.TeachingPlanEvent && b.gameObject.activeInHierarchy);

            // A next choice cancelled at its confirmation: the server is told (an end without results), back to the menu.
            Click(Player.Gui.FreePracticeEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ExerciseConfirmationScreen(Clone)", 60));
            Click(Player.Gui.BackEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 10));

            Click(Player.Gui.DisconnectEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "LoginScreen(Clone)", 120));

            // The login screen's login asks the student's CPF (its digits); one the centre doesn't know gets the server's
            // refusal in the error popup.
            Click(Player.Gui.LoginEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "CPFScreen(Clone)"
                && ((Component)gui.CurrentScreen).GetComponentsInChildren<HUD_E_CPFDigit>().Length == 11, 60));
            ((Component)gui.CurrentScreen).GetComponentInChildren<TellaDor.HUD.HDES_CPFDigits>().acceptButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()
                .Any(t => t.text == "User not registered in the training centre" && t.gameObject.activeInHierarchy), 10));

            // The popup's accept brings the login screen back; there a CPF the centre knows, its digits stepped up with
            // the arrow key, logs the student in.
            ((UnityEngine.EventSystems.IPointerClickHandler)UnityEngine.Object.FindObjectsOfType<HDialogButton>()
                .First(b => b.DialogSignal == TellaDor.HUD.DIALOG_SIGNAL.ACCEPT && b.gameObject.activeInHierarchy)).OnPointerClick(null);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "LoginScreen(Clone)", 10));
            Click(Player.Gui.LoginEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "CPFScreen(Clone)"
                && ((Component)gui.CurrentScreen).GetComponentsInChildren<HUD_E_CPFDigit>().Length == 11, 60));
            HUD_E_CPFDigit[] digits = ((Component)gui.CurrentScreen).GetComponentsInChildren<HUD_E_CPFDigit>();
            for (int i = 0; i < digits.Length; i++)
            {
                for (int up = 0; up < "52998224725"[i] - '0'; up++)
                {
                    digits[i].OnMove(new UnityEngine.EventSystems.AxisEventData(null) { moveDir = UnityEngine.EventSystems.MoveDirection.Up });
                }
            }

            // The accept hands the CPF on to the login without writing it to the log.
            List<string> logged = new List<string>();
            Application.LogCallback capture = (message, stack, type) => logged.Add(message);
            Application.logMessageReceived += capture;
            ((Component)gui.CurrentScreen).GetComponentInChildren<TellaDor.HUD.HDES_CPFDigits>().acceptButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Application.logMessageReceived -= capture;
            Assert.DoesNotContain(logged, m => m.Contains("52998224725"));
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 10));
            Assert.Equal("52998224725", context.CurrentStudent.CPF);

            // The login's menu opens the teaching plan (its courses) and goes back.
            Click(Player.Gui.TeachingPlanEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "TeachingPlanCoursesScreen(Clone)", 10));
            Click(Player.Gui.BackEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 10));

            // Two exercises in a row: the free practice, back to the menu that the login showed, ...
            FreePractice(global, "2");
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ResultsScreen(Clone)", 5 * 60));
            Click(Player.Gui.ExitEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 600));

            // ... then the teaching plan's exercise: its course, then the exercise (its TM file from the exercise info), run
            // the same way with a new session.
            Click(Player.Gui.TeachingPlanEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "TeachingPlanCoursesScreen(Clone)", 10));
            Click(Player.Gui.CourseEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "TeachingPlanExercisesScreen(Clone)", 10));
            Click(Player.Gui.ExerciseEvent);
            // Its TM file offers two session times: the configuration shows the first, its right arrow picks the other.
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "FreePracticeScreen(Clone)", 60));
            TellaDor.HUD.HWID_ExerciseParameterHSelectionButton time = ((Component)gui.CurrentScreen)
                .GetComponentsInChildren<TellaDor.HUD.HWID_ExerciseParameterHSelectionButton>().Single(b => b.ButtonTitle.text == "Session time");
            Assert.Equal("< 10 min >", time.SelectionValueLabel.text);
            time.RightArrowButton.onClick.Invoke();
            // ... and sunny or rain: the weather row's right arrow picks the rain.
            ((Component)gui.CurrentScreen).GetComponentsInChildren<TellaDor.HUD.HWID_ExerciseParameterHSelectionButton>()
                .Single(b => b.ButtonTitle.text == "Weather").RightArrowButton.onClick.Invoke();
            Click(Player.Gui.ContinueEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ExerciseConfirmationScreen(Clone)", 60));
            Assert.Equal("TP-1", context.GetVariableValue<string>("ExerciseID"));
            Assert.Equal("60", context.OriginalExerciseParameteres["SESSION_TIME"]);
            Assert.Equal(("RAINY", "LOW"), (context.OriginalExerciseParameteres["WEATHER_TYPE"], context.OriginalExerciseParameteres["WEATHER_INTENSITY"]));
            DiContainer scene = BeginExercise().Container;
            string second = context.GetVariableValue<string>("SessionID");
            Assert.NotEqual(session, second);
            // A drive over the truck's speed limit: the exercise evaluates that infraction (the store lists it), so it counts,
            // and reaches the server and the results screen.
            Assert.True(FrameLoop.RunUntil(() => scene.Resolve<IOrchestrator>().OrchestratorReady, 600));
            Assert.Equal(TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather.RAINY,
                scene.Resolve<TellaDor.Services.EnvironmentService.IEnvironmentService>().EnvironmentConfig.CurrentWeather);
            PlayerWorld.StartDriving(scene);
            TellaDor.Services.Infraction.IInfractionService infractions = scene.Resolve<TellaDor.Services.Infraction.IInfractionService>();
            Assert.True(FrameLoop.RunUntil(() => infractions.Count(TellaDor.Services.Infraction.InfractionId.SettedSpeedLimit) > 0, 40 * 60));
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "ResultsScreen(Clone)", 70 * 60));
            kept = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SocratesServer", second + ".xml"));
            Assert.Equal("355", (string)kept.Descendants("SECURITY_ERROR_ID").Single());
            Assert.Equal("1", Row(gui, "Security").SelectionValueLabel.text);
            Row(gui, "Security").OnPointerClick(null);
            Assert.Equal("x1", Row(gui, "Speed limit").SelectionValueLabel.text);
            // The rows' heading names the kind clicked, not the last row that the screen filled.
            Assert.Equal("Security", ((Component)gui.CurrentScreen).GetComponentInChildren<TellaDor.HUD.HDES_Results>().SubtittleText.text);
            ResultsBack(gui);
            // The TM exercise's goal: its row (reached of required) opens the goal's own.
            Assert.Equal("0/1", Row(gui, "Goals").SelectionValueLabel.text);
            Row(gui, "Goals").OnPointerClick(null);
            Assert.Equal("0/1", Row(gui, "Reverse to the dock").SelectionValueLabel.text);
            ResultsBack(gui);
            Click(Player.Gui.ExitEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "MainMenuScreen(Clone)", 600));
            // The host's stop went back to the starting scene: the exercise's scenes are gone.
            Assert.Equal("StartingScene", UnityEngine.SceneManagement.SceneManager.GetSceneAt(0).name);
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
            Click(Player.Gui.DisconnectEvent);
            Assert.True(FrameLoop.RunUntil(() => Screen(gui) == "LoginScreen(Clone)", 120));

            // An error a service raises (here the network's, as SimNetworkManager.OnServerError does) reaches the
            // simulator FSM wherever it is and shows in the error popup.
            global.Resolve<TellaDor.Exceptions.IErrorHandler>().RaiseError(37, 999, "On Server Error");
            FrameLoop.Run(2);
            Assert.Equal("Raised Error", PlayerWorld.SimulatorFsm().ActiveStateName);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.Contains("[37.999]") && t.gameObject.activeInHierarchy);
        }
    }
}

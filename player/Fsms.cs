using HutongGames.PlayMaker;
using UnityEngine;
using static Player.FsmBuilder;

namespace Player
{
    /// <summary>
    /// The PlayMaker FSM prefabs that the code instantiates by name from Resources, as their graphs held them: the
    /// simulator FSM (config Product_SimulatorFsmPrefabName) and the login FSM (Product_LoginFsmPrefabName), made by
    /// FsmFactory in the starting scene; "OrchestratorFsm", made by OrchestratorFromList in SimulationScene; and
    /// "ExerciseFSM", made by the ExerciseInstantiatorPlugin at the end of the load. Their states hold the project's own
    /// actions, wired in the order of the flow: start, licence and system checks, login, main menu, exercise choice,
    /// begin, load of SimulationScene, exercise, results, back to the menu or quit. The HUD buttons (HFsmEventButton)
    /// send their event names to the simulator and login FSMs; the screens of Gui.cs carry the same names.
    /// </summary>
    public static class Fsms
    {
        public const string Simulator = "SC_InitialFSM";
        public const string Login = "SMT_Login_ES_CL";

        /// <summary>An event sent to every FSM, as PlayMaker's Send Event with the "Broadcast All" target.</summary>
        private static FsmEventTarget Broadcast => new FsmEventTarget { target = FsmEventTarget.EventTarget.BroadcastAll };

        public static void Register()
        {
            Resources.Register(Simulator, BuildSimulatorFsm);
            Resources.Register(Login, BuildLoginFsm);
            Resources.Register("OrchestratorFsm", BuildOrchestratorFsm);
            Resources.Register("ExerciseFSM", BuildExerciseFsm);
        }

        /// <summary>
        /// Waits for "StartSimulator" (FsmConfigurator sends it once the global services are up), then runs the checks,
        /// the login and the menus, begins the exercise on the server and loads SimulationScene.
        /// </summary>
        private static GameObject BuildSimulatorFsm()
        {
            FsmBuilder b = new FsmBuilder(Simulator, "Simulator");
            FsmObject result = b.Var<FsmObject>("InteropResult");
            // The login's answer (the student's exercises), which the menus show: the initial login's, or the login FSM's
            // once a user logs in there.
            FsmObject screenData = FsmVariables.GlobalVariables.GetFsmObject("gLoginResponse");
            FsmObject confirmData = b.Var<FsmObject>("ConfirmationData");
            FsmBool teachingPlan = b.Var<FsmBool>("IsTeachingPlan");
            FsmObject options = b.Var<FsmObject>("ExerciseMultivalueResponse");
            FsmVar popup = new FsmVar { variableName = result.Name, NamedVar = result, Type = VariableType.Object };
            // The free exercise that the login's answer offers (FREE_EXERCISE) is the product's exercise, whose template the
            // login's screen data holds (Product_Exercises' first one).
            FsmString freeExercise = b.Var<FsmString>("FreeExerciseID");
            freeExercise.Value = "FREE_PRACTICE";

            b.State("Wait Start",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Start"))
                .State("Instances",
                    Action("TellaDor.PlayMaker.Actions.InstanceControllerAction", "SimulatorExecData", result, "ExternalExecData", result,
                        "eventError", "ERROR", "eventWarn", "ERROR"))
                .State("Check Simulator",
                    Action("TellaDor.PlayMaker.Actions.CheckSimAction", "eventContinue", "CONTINUE", "eventError", "ERROR",
                        "storeSimulatorInfo", b.Var<FsmObject>("SimulatorInfo"), "storeInteropResultsIn", result))
                .State("System Check",
                    Action("TellaDor.PlayMaker.Actions.SystemCheckAction", "eventError", "ERROR", "storeInteropResultsIn", result))
                .State("Initial Login",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Login"),
                    Action("TellaDor.PlayMaker.Actions.InitialLoginAction", "eventSendToLogin", "LOGIN", "eventSendToMainMenu", "MAIN_MENU",
                        "eventSendToConfirmation", "CONFIRMATION", "eventError", "ERROR", "eventSendToLogout", "LOGOUT",
                        "responseResult", b.Var<FsmInt>("LoginResult"), "LoginResponse", screenData, "storeInteropResultsIn", result,
                        "loginResultMessage", b.Var<FsmString>("LoginResultMessage")))
                .State("Login",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.LoginScreen, "ScreenData", b.Var<FsmObject>("NoData"),
                        "eventSendToError", "ERROR"))
                .State("Main Menu",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Menu"),
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.MainMenu, "ScreenData", screenData,
                        "eventSendToError", "ERROR"))
                // The teaching plan: its courses (the login's exercises), then the chosen course's exercises (the course
                // button hands the course over in gCourseInfo); the exercise button sets the context's ExerciseID.
                .State("Teaching Plan Courses",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.Courses, "ScreenData", screenData,
                        "eventSendToError", "ERROR"))
                .State("Teaching Plan Exercises",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.Exercises,
                        "ScreenData", FsmVariables.GlobalVariables.GetFsmObject("gCourseInfo"), "eventSendToError", "ERROR"))
                .State("Free Exercise",
                    Action("TellaDor.PlayMaker.Actions.SetContextStringVariableAction", "variableName", "ExerciseID", "variableValue", freeExercise))
                .State("Exercise Info",
                    Action("TellaDor.PlayMaker.Actions.ExerciseInfoAction", "eventSendToConfirmation", "CONFIRMATION",
                        "eventSendToConfiguration", "CONFIGURATION", "eventError", "ERROR", "eventDownloadTMError", "ERROR",
                        "ExerciseMultivalueResponse", options, "IsTeachingPlan", teachingPlan, "storeInteropResultsIn", result))
                .State("Select Menu",
                    Action("TellaDor.PlayMaker.Actions.SelectConfirmMenuAction", "ShowFreePracticeScreen", "FREE_PRACTICE_SCREEN",
                        "ShowTeachingPlanScreen", "TEACHING_PLAN_SCREEN", "IsTeachingPlan", teachingPlan))
                .State("Free Practice",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.FreePractice, "ScreenData", screenData,
                        "eventSendToError", "ERROR"))
                // A plan's exercise that offers more than one value of an option: the options to choose (the exercise
                // info's screen data); the continue puts the chosen values in the context.
                .State("Teaching Plan Configuration",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.FreePractice, "ScreenData", options,
                        "eventSendToError", "ERROR"))
                // The exercise's options as the exercise info (or the scheduled exercise) put them in the context.
                .State("Confirmation Data",
                    Action("TellaDor.PlayMaker.Actions.ContextExercisesParamsToScreenData", "ScreenDataContainer", confirmData))
                .State("Exercise Confirmation",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.ExerciseConfirmation, "ScreenData", confirmData,
                        "eventSendToError", "ERROR"))
                // The confirmation's back: the exercise is cancelled on the server (an end without results).
                .State("Cancel Exercise",
                    Action("TellaDor.PlayMaker.Actions.CancelExerciseAction", "EventContinue", "CONTINUE"))
                .State("Begin Exercise",
                    Action("TellaDor.PlayMaker.Actions.BeginExerciseAction", "EventContinue", "CONTINUE", "EventError", "ERROR",
                        "StoreInteropResultsIn", result))
                // The scenery's occlusion scene becomes the network's online scene.
                .State("Occlusion Scene",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "LoadSimulation"),
                    Action("OrchestratorOnSimulationAction"),
                    Action("SetOcclusionScene", "simulationSceneName", b.Var<FsmString>("SimulationScene")))
                // The simulator hosts the session that the scene's net steps wait for (and an instructor station joins):
                // the host's start loads the online scene, whose LoadSimScene loads SimulationScene once.
                .State("Start Net",
                    Action("TellaDor.PlayMaker.Actions.StartNetAction"),
                    // ... and announces it on the network, in simulation, for the instructors' sessions screens.
                    Action("TellaDor.PlayMaker.Actions.StartDiscovery", "simStatus", "Simulation"))
                .State("Simulation",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Simulation"),
                    // The session's time counts while the exercise runs; leaving the state finalizes it.
                    Action("TellaDor.PlayMaker.Actions.SessionTimeAction"),
                    Action("TellaDor.PlayMaker.Actions.WaitForSessionTimeAction", "TimeUpEvent", "SESSION_TIME_UP"))
                // The results' exit: the orchestrator FSM finalizes the exercise in the scene before the scene goes.
                .State("Finalize Exercise",
                    Action("HutongGames.PlayMaker.Actions.SendEvent", "eventTarget", Broadcast, "sendEvent", "EXIT"))
                // The host's stop goes back to the network's offline scene (the starting scene): the exercise's scenes go,
                // and the context forgets the exercise (its id, session, statistics and training-manager state).
                .State("Back To Menu",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "ExitSimulation"),
                    Action("OrchestratorOnMenuAction"),
                    Action("TellaDor.PlayMaker.Actions.StopNetAction"),
                    Action("TellaDor.PlayMaker.Actions.ContextExerciseClear"))
                .State("Logout",
                    Action("TellaDor.PlayMaker.Actions.LogoutAction", "eventContinue", "CONTINUE", "eventError", "ERROR",
                        "storeInteropResultsIn", result),
                    Action("TellaDor.PlayMaker.Actions.ContextClear"))
                .State("Error",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceShowPopupAction", "popupPrefabNameID", Gui.DefaultPopup, "popupData", popup,
                        "acceptEvent", "ACCEPT", "showAcceptButton", true, "closeOnClick", true))
                .State("Quit",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "End"),
                    Action("TellaDor.PlayMaker.Actions.CloseLogAction"),
                    Action("TellaDor.PlayMaker.Actions.SessionBatchAction"),
                    Action("HutongGames.PlayMaker.Actions.ApplicationQuit"));

            b.On("Wait Start", "StartSimulator", "Instances")
                .On("Instances", "FINISHED", "Check Simulator").On("Instances", "ERROR", "Error")
                .On("Check Simulator", "CONTINUE", "System Check").On("Check Simulator", "ERROR", "Error")
                .On("System Check", "FINISHED", "Initial Login").On("System Check", "ERROR", "Error")
                .On("Initial Login", "LOGIN", "Login").On("Initial Login", "MAIN_MENU", "Main Menu")
                .On("Initial Login", "CONFIRMATION", "Confirmation Data").On("Initial Login", "LOGOUT", "Logout")
                .On("Initial Login", "ERROR", "Error")
                // The login screen's buttons drive the login FSM; once it has shown the main menu, the menu's buttons
                // reach this FSM while it still waits here.
                .On("Login", Gui.FreePracticeEvent, "Free Exercise").On("Login", Gui.DisconnectEvent, "Logout").On("Login", "ERROR", "Error")
                .On("Login", Gui.TeachingPlanEvent, "Teaching Plan Courses")
                .On("Main Menu", Gui.FreePracticeEvent, "Free Exercise").On("Main Menu", Gui.DisconnectEvent, "Logout")
                .On("Main Menu", "ERROR", "Error").On("Main Menu", Gui.TeachingPlanEvent, "Teaching Plan Courses")
                .On("Teaching Plan Courses", Gui.CourseEvent, "Teaching Plan Exercises").On("Teaching Plan Courses", Gui.BackEvent, "Main Menu")
                .On("Teaching Plan Exercises", Gui.ExerciseEvent, "Exercise Info").On("Teaching Plan Exercises", Gui.BackEvent, "Teaching Plan Courses")
                .On("Free Exercise", "FINISHED", "Exercise Info")
                .On("Exercise Info", "CONFIGURATION", "Select Menu").On("Exercise Info", "CONFIRMATION", "Confirmation Data")
                .On("Exercise Info", "ERROR", "Error")
                .On("Select Menu", "FREE_PRACTICE_SCREEN", "Free Practice").On("Select Menu", "TEACHING_PLAN_SCREEN", "Teaching Plan Configuration")
                .On("Teaching Plan Configuration", Gui.ContinueEvent, "Confirmation Data").On("Teaching Plan Configuration", Gui.BackEvent, "Teaching Plan Exercises")
                .On("Free Practice", Gui.ContinueEvent, "Confirmation Data").On("Free Practice", Gui.BackEvent, "Main Menu")
                .On("Confirmation Data", "FINISHED", "Exercise Confirmation")
                .On("Exercise Confirmation", Gui.AcceptEvent, "Begin Exercise").On("Exercise Confirmation", Gui.BackEvent, "Cancel Exercise")
                .On("Cancel Exercise", "CONTINUE", "Main Menu")
                .On("Begin Exercise", "CONTINUE", "Occlusion Scene").On("Begin Exercise", "ERROR", "Error")
                .On("Occlusion Scene", "FINISHED", "Start Net").On("Start Net", "FINISHED", "Simulation")
                .On("Simulation", Gui.ExitEvent, "Finalize Exercise").On("Finalize Exercise", "EXERCISE_FINALIZED", "Back To Menu").On("Simulation", "SESSION_TIME_UP", "Back To Menu")
                .On("Back To Menu", "FINISHED", "Main Menu")
                .On("Logout", "CONTINUE", "Initial Login").On("Logout", "ERROR", "Error")
                .On("Error", "ACCEPT", "Quit")
                .Global(Gui.QuitEvent, "Quit");
            RaisedError(b);
            return b.Start("Wait Start");
        }

        /// <summary>
        /// The global error popup of a station's FSM: ErrorHandler.RaiseError fills gLoginError and sends gOnError, from
        /// whatever state the flow is in; the popup's accept quits.
        /// </summary>
        internal static void RaisedError(FsmBuilder b)
        {
            FsmObject raised = b.Var<FsmObject>("gLoginError");
            b.State("Raised Error",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceShowPopupAction", "popupPrefabNameID", Gui.DefaultPopup,
                        "popupData", new FsmVar { variableName = raised.Name, NamedVar = raised, Type = VariableType.Object },
                        "acceptEvent", "ACCEPT", "showAcceptButton", true, "closeOnClick", true))
                .On("Raised Error", "ACCEPT", "Quit")
                .Global("gOnError", "Raised Error");
        }

        /// <summary>
        /// The login of the country's product: the login screen's button asks the student's CPF (the credential entry),
        /// which starts the login on the server; on success it shows the main menu with the student's exercises.
        /// </summary>
        private static GameObject BuildLoginFsm()
        {
            FsmBuilder b = new FsmBuilder(Login, "Login");
            FsmObject response = FsmVariables.GlobalVariables.GetFsmObject("gLoginResponse");
            FsmObject error = b.Var<FsmObject>("LoginError");
            FsmVar popup = new FsmVar { variableName = error.Name, NamedVar = error, Type = VariableType.Object };

            FsmString cpf = b.Var<FsmString>("StudentCPF");
            FsmObject cpfData = b.Var<FsmObject>("CPFScreenData");

            b.State("Idle")
                .State("CPF Data",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceCreateCPFScreenDataAction", "EventCPFReadName", new FsmString { Value = Gui.CpfReadEvent },
                        "CPFStringContainer", cpf, "PopupDataContainer", cpfData, "IsStudent", true))
                .State("CPF Entry",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.CpfScreen, "ScreenData", cpfData,
                        "eventSendToError", "LOGIN_ERROR"))
                .State("Set CPF",
                    Action("TellaDor.PlayMaker.Actions.SetContextCPFInfo", "IsStudentCPFCode", true, "CPFStringContainer", cpf))
                .State("Login",
                    Action("TellaDor.PlayMaker.Actions.LoginAction", "SuccessEvent", "LOGIN_OK", "LoginErrorEvent", "LOGIN_ERROR",
                        "ScheduledEvent", "SCHEDULED", "LoginResponse", response, "LoginError", error,
                        "loginResultCode", b.Var<FsmInt>("LoginResultCode"), "loginGroupErrorCode", b.Var<FsmString>("LoginGroupErrorCode"),
                        "loginErrorCode", b.Var<FsmString>("LoginErrorCode"), "loginResultMessage", b.Var<FsmString>("LoginResultMessage")))
                .State("Main Menu",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.MainMenu, "ScreenData", response,
                        "eventSendToError", "LOGIN_ERROR"))
                .State("Exercise Confirmation",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.ExerciseConfirmation, "ScreenData", response,
                        "eventSendToError", "LOGIN_ERROR"))
                .State("Login Error",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceShowPopupAction", "popupPrefabNameID", Gui.DefaultPopup, "popupData", popup,
                        "acceptEvent", "ACCEPT", "showAcceptButton", true, "closeOnClick", true))
                // After the refusal the login screen again, whose login asks a CPF anew.
                .State("Login Screen",
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.LoginScreen, "ScreenData", b.Var<FsmObject>("NoData"),
                        "eventSendToError", "LOGIN_ERROR"));

            b.On("Idle", Gui.LoginEvent, "CPF Data").On("CPF Data", "FINISHED", "CPF Entry")
                .On("CPF Entry", Gui.CpfReadEvent, "Set CPF").On("CPF Entry", "LOGIN_ERROR", "Login Error").On("Set CPF", "FINISHED", "Login")
                .On("Login", "LOGIN_OK", "Main Menu").On("Login", "SCHEDULED", "Exercise Confirmation").On("Login", "LOGIN_ERROR", "Login Error")
                .On("Main Menu", "FINISHED", "Idle").On("Exercise Confirmation", "FINISHED", "Idle")
                .On("Login Error", "ACCEPT", "Login Screen").On("Login Screen", "FINISHED", "Idle");
            return b.Start("Idle");
        }

        /// <summary>
        /// SimulationScene's orchestrator: shows the load, waits for the plugins, runs the exercise until its time ends
        /// or the trainee leaves, then consolidates and sends the results, shows them and finalizes the scene.
        /// </summary>
        private static GameObject BuildOrchestratorFsm()
        {
            FsmBuilder b = new FsmBuilder("OrchestratorFsm", "Orchestrator");
            FsmObject screenData = b.Var<FsmObject>("ScreenData");
            FsmObject exerciseResult = b.Var<FsmObject>("ExerciseResult");
            FsmObject statistics = b.Var<FsmObject>("StatisticsScreenData");
            FsmObject result = b.Var<FsmObject>("InteropResult");

            b.State("Loading",
                    Action("TellaDor.PlayMaker.Actions.OrchestratorToScreenDataAction", "ScreenData", screenData),
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.LoadingExercise, "ScreenData", screenData,
                        "eventSendToError", "ERROR"),
                    Action("TellaDor.PlayMaker.Actions.OrchestratorLoadExerciseAction", "StartExerciseEvent", "START_EXERCISE"))
                .State("Exercise",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Simulation"),
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.InGame, "ScreenData", b.Var<FsmObject>("NoData"),
                        "eventSendToError", "ERROR"),
                    // The station's flow learns that the scene's services are up (the replay then shows its controls).
                    Action("HutongGames.PlayMaker.Actions.SendEvent", "eventTarget", Broadcast, "sendEvent", "EXERCISE_STARTED"),
                    Action("TellaDor.PlayMaker.Actions.WaitForFSMToEndAction", "TimeEndEvent", "EXERCISE_END", "EscapeEndEvent", "EXERCISE_END"))
                .State("End Exercise",
                    Action("TellaDor.PlayMaker.Actions.OnExerciseEnd"),
                    Action("TellaDor.PlayMaker.Actions.ConsolidateExerciseResultAction", "ResultObject", exerciseResult))
                .State("Send Results",
                    Action("TellaDor.PlayMaker.Actions.EndExerciseAction", "EventContinue", "CONTINUE", "EventError", "CONTINUE",
                        "storeInteropResultsIn", result, "ExerciseResult", exerciseResult))
                // The results screen's data: the exercise's statistics and its consolidated result.
                .State("Results Data",
                    Action("TellaDor.PlayMaker.Actions.ContextExercisesStatisticsToScreenData", "ScreenDataContainer", statistics),
                    Action("TellaDor.PlayMaker.Actions.ContextScreenInformation", "ScreenDataContainer", screenData,
                        "StatisticsScreenData", statistics, "EndResults", exerciseResult))
                .State("Results",
                    Action("TellaDor.PlayMaker.Actions.SetFlowStatusAction", "flowStatus", "Results"),
                    Action("TellaDor.PlayMaker.Actions.GUIServiceChangeScreenAction", "ScreenNameID", Gui.Results, "ScreenData", screenData,
                        "eventSendToError", "ERROR"),
                    Action("TellaDor.PlayMaker.Actions.WaitForExitButtonAction", "ButtonEvent", "EXIT"))
                .State("Finalize",
                    Action("TellaDor.PlayMaker.Actions.OrchestratorFinalizeExerciseAction"))
                .State("Finalized",
                    Action("HutongGames.PlayMaker.Actions.SendEvent", "eventTarget", Broadcast, "sendEvent", "EXERCISE_FINALIZED"))
                .State("Error");

            b.On("Loading", "START_EXERCISE", "Exercise").On("Loading", "ERROR", "Error")
                .On("Exercise", "EXERCISE_END", "End Exercise")
                .On("End Exercise", "FINISHED", "Send Results")
                .On("Send Results", "CONTINUE", "Results Data").On("Results Data", "FINISHED", "Results")
                .On("Results", "EXIT", "Finalize")
                .On("Finalize", "FINISHED", "Finalized");
            return b.Start("Loading");
        }

        /// <summary>
        /// The logic camera template (AWSCameraInstaller's logicCameraTemplate) that LogicCameraFactory instantiates: the
        /// camera FSM with the variables LogicCamera reads (the behaviour's target, pivot and data, the input and behaviour
        /// switches) and a state for each behaviour the camera services send, the "Cameras" (where LogicCamera puts the
        /// scene cameras of its setting) and "Canvas" children, the camera's perception (its ceiling sensor) and collider.
        /// </summary>
        public static GameObject LogicCamera()
        {
            return Resources.BuildPrefab(() =>
            {
                FsmBuilder b = new FsmBuilder("LogicCamera", "LogicCamera");
                b.Var<FsmBool>("EnableInputs");
                b.Var<FsmBool>("EnableBehaviours");
                FsmGameObject target = b.Var<FsmGameObject>("BehaviourTarget");
                FsmGameObject pivot = b.Var<FsmGameObject>("BehaviourPivot");
                FsmObject data = b.Var<FsmObject>("BehaviourData");
                // Each behaviour's state, entered by its name from any state: the driver's views put the camera on the pivot,
                // the follow views take it off the pivot as they are entered and move it after the vehicle each frame. It starts
                // in the parent view, on the pivot of the first behaviour (the driver's), which the camera services send as they
                // make the camera, before its FSM starts.
                foreach (string parent in new[] { "PARENT", "SIM_DRIVER" })
                {
                    b.State(parent, Action("HutongGames.PlayMaker.Actions.SetParent", "gameObject", new FsmOwnerDefault(), "parent", pivot, "resetLocalPosition", true, "resetLocalRotation", true));
                }

                foreach ((string follow, string behaviour) in new[] { ("SMOOTH_FOLLOW", "SmoothFollowBehaviour"), ("PARENT_FOLLOW", "ExternalFollowBehaviourAction") })
                {
                    b.State(follow, Action("HutongGames.PlayMaker.Actions.SetParent", "gameObject", new FsmOwnerDefault(), "parent", new FsmGameObject(), "resetLocalPosition", false, "resetLocalRotation", false),
                        Action("TellaDor.Services.AWSCamera." + behaviour, "gameObject", new FsmOwnerDefault(), "targetObject", target, "cameraBehaviourData", data));
                }

                foreach (FsmState state in b.Fsm.States)
                {
                    b.Global(state.Name, state.Name);
                }

                new GameObject("Cameras").transform.SetParent(b.GameObject.transform);
                new GameObject("Canvas").transform.SetParent(b.GameObject.transform);
                b.GameObject.AddComponent<SphereCollider>();
                SceneBuilder.Add(b.GameObject, "Perception.CameraPerceptionController");
                SceneBuilder.Add(b.GameObject, "TellaDor.Services.LogicCamera");
                return b.Start("PARENT");
            });
        }

        /// <summary>
        /// The exercise itself: starts when the orchestrator has loaded everything and keeps the exercise time running.
        /// </summary>
        private static GameObject BuildExerciseFsm()
        {
            FsmBuilder b = new FsmBuilder("ExerciseFSM", "Exercise");
            b.State("Wait Load",
                    Action("TellaDor.PlayMaker.Actions.StartExerciseAction", "startExerciseEvent", "START_EXERCISE"))
                .State("Exercise Running",
                    Action("TellaDor.PlayMaker.Actions.ExerciseTimeAction"));
            b.On("Wait Load", "START_EXERCISE", "Exercise Running");
            return b.Start("Wait Load");
        }
    }
}

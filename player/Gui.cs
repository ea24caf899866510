using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The GUI prefabs and assets that the GUI service loads from Resources, as their prefab and asset files held them:
    /// the GUI manager (ObrirexCarGUIManager / TMGUIManager) with its HUD camera, event system and monitor prefabs, the
    /// HUD position asset named by Product_Hud_Position_Configuration, the screens and the popup that
    /// data/Resources/GUIManagerConfig.xml maps to their ids, and the screens' buttons (HFsmEventButton) with the FSM
    /// event each sends.
    /// </summary>
    public static class Gui
    {
        // Screen ids of GUIManagerConfig.xml that the FSMs change to.
        public const string LoginScreen = "LoginScreen";
        public const string CpfScreen = "CPFScreen";
        public const string MainMenu = "MainMenu";
        public const string FreePractice = "FreePractice";
        public const string ExerciseConfirmation = "ExerciseConfirmation";
        public const string Courses = "TeachingPlanCourses";
        public const string Exercises = "TeachingPlanExercises";
        public const string LoadingExercise = "LoadingExerciseScreen";
        public const string InGame = "InGameScreen";
        public const string Results = "ResultsScreen";
        public const string DefaultPopup = "DefaultBlockPopupPrefab";

        // Events that the screens' buttons send to the simulator and login FSMs.
        public const string LoginEvent = "Login";
        public const string FreePracticeEvent = "FreePractice";
        public const string TeachingPlanEvent = "TeachingPlan";
        public const string DisconnectEvent = "Disconnect";
        public const string ContinueEvent = "Continue";
        public const string AcceptEvent = "Accept";
        public const string BackEvent = "Back";
        public const string ExitEvent = "Exit";
        public const string QuitEvent = "Quit";
        public const string ConfigurationEvent = "Configuration";
        public const string UpdateEvent = "Update";
        public const string CourseEvent = "Course";
        public const string ExerciseEvent = "Exercise";
        public const string CpfReadEvent = "CPF_READ";

        public static void Register()
        {
            Resources.Register("ObrirexCarGUIManager", () => BuildGuiManager("ObrirexCarGUIManager", false));
            Resources.Register("TMGUIManager", () => BuildGuiManager("TMGUIManager", true));
            Resources.Register("OneScreenHudSimulatorConfiguration", BuildHudPositions);
            Resources.Register("Default", BuildScreens);

            Resources.Register("SplashScreen", () => Screen("SplashScreen", "TellaDor.HUD.HSCR_Empty"));
            Resources.Register("EmptyScreen", () => Screen("EmptyScreen", "TellaDor.HUD.HSCR_EmptyScreen"));
            Resources.Register("LoadingSimulatorScreen", BuildLoading);
            Resources.Register("LoginScreen", BuildLogin);
            Resources.Register("CPFScreen", BuildCpf);
            Resources.Register("CPFDigit", BuildCpfDigit);
            Resources.Register("MainMenuScreen", BuildMainMenu);
            Resources.Register("FreePracticeScreen", BuildFreePractice);
            Resources.Register("TeachingPlanCoursesScreen", () => BuildTeachingPlan("TeachingPlanCoursesScreen", "TellaDor.HUD.HDES_CoursesTeachingPlan"));
            Resources.Register("TeachingPlanExercisesScreen", () => BuildTeachingPlan("TeachingPlanExercisesScreen", "TellaDor.HUD.HDES_ExercisesTeachingPlan"));
            Resources.Register("ExerciseConfirmationScreen", BuildExerciseConfirmation);
            Resources.Register("XMLParamsInfoButton", BuildParamInfo);
            Resources.Register("InGameScreen", BuildInGame);
            Resources.Register("ResultsScreen", BuildResults);
            // The widgets that the components create by type (data/configuration/hud/Resources/DefaultParameters.xml).
            Resources.Register("ExerciseParamHUnselectableButton", () => Widget("ExerciseParamHUnselectableButton", "TellaDor.HUD.HWID_ExerciseParamHUnselectableButton", false));
            Resources.Register("ExerciseParamHUnselectableButton.1", () => Resources.Load("ExerciseParamHUnselectableButton"));
            Resources.Register("ExerciseParameterHSelectionButton", () => Widget("ExerciseParameterHSelectionButton", "TellaDor.HUD.HWID_ExerciseParameterHSelectionButton", true));
            Resources.Register("ResultsParameterHSelectionButton", () => Widget("ResultsParameterHSelectionButton", "TellaDor.HUD.HWID_ResultsParameterHSelectionButton", true));
            Resources.Register("ButtonCourseAction", BuildCourseButton);
            Resources.Register("ButtonExerciseAction", BuildExerciseButton);
            Resources.Register(DefaultPopup, BuildPopup);
            Resources.Register("TMRuntimeDialog", BuildTMRuntimeDialog);
            Instructor.Register();
        }

        /// <summary>
        /// The training-manager editor's dialog: its information popup (title, subtitle, content, icon), the row of
        /// options with the confirm and cancel buttons, and the close button.
        /// </summary>
        private static GameObject BuildTMRuntimeDialog()
        {
            GameObject dialog = new GameObject("TMRuntimeDialog");
            dialog.AddComponent<RectTransform>();
            Component component = SceneBuilder.Add(dialog, "TMRuntimeDialog");
            GameObject popup = Child(dialog, "InfoPopup");
            Component info = SceneBuilder.Add(popup, "TrainingManager.UI.InfoPopupController");
            SceneBuilder.Set(info, "title", Child(popup, "Title", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            SceneBuilder.Set(info, "subtitle", Child(popup, "Subtitle", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            SceneBuilder.Set(info, "content", Child(popup, "Content", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            SceneBuilder.Set(info, "icon", Child(popup, "Icon", typeof(Image)).GetComponent<Image>());
            GameObject options = Child(dialog, "Options");
            SceneBuilder.Set(component, "infoPopupController", info);
            SceneBuilder.Set(component, "options", options);
            SceneBuilder.Set(component, "confirmButton", Child(options, "ConfirmButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(component, "cancelButton", Child(options, "CancelButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(component, "closeButton", Child(dialog, "CloseButton", typeof(Button)).GetComponent<Button>());
            return dialog;
        }

        /// <summary>
        /// The GUI service on its root, the HUD camera, the event system under it (the service adds its input module),
        /// and the monitor prefabs it instantiates per HUD position.
        /// </summary>
        private static GameObject BuildGuiManager(string name, bool isTM)
        {
            GameObject root = SceneBuilder.Object(name, "PseudoSimescarGUIService");
            Component service = SceneBuilder.Of(root, "PseudoSimescarGUIService");

            GameObject camera = new GameObject("HUDCamera");
            camera.transform.SetParent(root.transform);
            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.transform.SetParent(root.transform);

            SceneBuilder.Set(service, "HUDMainCamera", camera.AddComponent<Camera>());
            SceneBuilder.Set(service, "eventSystem", eventSystem);
            SceneBuilder.Set(service, "monoDisplayMonitor", Monitor("MonoDisplayMonitor", false));
            SceneBuilder.Set(service, "multiDisplayMonitor", Monitor("MultiDisplayMonitor", true));
            SceneBuilder.Set(service, "isTM", isTM);
            return root;
        }

        private static GameObject Monitor(string name, bool multiDisplay)
        {
            return Resources.BuildPrefab(() =>
            {
                GameObject monitor = new GameObject(name);
                monitor.AddComponent<RectTransform>();
                if (multiDisplay)
                {
                    monitor.AddComponent<Camera>();
                    monitor.AddComponent<Canvas>();
                }

                Component hud = SceneBuilder.Add(monitor, "HUDMonitor");
                SceneBuilder.Set(hud, "m_ActiveBackground", Child(monitor, "ActiveBackground", typeof(Image)));
                SceneBuilder.Set(hud, "m_PassiveBackground", Child(monitor, "PassiveBackground", typeof(Image)));
                SceneBuilder.Set(hud, "m_Logo", Child(monitor, "Logo", typeof(Image)).GetComponent<Image>());
                SceneBuilder.Set(hud, "m_LogoBackground", Child(monitor, "LogoBackground", typeof(Image)).GetComponent<Image>());
                SceneBuilder.Set(hud, "_version", Child(monitor, "Version", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
                SceneBuilder.Set(hud, "_TMversion", Child(monitor, "TMVersion", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
                SceneBuilder.Set(hud, "Panels", Child(monitor, "Panels"));
                SceneBuilder.Set(hud, "layerMaterials", new Material[0]);
                return monitor;
            });
        }

        /// <summary>
        /// One HUD on the main monitor.
        /// </summary>
        private static Object BuildHudPositions()
        {
            HudScreenConfiguration positions = ScriptableObject.CreateInstance<HudScreenConfiguration>();
            positions.name = "OneScreenHudSimulatorConfiguration";
            positions.hudPositions.Add(ScreenConfiguration.ScreenPosition.MainRight);
            return positions;
        }

        /// <summary>
        /// The screens of the product (Product_Screens_Configuration, "Default"): one 1920x1080 screen on display 0,
        /// the main one, where the HUD goes.
        /// </summary>
        private static Object BuildScreens()
        {
            ScreensConfiguration screens = ScriptableObject.CreateInstance<ScreensConfiguration>();
            screens.name = "Default";
            screens.screens.Add(new ScreenConfiguration
            {
                displayIndex = 0, screenPosition = ScreenConfiguration.ScreenPosition.MainRight, name = "Main",
                resolution = new Vector2(1920, 1080), orientation = ScreenOrientation.LandscapeLeft
            });
            return screens;
        }

        /// <summary>
        /// The main menu: the descriptor whose buttons HCOM_MainMenu shows or hides by the login's exercises.
        /// </summary>
        private static GameObject BuildMainMenu()
        {
            GameObject screen = Screen("MainMenuScreen", "TellaDor.HUD.HSCR_Empty");
            GameObject menu = Child(screen, "MainMenu");
            Component descriptor = SceneBuilder.Add(menu, "TellaDor.HUD.HDES_MainMenu");
            SceneBuilder.Set(descriptor, "FreePracticeSelectable", ButtonIn(menu, "FreePracticeButton", FreePracticeEvent));
            SceneBuilder.Set(descriptor, "TeachingPlanSelectable", ButtonIn(menu, "TeachingPlanButton", TeachingPlanEvent));
            SceneBuilder.Set(descriptor, "DisconnectSelectable", ButtonIn(menu, "DisconnectButton", DisconnectEvent));
            return screen;
        }

        /// <summary>
        /// The exercise's confirmation: the descriptor (HCOM_ExerciseConfirm) with the grids where the scenery's and the
        /// vehicle's options go, and the accept and back buttons.
        /// </summary>
        private static GameObject BuildExerciseConfirmation()
        {
            GameObject screen = Screen("ExerciseConfirmationScreen", "TellaDor.HUD.HSCR_ExerciseConfirmation");
            GameObject confirm = Child(screen, "ExerciseConfirm");
            Component descriptor = SceneBuilder.Add(confirm, "TellaDor.HUD.HDES_ExerciseConfirm");
            SceneBuilder.Set(descriptor, "gridScenaryParameters", Child(confirm, "ScenaryParameters", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "gridVehicleParameters", Child(confirm, "VehicleParameters", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "acceptButton", ButtonIn(confirm, "AcceptButton", AcceptEvent).gameObject);
            SceneBuilder.Set(descriptor, "cancelButton", ButtonIn(confirm, "BackButton", BackEvent).gameObject);
            return screen;
        }

        /// <summary>
        /// The free practice's configuration (HCOM_FreePracticeMenu): the grid of the exercise's options, each one a
        /// selection button whose arrows change its value; the accept button saves them (HButtonAcceptExerciseAction) and
        /// continues to the confirmation, the back button goes back.
        /// </summary>
        private static GameObject BuildFreePractice()
        {
            GameObject screen = Screen("FreePracticeScreen", "TellaDor.HUD.HSCR_FreePractice");
            GameObject menu = Child(screen, "FreePracticeMenu");
            Component descriptor = SceneBuilder.Add(menu, "TellaDor.HUD.HDES_FreePracticeMenu");
            SceneBuilder.Set(descriptor, "GridGameObject", Child(menu, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            GameObject accept = Child(menu, "ContinueButton", typeof(Button));
            SceneBuilder.Set(SceneBuilder.Add(accept, "TellaDor.HUD.HButtonAcceptExerciseAction"), "fsmEvent", ContinueEvent);
            SceneBuilder.Set(descriptor, "AcceptButton", accept.GetComponent<Button>());
            SceneBuilder.Set(descriptor, "CancelButton", ButtonIn(menu, "BackButton", BackEvent));
            return screen;
        }

        /// <summary>
        /// A teaching plan's list (its courses, or a course's exercises): the descriptor with the grid where the
        /// component puts a button per entry, and the back button.
        /// </summary>
        private static GameObject BuildTeachingPlan(string name, string descriptorClass)
        {
            GameObject screen = Screen(name, "TellaDor.HUD.HSCR_Empty");
            GameObject list = Child(screen, "TeachingPlan");
            Component descriptor = SceneBuilder.Add(list, descriptorClass);
            SceneBuilder.Set(descriptor, "GridGameObject", Child(list, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "BackButton", ButtonIn(list, "BackButton", BackEvent));
            return screen;
        }

        /// <summary>
        /// The in-game screen: the indications panel (HCOM_IG_IndicationsPanel), whose body shows an indication's icon and
        /// text.
        /// </summary>
        private static GameObject BuildInGame()
        {
            GameObject screen = Screen("InGameScreen", "TellaDor.HUD.HSCR_InGameScreen");
            GameObject panel = Child(screen, "IndicationsPanel");
            Component descriptor = SceneBuilder.Add(panel, "TellaDor.HUD.HDES_IG_IndicationsPanel");
            GameObject body = Child(panel, "IndicationBody", typeof(CanvasGroup));
            SceneBuilder.Set(descriptor, "indicationBody", body.GetComponent<CanvasGroup>());
            SceneBuilder.Set(descriptor, "indicationImage", Child(body, "Icon", typeof(Image)).GetComponent<Image>());
            SceneBuilder.Set(descriptor, "indicationText", Child(body, "Text", typeof(Text)).GetComponent<Text>());
            return screen;
        }

        /// <summary>
        /// The results (HCOM_Results): the title and subtitle, the first level's grid (a row per kind of result) and the
        /// second's (the rows of the chosen kind), the accept button (the exit) and the back button to the first level,
        /// and the time bar with its digits.
        /// </summary>
        private static GameObject BuildResults()
        {
            GameObject screen = Screen("ResultsScreen", "TellaDor.HUD.HSCR_ResultsScreen");
            GameObject results = Child(screen, "Results");
            Component descriptor = SceneBuilder.Add(results, "TellaDor.HUD.HDES_Results");
            SceneBuilder.Set(descriptor, "TittleText", Child(results, "Title", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "SubtittleText", Child(results, "Subtitle", typeof(Text)).GetComponent<Text>());
            GameObject level1 = Child(results, "MenuLevel1");
            GameObject level2 = Child(results, "MenuLevel2");
            SceneBuilder.Set(descriptor, "MenuLevel1", level1);
            SceneBuilder.Set(descriptor, "MenuLevel2", level2);
            SceneBuilder.Set(descriptor, "GridLevel1", Child(level1, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "GridLevel2", Child(level2, "Grid", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            SceneBuilder.Set(descriptor, "AcceptButton", ButtonIn(results, "ExitButton", ExitEvent));
            GameObject back = Child(results, "BackButton", typeof(Button));
            SceneBuilder.Set(descriptor, "BackButton", back.GetComponent<Button>());
            foreach (string image in new[] { "TimeBar", "TenMinute", "UnitMinute", "TenSecond", "UnitSecond" })
            {
                SceneBuilder.Set(descriptor, image, Child(results, image, typeof(Image)).GetComponent<Image>());
            }

            return screen;
        }

        /// <summary>
        /// A row widget (HSelectionButton and its kin): the button with its title, and for a selection its value label
        /// between the left and right arrows.
        /// </summary>
        private static GameObject Widget(string name, string widgetClass, bool selection)
        {
            GameObject widget = new GameObject(name);
            widget.AddComponent<RectTransform>();
            widget.AddComponent<Image>();
            widget.AddComponent<Button>().image = widget.GetComponent<Image>();
            Component component = SceneBuilder.Add(widget, widgetClass);
            SceneBuilder.Set(component, "ButtonTitle", Child(widget, "Title", typeof(Text)).GetComponent<Text>());
            if (selection)
            {
                SceneBuilder.Set(component, "SelectionValueLabel", Child(widget, "Value", typeof(Text)).GetComponent<Text>());
                SceneBuilder.Set(component, "LeftArrowButton", Child(widget, "LeftArrow", typeof(Button)).GetComponent<Button>());
                SceneBuilder.Set(component, "RightArrowButton", Child(widget, "RightArrow", typeof(Button)).GetComponent<Button>());
                if (component is TellaDor.HUD.HWID_ExerciseParameterHSelectionButton option)
                {
                    option.LeftArrowButton.onClick.AddListener(option.LeftArrowClick);
                    option.RightArrowButton.onClick.AddListener(option.RightArrowClick);
                }
            }

            return widget;
        }

        /// <summary>
        /// A course of the teaching plan (HButtonCourseAction): its name; its click hands the course to the exercises'
        /// screen (gCourseInfo) and sends the course event.
        /// </summary>
        private static GameObject BuildCourseButton()
        {
            GameObject widget = Widget("ButtonCourseAction", "TellaDor.HUD.HButtonCourseAction", false);
            Component component = SceneBuilder.Of(widget, "TellaDor.HUD.HButtonCourseAction");
            SceneBuilder.Set(component, "fsmEvent", CourseEvent);
            SceneBuilder.Set(component, "courseData", new TellaDor.HUD.CourseInfo { Name = Child(widget, "Name", typeof(Text)).GetComponent<Text>() });
            return widget;
        }

        /// <summary>
        /// An exercise of a course (HButtonExerciseAction): its name and its type and passed/failed marks; its click sets
        /// the exercise's id in the context and sends the exercise event.
        /// </summary>
        private static GameObject BuildExerciseButton()
        {
            GameObject widget = Widget("ButtonExerciseAction", "TellaDor.HUD.HButtonExerciseAction", false);
            Component component = SceneBuilder.Of(widget, "TellaDor.HUD.HButtonExerciseAction");
            SceneBuilder.Set(component, "fsmEvent", ExerciseEvent);
            SceneBuilder.Set(component, "exerciseData", new TellaDor.HUD.ExerciseInfo
            {
                Name = Child(widget, "Name", typeof(Text)).GetComponent<Text>(),
                Type = Child(widget, "Type", typeof(Image)).GetComponent<Image>(),
                PassedCalification = Child(widget, "Passed", typeof(Image)).GetComponent<Image>(),
                NoPassedCalification = Child(widget, "NoPassed", typeof(Image)).GetComponent<Image>()
            });
            return widget;
        }

        /// <summary>
        /// One option of the confirmation (HDES_InfoParam): its title, value and icon.
        /// </summary>
        private static GameObject BuildParamInfo()
        {
            GameObject info = new GameObject("XMLParamsInfoButton");
            info.AddComponent<RectTransform>();
            Component descriptor = SceneBuilder.Add(info, "TellaDor.HUD.HDES_InfoParam");
            SceneBuilder.Set(descriptor, "m_Title", Child(info, "Title", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "m_value", Child(info, "Value", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "m_Icon", Child(info, "Icon", typeof(Image)).GetComponent<Image>());
            return info;
        }

        /// <summary>
        /// The login screen: the login menu's descriptor (HCOM_LoginMenu) with its login, configuration and update
        /// buttons; the login button starts the login FSM.
        /// </summary>
        private static GameObject BuildLogin()
        {
            GameObject screen = Screen("LoginScreen", "TellaDor.HUD.HSCR_LoginScreen", Button("QuitButton", QuitEvent));
            GameObject menu = Child(screen, "LoginMenu");
            Component descriptor = SceneBuilder.Add(menu, "TellaDor.HUD.HDES_LoginMenu");
            SceneBuilder.Set(descriptor, "warningTitle", Child(menu, "WarningTitle", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "screenTitle", Child(menu, "ScreenTitle", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "statusInfoDownload", Child(menu, "StatusInfoDownload", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "loginButton", ButtonIn(menu, "LoginButton", LoginEvent));
            SceneBuilder.Set(descriptor, "configurationButton", ButtonIn(menu, "ConfigurationButton", ConfigurationEvent));
            SceneBuilder.Set(descriptor, "updateButton", ButtonIn(menu, "UpdateButton", UpdateEvent));
            SceneBuilder.Set(descriptor, "configurationImage", Child(menu, "ConfigurationImage", typeof(Image)).GetComponent<Image>());
            SceneBuilder.Set(descriptor, "timingImage", Child(menu, "TimingImage", typeof(Image)).GetComponent<Image>());
            return screen;
        }

        /// <summary>
        /// The credential entry (HCOM_DinamicCpfDigits): the form's title, the row where the component puts a digit per
        /// Product_CPFDigits, the help shown after a while, and the accept button, whose click hands the CPF to the login
        /// FSM with the read event.
        /// </summary>
        private static GameObject BuildCpf()
        {
            GameObject screen = Screen("CPFScreen", "TellaDor.HUD.HSCR_Empty");
            GameObject form = Child(screen, "CPFDigits");
            Component descriptor = SceneBuilder.Add(form, "TellaDor.HUD.HDES_CPFDigits");
            SceneBuilder.Set(descriptor, "formTitle", Child(form, "Title", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(descriptor, "grid", Child(form, "Digits", typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>());
            SceneBuilder.Set(descriptor, "infoHelpGroup", Child(form, "InfoHelp", typeof(CanvasGroup)));
            SceneBuilder.Set(descriptor, "acceptButton", Child(form, "AcceptButton", typeof(Button)).GetComponent<Button>());
            SceneBuilder.Set(descriptor, "CPFConfirmReadEventName", CpfReadEvent);
            SceneBuilder.Set(descriptor, "CPFCancelReadEventName", BackEvent);
            return screen;
        }

        /// <summary>
        /// One digit of the credential entry: its button (HUD_E_CPFDigit) with the number and the arrows shown while selected.
        /// </summary>
        private static GameObject BuildCpfDigit()
        {
            GameObject digit = new GameObject("CPFDigit");
            digit.AddComponent<RectTransform>();
            GameObject button = Child(digit, "Button", typeof(Button));
            Component component = SceneBuilder.Add(button, "HUD_E_CPFDigit");
            Text number = Child(button, "Number", typeof(Text)).GetComponent<Text>();
            number.text = "0";
            SceneBuilder.Set(component, "numberLabel", number);
            SceneBuilder.Set(component, "arrowGroup", Child(button, "Arrows"));
            return digit;
        }

        /// <summary>
        /// The loading screen (the global services, then the exercise): a progress bar and the line of what loads.
        /// </summary>
        private static GameObject BuildLoading()
        {
            GameObject screen = Screen("LoadingSimulatorScreen", "TellaDor.HUD.HSCR_LoadingSimulatorScreen");
            Component loading = SceneBuilder.Of(screen, "TellaDor.HUD.HSCR_LoadingSimulatorScreen");
            SceneBuilder.Set(loading, "progressBar", Child(screen, "ProgressBar", typeof(Scrollbar)).GetComponent<Scrollbar>());
            SceneBuilder.Set(loading, "labelInformation", Child(screen, "Information", typeof(Text)).GetComponent<Text>());
            return screen;
        }

        private static GameObject BuildPopup()
        {
            GameObject popup = new GameObject(DefaultPopup);
            popup.AddComponent<RectTransform>();
            Component component = SceneBuilder.Add(popup, "COM_Popup");
            SceneBuilder.Set(component, "titleLabel", Child(popup, "Title", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(component, "messageLabel", Child(popup, "Message", typeof(Text)).GetComponent<Text>());
            SceneBuilder.Set(component, "separator", Child(popup, "Separator", typeof(Image)));
            SceneBuilder.Set(component, "acceptButton", DialogButton(popup, "AcceptButton"));
            SceneBuilder.Set(component, "cancelButton", DialogButton(popup, "CancelButton"));
            return popup;
        }

        /// <summary>
        /// A screen prefab: the screen class on a RectTransform root and the given children.
        /// </summary>
        internal static GameObject Screen(string name, string screenClass, params GameObject[] children)
        {
            GameObject screen = new GameObject(name);
            screen.AddComponent<RectTransform>();
            SceneBuilder.Add(screen, screenClass);
            foreach (GameObject child in children)
            {
                child.transform.SetParent(screen.transform);
            }

            return screen;
        }

        /// <summary>
        /// A button that sends an FSM event to the simulator and login FSMs when clicked.
        /// </summary>
        private static GameObject Button(string name, string fsmEvent)
        {
            GameObject button = new GameObject(name);
            button.AddComponent<RectTransform>();
            button.AddComponent<Button>();
            Component fsmButton = SceneBuilder.Add(button, "HFsmEventButton");
            SceneBuilder.Set(fsmButton, "fsmEvent", fsmEvent);
            return button;
        }

        /// <summary>
        /// A popup button: it answers the popup's callback with its dialog signal (ACCEPT, CANCEL).
        /// </summary>
        private static GameObject DialogButton(GameObject popup, string name)
        {
            GameObject button = Child(popup, name, typeof(Button));
            Component dialogButton = SceneBuilder.Add(button, "HDialogButton");
            Text title = Child(button, "Title", typeof(Text)).GetComponent<Text>();
            title.text = name == "AcceptButton" ? "Aceptar" : "Cancelar";
            SceneBuilder.Set(dialogButton, "ButtonTitle", title);
            SceneBuilder.Set(dialogButton, "dialogSignal", name == "AcceptButton" ? "ACCEPT" : "CANCEL");
            return button;
        }

        private static Button ButtonIn(GameObject parent, string name, string fsmEvent)
        {
            GameObject button = Button(name, fsmEvent);
            button.transform.SetParent(parent.transform);
            return button.GetComponent<Button>();
        }

        /// <summary>
        /// A UI child: a RectTransform with the given components, under the parent.
        /// </summary>
        internal static GameObject Child(GameObject parent, string name, params System.Type[] components)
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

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
        }

        /// <summary>
        /// The menu's scene context, with the menu and dialog manager bound for the scene's objects that take them (its
        /// ZenjectBinding components); the config menu with its buttons (new, save, launch, and those that open the goal
        /// and text dialogs) and the parameter widgets it reads by the parameter's name; the exercise's title and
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

            Button(menu, "NewButton", configMenu.CreateExerciseTemplate);
            Button(menu, "SaveButton", configMenu.SaveExercise);
            Button(menu, "LaunchButton", () => { configMenu.ConfigParams(true); configMenu.LaunchNewExercise(); });
            TellaDor.Configuration.IConfiguration configuration = ProjectContext.Instance.Container.Resolve<TellaDor.Configuration.IConfiguration>();
            GameObject parameters = Child(menu, "Parameters");
            foreach (TellaDor.Configuration.Param parameter in configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]].Parameters)
            {
                Parameter(parameters, parameter);
            }

            TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService editor = ProjectContext.Instance.Container.Resolve<TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService>();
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
        /// The widget of a template parameter, named by its key: a toggle for an ACTIVATE/DEACTIVATE pair, else a dropdown
        /// of its values showing the first.
        /// </summary>
        private static void Parameter(GameObject parent, TellaDor.Configuration.Param parameter)
        {
            GameObject widget = Child(parent, parameter.key);
            if (parameter.values.Length == 2 && parameter.values[0] == "ACTIVATE")
            {
                Child(widget, "Toggle", typeof(Toggle));
                return;
            }

            Dropdown dropdown = Child(widget, "Dropdown", typeof(Dropdown)).GetComponent<Dropdown>();
            dropdown.captionText = Child(widget, "Label", typeof(Text)).GetComponent<Text>();
            foreach (string value in parameter.values)
            {
                dropdown.options.Add(new Dropdown.OptionData(value));
            }
            dropdown.RefreshShownValue();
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
        private static void Button(GameObject parent, string name, UnityEngine.Events.UnityAction click)
        {
            Child(parent, name, typeof(Button)).GetComponent<Button>().onClick.AddListener(click);
        }
    }
}

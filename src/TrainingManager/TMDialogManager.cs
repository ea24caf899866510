/*
 * Drives the editor's file dialogs and its goal and locution entry dialogs. OpenFileList lets the
 * user pick either an exercise file or a preview image. An exercise outside the system exercise
 * folder is offered for copying there first, and any exercise must then pass a scenario check and
 * a product check before LoadExercise hands it to the global service and advances the wizard.
 * Images are copied as resources and loaded into the preview sprite by a coroutine. The goal and
 * locution dialogs write their input fields into the global service, and after a goal is stored
 * the goals controller registered through SetGoalsController is refreshed.
 */
using Rewired;
using SFB;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using TrainingManager.UI;
using UIWidgets;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager
{
    public class TMDialogManager : MonoBehaviour
    {
        public WizardPagesController _wizardPagesController;
        public GlobalExerciseParamsController _globalExerciseParams;

        [Header("Goal Dialog")]
            public GameObject GoalsDialogInstance;
            public TMP_InputField GoalText;
            public TMP_InputField GoalAlias;
            public TMP_InputField GoalCount;

        [Header("Locution Dialog")]
            public GameObject LocutionsDialogInstance;
            public TMP_InputField LocutionText;
            public TMP_InputField LocutionAlias;

        private bool _isVideotutorial;
        private bool _isAvatar;

        private TMGoalsComponentController _goalsController;
        private IConfiguration _configuration;
        private TrainingManagerEditorGlobalService _tmGlobalService;
        private TMRuntimeDialog _runtimeDialog;
        private TMConfigMenu _configMenu;

        public void SetGoalsController(TMGoalsComponentController gc)
        {
            _goalsController = gc;
        }

        /// <summary>
        /// Raised only after the user agrees to load an exercise whose product differs from the
        /// configured base product.
        /// </summary>
        public event Action ExerciseConverted;

        [Inject]
        void Construct(ITrainingManagerEditorGlobalService tmGlobalService, IConfiguration configuration, TMRuntimeDialog runtimeDialog, TMConfigMenu configMenu)
        {
            _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
            _configuration = configuration;
            _runtimeDialog = runtimeDialog;
            _configMenu = configMenu;
        }

        void Awake()
        {
        }

        private void SelectVideoFile()
        {
        }

        private string SelectFile(string title, string directory, ExtensionFilter[] extensions)
        {
            // The panel allows one file only; a cancelled dialog gives null or an empty array, and
            // both become string.Empty so callers test a single value.
            string[] result = StandaloneFileBrowser.OpenFilePanel(title, directory, extensions, false);
            return result == null || result.Length <= 0 ? string.Empty : result[0];
        }
        /// <summary>
        /// mediaType is an int matched against the ResourceType values; any other value does
        /// nothing.
        /// </summary>
        public void OpenFileList(int mediaType)
        {
            ExtensionFilter[] EditorExtensions;
            switch (mediaType)
            {                
                case (int)ResourceType.Exercise: //Exercise prefab - .tm extension -:
                    EditorExtensions = new ExtensionFilter[] { new ExtensionFilter("TrainingManager Files", new string[] { "tm" }) };
                    string exercisePath = SelectFile("Open Exercise", TrainingManagerEditorGlobalService.SystemExercisePath(), EditorExtensions);
                    if (!String.IsNullOrEmpty(exercisePath))
                    {
                        // A file picked from elsewhere is not loaded in place: the user must
                        // confirm, and then the copy is loaded instead of the picked file.
                        // Cancelling does nothing.
                        if (!IsInTMExercisesDirectory(exercisePath))
                        {
                            string title = _tmGlobalService.Localization.Get("hud_not_available_title");
                            string loadingErrorHeader = "Unexpected path";
                            string loadingErrorBody = "The exercise is trying to be loaded from an unexpected path. If you continue it will be copied to StreamingAssets/TrainingManager";
                            _runtimeDialog.ShowDialog(title, loadingErrorHeader, loadingErrorBody,
                                delegate { CopyExercise(exercisePath); },
                                delegate { });
                        }
                        else if (exercisePath != string.Empty)
                        {
                            CheckExerciseCompatibility(exercisePath);
                        }
                    }
                    break;
                case (int)ResourceType.Image: //Select preview image:
                    EditorExtensions = new ExtensionFilter[] { new ExtensionFilter("Image Files", new string[] { "png", "jpg", "bmp" }) };
                    string _imagePath = SelectFile("Select Image", "", EditorExtensions);
                    if (_imagePath != string.Empty)
                    {
                        // The picked image is copied as a resource, while the preview is loaded
                        // from the picked path.
                        _tmGlobalService.CopyResource(_imagePath, ResourceType.Image, true);
                        StartCoroutine(LoadSprite(_imagePath));
                    }
                    break;
            }
        }
        
        private void CopyExercise(string path)
        {
            // The whole folder holding the .tm file is copied under its own name, e.g.
            // D:/Work/Ex1/ex1.tm goes to SystemExercisePath/Ex1/ex1.tm.
            string folder = Path.GetDirectoryName(path);
            string folderName = Path.GetFileName(folder);

            string destinationDir = Path.Combine(TrainingManagerEditorGlobalService.SystemExercisePath(), folderName);
            string destinationPath = Path.Combine(destinationDir, Path.GetFileName(path));
            // An existing folder with the same name is never overwritten; the user gets an error
            // popup and nothing is loaded.
            if (Directory.Exists(destinationDir))
            {
                string title = _tmGlobalService.Localization.Get("hud_not_available_title");
                string loadingErrorHeader = "Duplicated directory";
                string loadingErrorBody = string.Format("A directory called '{0}' already exists in the destination folder", folderName);
                _runtimeDialog.ShowPopup(title, loadingErrorHeader, loadingErrorBody, _runtimeDialog.ErrorColor, _runtimeDialog.ErrorSprite);
            }
            else
            {                 
                CopyDirRecursively(folder, destinationDir);
                CheckExerciseCompatibility(destinationPath);
            }
        }

        /// <summary>
        /// Depth-first copy: the files of each level are copied before its subfolders are handled.
        /// FileInfo.CopyTo without overwrite throws if a target file exists, and a missing source
        /// throws DirectoryNotFoundException.
        /// </summary>
        private void CopyDirRecursively(string sourceDir, string destinationDir)
        {
            var dir = new DirectoryInfo(sourceDir);

            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory not found: " + dir.FullName);

            DirectoryInfo[] dirs = dir.GetDirectories();

            // Created before the file loop so that the CopyTo targets have a folder to go into.
            Directory.CreateDirectory(destinationDir);

            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(targetFilePath);
            }

            foreach (DirectoryInfo subDir in dirs)
            {
                string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                CopyDirRecursively(subDir.FullName, newDestinationDir);
            }
        }

        /// <summary>
        /// True when the file sits in a direct subfolder of the system exercise path. Two
        /// GetDirectoryName steps strip the file name and the exercise folder, separators become
        /// '/', and slashes are trimmed from both ends of both strings before comparing, so
        /// ".../TrainingManager/Ex1/ex1.tm" matches a base path of ".../TrainingManager/".
        /// </summary>
        private bool IsInTMExercisesDirectory(string path)
        {
            char toReplace = Path.DirectorySeparatorChar;
            char replaced = "/".ToCharArray()[0];
            string folder = Path.GetDirectoryName(Path.GetDirectoryName(path));
            string dir1 = folder.Replace(toReplace, replaced);
            string dir2 = TrainingManagerEditorGlobalService.SystemExercisePath();
            return dir1.Trim(replaced) == dir2.Trim(replaced);
        }

        private void CheckExerciseCompatibility(string path)
        {
            var exercisePath = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true);
            var exerciseTemplate = exercisePath.GetTemplate();
            var title = _tmGlobalService.Localization.Get("hud_not_available_title");

            // The scenario check comes first: an unsupported scenario stops loading with an error
            // popup before the product is compared.
            if (!CheckScenario(exerciseTemplate))
            {
                var locHeader = _tmGlobalService.Localization.Get("locution_1939");
                var locBody = _tmGlobalService.Localization.Get("locution_1940");
                _runtimeDialog.ShowPopup(title, locHeader, locBody, _runtimeDialog.ErrorColor, _runtimeDialog.ErrorSprite);
                return;
            }

            string current;
            _configuration.TryGetValue("Configuration_TMBaseProduct", out current);
            var exerciseProduct = exerciseTemplate.TrainingManagerExercise.Product;
            // Product names are compared ignoring case; on a match the exercise loads directly and
            // SaveWarning is cleared.
            if (string.Equals(current, exerciseProduct, StringComparison.OrdinalIgnoreCase))
            {
                _configMenu.SaveWarning = false;
                LoadExercise(path);
            }
            else
            {
                var locHeader = _tmGlobalService.Localization.Get("locution_1936");
                var locBody = _tmGlobalService.Localization.Get("locution_1938");
                _runtimeDialog.ShowDialog(title, locHeader, locBody,
                    delegate    {
                        // Loading an exercise from another product sets SaveWarning, then notifies
                        // ExerciseConverted subscribers after the load.
                        _configMenu.SaveWarning = true;
                        LoadExercise(path);
                        ExerciseConverted.Invoke();
                    },
                    delegate { });
            }
        }

        private void LoadExercise(string path)
        {
            // The template is loaded before the wizard is activated and moved one page forward;
            // FoldersCreated is set last.
            _tmGlobalService.LoadExerciseTemplate(path);
            _wizardPagesController.Activate();
            _wizardPagesController.Advance();
            _configMenu.FoldersCreated = true;
        }

        /// <summary>
        /// Accepts the exercise's SCENARIO value only if it is among the SCENARIO values of the
        /// template named by the first product exercise. No product exercises or an unknown
        /// template ID give false, and First throws InvalidOperationException if a template has no
        /// SCENARIO parameter.
        /// </summary>
        private bool CheckScenario(ExerciseTemplate exerciseTemplate)
        {
            const string scenarioKey = "SCENARIO";
            var exerciseScenario = exerciseTemplate.Parameters.First(p => p.key == scenarioKey).value;

            if (_configuration.ProductExercises.Count() > 0) {
                string gameScenarioID = _configuration.ProductExercises[0];
                if (_configuration.ExerciseTemplatesDB.ContainsKey(gameScenarioID))
                {
                    var availableScenarios = _configuration.ExerciseTemplatesDB[gameScenarioID].Parameters.First(p => p.key == scenarioKey).values;
                    return availableScenarios.Contains(exerciseScenario);
                }
            }
            return false;
        }


        public void OpenGoalDialog()
        {
            GoalsDialogInstance.SetActive(true);
        }

        public void OpenLocutionDialog()
        {
            LocutionsDialogInstance.SetActive(true);
        }

        /// <summary>
        /// Closing also clears the three fields, so the next opening starts empty.
        /// </summary>
        public void CloseGoalsDialog()
        {
            GoalsDialogInstance.SetActive(false);
            GoalAlias.text = "";
            GoalText.text = "";
            GoalCount.text = "";
        }

        public void CloseLocutionsDialog()
        {
            LocutionsDialogInstance.SetActive(false);
            LocutionText.text = "";
            LocutionAlias.text = "";
        }        

        public IEnumerator LoadSprite(string absoluteImagePath)
        {
            string path = "file://" + absoluteImagePath;
            WWW url = new WWW(path);
            yield return url;

            // The sprite covers the whole texture with its pivot at the centre; the preview is
            // shown and its placeholder hidden.
            _globalExerciseParams.PreviewImage.sprite = Sprite.Create(url.texture, new Rect(0, 0, url.texture.width, url.texture.height), new Vector2(0.5f, 0.5f));
            _globalExerciseParams.PreviewImage.gameObject.SetActive(true);
            _globalExerciseParams.PreviewImagePlaceholder.SetActive(false);
        }

        /// <summary>
        /// Keeps only the values, in the same order as the pairs.
        /// </summary>
        private List<string> ConvertItems(List<KeyValuePair<string, string>> items)
        {
            List<string> result = new List<string>();

            foreach (KeyValuePair<string, string> item in items)
            {
                result.Add(item.Value);
            }

            return result;
        }

        public void IsAvatar(bool isAvatar)
        {
            _isAvatar = isAvatar;
        }

        public void IsVideotutorial(bool isVideotutorial)
        {
            _isVideotutorial = isVideotutorial;
        }

        public void StoreLocution()
        {
            // Stored with the flag false, while StoreGoal passes true to the same call.
            _tmGlobalService.AddOrModifyExerciseLocution(LocutionAlias.text, LocutionText.text, false);
        }

        public void StoreGoal()
        {
            // Empty or non-numeric count text is rejected before anything is stored.
            int goalCount;
            if (!int.TryParse(GoalCount.text, out goalCount))
                return;
            // The goal text is stored under its alias like a locution, then the count is set in
            // the goals manager, and the goals table is rebuilt from the exercise.
            _tmGlobalService.AddOrModifyExerciseLocution(GoalAlias.text, GoalText.text, true);
            _tmGlobalService.TMGoalsManager.AddOrModify(GoalAlias.text, goalCount);
            _goalsController.Refresh();
        }
    }
}

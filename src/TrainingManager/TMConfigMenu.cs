/*
 * Drives exercise-template setup from the configuration menu. It reads parameter values from scene
 * controls found by name, hands them to the editor global service, and creates, saves or deletes
 * the template and its folders through that service. Saving creates the folders once per template,
 * and when SaveWarning is set it first asks for confirmation in a dialog. Launching copies the
 * exercise parameters into the shared context, loads scene index 1, and switches the GUI to an
 * interlude screen once that scene has loaded.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using System.IO;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using UnityEngine.Rendering.PostProcessing;
using TrainingManager.Utils;
using TrainingManager.UI;
using UnityEngine.Video;
using DG.Tweening;

namespace TrainingManager
{
    public class TMConfigMenu : MonoBehaviour
    {
        
        [Header("Cursor")]
		[SerializeField] private Texture2D normalCursorSprite;
		[SerializeField] private Vector2 cursorHotspot;

        IConfiguration _configuration;
        IContextService _context;
        TrainingManagerEditorGlobalService _tmGlobalService;
        
        TMRuntimeDialog _runtimeDialog;
        IGUIService _guiService;


        /// <summary>
        /// Zenject calls this after creating the component. The global service is cast with 'as',
        /// so the methods below need the concrete TrainingManagerEditorGlobalService; any other
        /// implementation leaves the field null.
        /// </summary>
        [Inject]
        void Construct(IConfiguration configuration, IContextService context, ITrainingManagerEditorGlobalService tmGlobalService, IGUIService guiservice, TMRuntimeDialog runtimeDialog)
        {
            _configuration = configuration;
            _context = context;
            _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
            _guiService = guiservice;
            _runtimeDialog = runtimeDialog;
        }

        Dictionary<String, String> _scenarios = new Dictionary<String, String>(); 
        /// <summary>
        /// Rebuilt by ConfigParams on each call, and holds only the parameters whose scene object
        /// was found.
        /// </summary>
        List<Param> _parameters = new List<Param>();


        public event Action OnExerciseSaved;

        /// <summary>
        /// Cleared by CreateExerciseTemplate and set by the first SaveExerciseTemplate, so folders
        /// are created once per template.
        /// </summary>
        bool foldersCreated = false;
        public bool FoldersCreated
        {
            get { return foldersCreated; }
            set { foldersCreated = value; }
        }

        /// <summary>
        /// When true, SaveExercise asks for confirmation before saving; CreateExerciseTemplate and
        /// a confirmed overwrite clear it.
        /// </summary>
        public bool SaveWarning { get; set; }
        

	    /// <summary>
	    /// The path is relative, so the directory is created under the process's current working
	    /// directory if absent; the custom cursor is applied once when the menu wakes.
	    /// </summary>
	    void Awake() {

            if (!Directory.Exists("TrainingManager")) // If missing: Create it
                Directory.CreateDirectory("TrainingManager");

		  	Cursor.SetCursor(normalCursorSprite, cursorHotspot, CursorMode.Auto);
        }

	    /// <summary>
	    /// True only for the exact key VEHICLE_TYPE.
	    /// </summary>
	    bool IsExerciseGlobalParam(string key)
	    {
	        if (key == "VEHICLE_TYPE")
	            return true;
	        return false;
	    }

        /// <summary>
        /// A parameter counts as a toggle only when it has exactly two values and the first is
        /// ACTIVATE. For example {"ACTIVATE","DEACTIVATE"} gives true, while {"ACTIVATE"} or
        /// {"LOW","HIGH"} give false.
        /// </summary>
        bool IsToggleOption(string[] values)
        {
            if (values.Length != 2)
                return false;
            if (values[0] != "ACTIVATE")
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads each template parameter from the scene object whose name equals the parameter key.
        /// Values are collected into a fresh _parameters list on each call.
        /// </summary>
        public void ConfigParams(bool configParamsExerciseTemplate)
        {
            _parameters = new List<Param>();
            // Only the template of the first entry in ProductExercises is read; an empty list
            // throws here.
            foreach (var p in _configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]].Parameters)
            {
                //Buscar el componente del sistema de configuración con un nombre igual al del parámetro 
                GameObject paramNotification = GameObject.Find(p.key);
                if (ObjectUtil.IsNotNull(paramNotification))
                {
                    string val = "";
                    // Toggles map to the strings ACTIVATE or DEACTIVATE. Any other parameter takes
                    // the visible caption of the first Dropdown found under the object.
                    if (IsToggleOption(p.values))
                    {
                        val = paramNotification.GetComponentInChildren<Toggle>().isOn ? "ACTIVATE" : "DEACTIVATE";
                    }
                    else
                    {
                        val = paramNotification.GetComponentInChildren<Dropdown>().captionText.text;
                    }
                    Param parameter = new Param(p.key, val);
                    _parameters.Add(parameter);
                }
                else
                {
                    // Missing objects are logged and skipped, so the list can be shorter than the
                    // template's parameter list.
                    Debug.Log(p.key + " not found");
                }
            }

            // The list is pushed to the global service only when asked; otherwise it stays local
            // in _parameters.
            if(configParamsExerciseTemplate)
                _tmGlobalService.ConfigParamsExerciseTemplate(_parameters);
        }

        /// <summary>
        /// Restores the controls from PlayerPrefs integers stored under each parameter key. A
        /// missing key reads as 0, so toggles start off and dropdowns start at their first option.
        /// Unlike ConfigParams there is no null check, so each key must name an object in the
        /// scene.
        /// </summary>
        void LoadValues()
        {
            foreach (var p in _configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]].Parameters)
            {
                int value = PlayerPrefs.GetInt(p.key);

                GameObject paramNotification = GameObject.Find(p.key);

                if(IsToggleOption(p.values))
                {
                    // Only a stored 1 turns the toggle on; for example, 2 leaves it off.
                    paramNotification.GetComponentInChildren<Toggle>().isOn = (value == 1) ? true : false;
                }
                else
                {
                    // For non-toggle parameters the stored integer is the dropdown's option index.
                    paramNotification.GetComponentInChildren<Dropdown>().value = value;
                }
            }
        }

        public void CreateExerciseTemplate()
	    {
            // Reset so the next save creates the folders for this new template.
            FoldersCreated = false;
            // A new id in the "N" format: 32 hex digits with no hyphens.
            _tmGlobalService.Id = Guid.NewGuid().ToString("N");
            _tmGlobalService.CreateExerciseTemplate();
            SaveWarning = false;
	    }

	    public void CreateExerciseFolders()
        {
            _tmGlobalService.CreateExerciseFolders();
        }

        public void DeleteExerciseTemplate()
        {
            _tmGlobalService.DeleteExerciseFolders();
        }

        public void SaveExerciseTemplate()
        {
            // The first save after a template is created makes its folders; later saves skip this
            // step.
            if (!foldersCreated)
            {                
                CreateExerciseFolders();
                 FoldersCreated = true;
            }
            _tmGlobalService.SaveExerciseTemplate();
            // Listeners are notified only after the service has saved.
            if (OnExerciseSaved != null)
            {
                OnExerciseSaved();
            }
        }

        void AddParameterToContext(string key, string value)
        {
            // Null or empty values are skipped so they never reach the context; a non-empty value
            // replaces any existing entry for the key.
            if (!string.IsNullOrEmpty(value))
            {
                _context.OriginalExerciseParameteres[key] = value;
            }
        }

	    public void LaunchNewExercise()
        {
            // Marks the service as creating an exercise, then copies its non-empty parameters into
            // the context.
            _tmGlobalService.Mode = TrainingManagerEditorGlobalService.TrainingManagerMode.CREATE;

	        foreach (var p in _tmGlobalService.Exercise.Parameters)
	        {
	            AddParameterToContext(p.key, p.value);
	        }

            _context.CurrentExerciseConfiguration = new ExerciseConfiguration(_tmGlobalService.Exercise);

            // The handler is subscribed before loading so it runs when scene build index 1
            // finishes loading.
            SceneManager.sceneLoaded += LoadScreen;
            SceneManager.LoadScene(1);
	    }

	    private void LoadScreen(Scene arg0, LoadSceneMode arg1)
        {
            // Unsubscribes first, so the screen change happens once per launch and not on later
            // scene loads.
            SceneManager.sceneLoaded -= LoadScreen;
            _guiService.ChangeScreen("InteropInterludeScreen");
        }

        public void SaveExercise()
	    {
	        // With the warning set, confirming the dialog saves through
	        // OvewriteExerciseProductBase and cancelling does nothing. The return means nothing is
	        // saved until the user confirms.
	        if (SaveWarning)
	        {
                string title = _tmGlobalService.Localization.Get("hud_not_available_title");
                string description = _tmGlobalService.Localization.Get("locution_1936");
                string message = _tmGlobalService.Localization.Get("locution_1937");
                _runtimeDialog.ShowDialog(title, description, message, OvewriteExerciseProductBase, delegate { } );
	            return;
	        }
	        SaveExerciseTemplate();
	    }

        /// <summary>
        /// Confirm path of the dialog: it saves, then clears SaveWarning so later saves go straight
        /// through.
        /// </summary>
        private void OvewriteExerciseProductBase()
        {            
            SaveExerciseTemplate();
            SaveWarning = false;
        }
    }
}

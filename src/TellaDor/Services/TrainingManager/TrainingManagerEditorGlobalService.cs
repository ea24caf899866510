/*
 * Drives a training-exercise editor: it builds a new ExerciseTemplate or loads one from a .tm
 * file, and hands that same instance to each item manager through Init so their edits land in one
 * object. Locutions, flat key/value parameters and pending resources are held here in memory and
 * are only merged into the template, and written under ExercisePath, by SaveExerciseTemplate. Save
 * then zips the folder. GlobalInitialization comes first. A new exercise then needs
 * CreateExerciseTemplate followed by CreateExerciseFolders before saving, because saving writes
 * into ExercisePath and its locutions subfolder. ValidateExercise reports the first nonzero error
 * code found across the managers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TrainingManager;
using TellaDor.SimulatorModes;
using System.Linq;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Owns the editor's shared state: the current Exercise, its template database, ExercisePath
    /// and the pending parameters, resources, locutions and script deletions. The free-route and
    /// route-creator managers are the only ones not built in the constructor; they are assigned
    /// from outside through their setters.
    /// </summary>
    public class TrainingManagerEditorGlobalService : ITrainingManagerEditorGlobalService
    {
        #region Enumerators

        public enum TrainingManagerMode
        {
            CREATE,
            EDIT,
            SIMULATION
        }

        #endregion Enumerators

        #region Public accessors

        public TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager { get; }
        public TrainingManagerEditorAssetsManager TMAssetsManager { get; }
        public TrainingManagerEditorTriggersManager TMTriggersManager { get; }
        public TrainingManagerEditorPalletsManager TMPalletsManager { get; }
        public TrainingManagerEditorLogSimAssetsManager TMLogSimAssetsManager { get; }
        public TrainingManagerEditorGoalsManager TMGoalsManager { get; }
        public TrainingManagerEditorInfractionsManager TMInfractionsManager { get; }
        public TrainingManagerEditorUserVehicleScriptsManager TMUserVehicleScriptsManager { get; }
        public TrainingManagerEditorRuntimeScriptsManager TMRuntimeScriptsManager { get; }
        /// <summary>
        /// Not created by this class. ValidateExercise calls it without a null check, so it must be
        /// assigned before validation runs.
        /// </summary>
        public TrainingManagerEditorFreeRouteManager TMFreeRouteManager { get; set; }
        /// <summary>
        /// Optional: validation skips it while it is null.
        /// </summary>
        public RouteCreatorManager TMRouteCreatorManager { get; set; }

        public ExerciseTemplate Exercise { get; private set; }
        public DataSources DataSources { get; private set; }
        public ILocalizationService Localization { get; }
        public TrainingManagerMode Mode { get; set; }

        #endregion Public accessors

        #region Private accessors

        /// <summary>
        /// Holds the template being edited. It is replaced by CreateExerciseTemplate and
        /// LoadExerciseTemplate, and Exercise is added to it on save before it is written out.
        /// </summary>
        private ExerciseTemplateDB _templateDB;
        private IGUIService _guiService;
        private ISimulatorModes _simModes;
        /// <summary>
        /// Resources picked in the editor but not yet stored. StoreResources copies images, moves
        /// every entry into the exercise and then empties this list.
        /// </summary>
        private List<TMResource> _resources;
        /// <summary>
        /// Flat parameter list with one entry per value. It is regrouped into multi-value Params by
        /// ConfigParamsExerciseTemplate on save, and flattened back from the exercise on load.
        /// </summary>
        private List<Param> _configuredParameters;
        private TMExerciseLocutions _exerciseLocutions;

        private string _title;
        private string _description;
        private string _id;
        private string _exercisePath = "";
        /// <summary>
        /// Full paths of script files queued by AddScriptToRemove. They are deleted only during
        /// SaveExerciseTemplate.
        /// </summary>
        private List<string> scriptsToRemove = new List<string>();
        private string defaultExerciseName = "NewExercise";

        #endregion Private accessors

        #region IService

        public string ServiceName
        {
            get { return GetType().Name; }
        }

        public bool IsServiceReady { get; private set; }

        public IConfiguration Configuration { get; }

        #endregion IService

        #region IExerciseEditorManager

        public event ServiceReady OnServiceReady;

        /// <summary>
        /// The accessors ignore subscribers, so handlers attached to this event are dropped and
        /// never called.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed
        {
            add { }
            remove { }
        }

        public event Action OnLoadExerciseTemplateSuccess;

        public event Action OnSaveExerciseTemplateSuccess;
        
        public event Action OnNewExercise;

        public string Title
        {
            // Writes through to Exercise, so a current exercise must already exist. The stored
            // field is what CreateExerciseTemplate passes to the next template, and what
            // CreateExerciseFolders uses as the locution alias for the folder name.
            set
            {
                _title = value;
                Exercise.Title = value;
            }
            get { return _title; }
        }
        public string Description
        {
            // Like Title, this writes through to Exercise and needs a current exercise. The field
            // is reused by CreateExerciseTemplate.
            set
            {
                _description = value;
                Exercise.Description = value;
            }
        }
        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                Configuration.TryGetValue("Product_Key", out string product);
                Configuration.TryGetValue("Configuration_Country", out string country);
                Configuration.TryGetValue("Configuration_Language", out string language);
            }
        }
        public string ExercisePath
        {
            get { return _exercisePath; }
            private set { _exercisePath = value; }
        }

        /// <summary>
        /// Makes sure the TrainingManager folder under streaming assets exists. It then builds
        /// every item manager except the free-route and route-creator ones; none of them has an
        /// exercise until Init is called on create or load.
        /// </summary>
        public TrainingManagerEditorGlobalService(IConfiguration configuration,  IGUIService GUIService, ILocalizationService localization, ISimulatorModes simModes)
        {
            Configuration = configuration;
            _guiService = GUIService;
            Localization = localization;
            _simModes = simModes;

            if (!Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/TrainingManager"))
            {
                Directory.CreateDirectory(UnityEngine.Application.streamingAssetsPath + "/TrainingManager");
            }

            _configuredParameters = new List<Param>();
            _resources = new List<TMResource>();
            _exerciseLocutions = new TMExerciseLocutions();

            TMSpawnPointsManager = new TrainingManagerEditorSpawnPointsManager();
            TMAssetsManager = new TrainingManagerEditorAssetsManager();
            TMTriggersManager = new TrainingManagerEditorTriggersManager();
            TMPalletsManager = new TrainingManagerEditorPalletsManager();
            TMGoalsManager = new TrainingManagerEditorGoalsManager();
            TMInfractionsManager = new TrainingManagerEditorInfractionsManager();
            TMUserVehicleScriptsManager = new TrainingManagerEditorUserVehicleScriptsManager();
            TMRuntimeScriptsManager = new TrainingManagerEditorRuntimeScriptsManager();
            TMLogSimAssetsManager = new TrainingManagerEditorLogSimAssetsManager();

        }

        /// <summary>
        /// Hides every screen and builds fresh DataSources from configuration and localization. In
        /// training-manager mode it turns on standalone input and disables the GraphicRaycaster on
        /// the UI root when those components are present. Only after that does it mark the service
        /// ready and raise OnServiceReady.
        /// </summary>
        public void GlobalInitialization()
        {
            _guiService.HideAllScreens();
            DataSources = new DataSources();
            DataSources.Initialize(Configuration, Localization);
            if (_simModes.IsTrainingManagerMode())
            {
                PseudoSimescarGUIService _pseudoSimescarGUIService = _guiService.GetUIRoot().GetComponent<PseudoSimescarGUIService>();
                if (_pseudoSimescarGUIService != null)
                {
                    _pseudoSimescarGUIService.EnableStandaloneInput();
                }

                UnityEngine.UI.GraphicRaycaster _graphicRaycaster = _guiService.GetUIRoot().GetComponent<UnityEngine.UI.GraphicRaycaster>();
                if (_graphicRaycaster != null)
                {
                    _graphicRaycaster.enabled = false;
                }

            }
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// Upserts by alias: an existing locution with the same alias is modified, otherwise the
        /// new one is added. Each alias therefore maps to a single locution.
        /// </summary>
        private void SetLocution(TMText locution)
        {
            if (ObjectUtil.IsNotNull(_exerciseLocutions.GetLocution(locution.Alias)))
            {
                _exerciseLocutions.ModifyLocution(locution);
            }
            else
            {
                _exerciseLocutions.AddLocution(locution);
            }
        }

        /// <summary>
        /// Only an exactly empty alias is rejected, and the caller gets null back; a null alias is
        /// not equal to String.Empty and goes through. Locked is stored as the bool's text, "True"
        /// or "False".
        /// </summary>
        public TMText AddOrModifyExerciseLocution(string alias,  string text, bool locked = false)
        {
            if (alias == String.Empty)
            {
                return null;
            }
            TMText locution = new TMText();
            locution.Alias = alias;
            locution.Text = text;
            locution.Locked = locked.ToString();

            SetLocution(locution);
            return locution;
        }

        /// <summary>
        /// Same upsert as the string overload, but it keeps the caller's TMText instance and
        /// returns nothing.
        /// </summary>
        public void AddOrModifyExerciseLocution(TMText locution)
        {
            if (locution.Alias == String.Empty)
            {
                return;
            }
            SetLocution(locution);
        }

        public TMText GetLocution(string alias)
        {
            return _exerciseLocutions.GetLocution(alias);
        }

        public List<TMText> GetLocutions()
        {
            return _exerciseLocutions.Locutions;
        }

        public void DeleteLocution(string alias)
        {
            _exerciseLocutions.RemoveLocution(alias);
        }

        /// <summary>
        /// Looks for files matching Exercise.Id followed by anything ending in "loc", and reads
        /// only the first match. For example, Id "ex1" would also match "ex12.loc".
        /// SaveLocutionsToFile leaves a single file in the folder, which keeps that first match
        /// unambiguous. The reader prohibits DTDs and has no resolver. If no file is found, the
        /// error is logged and the previous locutions stay in place.
        /// </summary>
        private void LoadLocutions(string folderPath)
        {
            string[] localizationFiles = Directory.GetFiles(folderPath, Exercise.Id + "*loc");
            if (localizationFiles.Count() > 0)
            {
                var fs = new FileStream(localizationFiles[0], FileMode.Open, FileAccess.Read);
                var serializer = new XmlSerializer(typeof(TMExerciseLocutions), new XmlRootAttribute { ElementName = "TMExerciseLocutions" });
                var reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                _exerciseLocutions = (TMExerciseLocutions)serializer.Deserialize(reader);
                fs.Close();
            }
            else
            {
                UnityEngine.Debug.LogError("Unable to find locutions file");
            }
        }

        public void Dispose()
        {

        }

        #endregion IExerciseEditorManager

        #region Editor manager

        /// <summary>
        /// Returns -1 when there is no exercise, and 1, 2 or 3 for a missing Id, Title or
        /// Description. After that the managers are checked in a fixed order and the first nonzero
        /// code is returned. 0 means every check passed.
        /// </summary>
        public int ValidateExercise()
        {
            if (ObjectUtil.IsNull(Exercise))
            {
                return -1;
            }

            if (String.IsNullOrEmpty(Exercise.Id))
            {
                return 1;
            }
            if (String.IsNullOrEmpty(Exercise.Title))
            {
                return 2;
            }
            if (String.IsNullOrEmpty(Exercise.Description))
            {
                return 3;
            }

            int validationErrorId = TMSpawnPointsManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            validationErrorId = TMTriggersManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            validationErrorId = TMAssetsManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            validationErrorId = TMLogSimAssetsManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            validationErrorId = TMGoalsManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            validationErrorId = TMInfractionsManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            validationErrorId = TMFreeRouteManager.Validate();
            if (validationErrorId != 0)
            {
                return validationErrorId;
            }
            // The route creator is optional, so it is validated only when it has been assigned.
            if (ObjectUtil.IsNotNull(TMRouteCreatorManager))
            {
                validationErrorId = TMRouteCreatorManager.Validate();
                if (validationErrorId != 0)
                {
                    return validationErrorId;
                }
            }

            return 0;
        }

        /// <summary>
        /// Retorna el elemento incorrecto y que ha provocado el error id de una validación
        /// </summary>
        /// <param name="errorId"></param>
        /// <returns></returns>
        public string FirstWrongItem(int errorId)
        {
            // Maps a validation code to the manager that can name the offending item: 19 for spawn
            // points, 20 for triggers, 21 for assets, 22 for log-sim assets and 23 for free route.
            // Any other code gives an empty string.
            if (errorId == 20)
            {
                return TMTriggersManager.FirstWrongItem();
            }
            if (errorId == 19)
            {
                return TMSpawnPointsManager.FirstWrongItem();
            }
            if (errorId == 21)
            {
                return TMAssetsManager.FirstWrongItem();
            }
            if (errorId == 22)
            {
                return TMLogSimAssetsManager.FirstWrongItem();
            }
            if (errorId == 23)
            {
                return TMFreeRouteManager.FirstWrongItem();
            }
            return String.Empty;
        }

        #endregion Editor manager

        #region Exercise management

        /// <summary>
        /// Starts a new exercise from the stored id, title and description, using a fresh template
        /// DB. Version, base product, country and language are stamped from configuration. Every
        /// manager built in the constructor is initialised with this same instance.
        /// </summary>
        public void CreateExerciseTemplate()
        {
            _templateDB = new ExerciseTemplateDB();
            Exercise = new ExerciseTemplate(_id, _title, _description);
            Exercise.TrainingManagerExercise.Version = Configuration.Version;
            Configuration.TryGetValue("Configuration_TMBaseProduct", out string product);
            Configuration.TryGetValue("Configuration_Country", out string country);
            Configuration.TryGetValue("Configuration_Language", out string language);

            Exercise.TrainingManagerExercise.Product = product;
            Exercise.TrainingManagerExercise.Country = country;
            Exercise.TrainingManagerExercise.Language = language;

            TMSpawnPointsManager.Init(Exercise);
            TMAssetsManager.Init(Exercise);
            TMLogSimAssetsManager.Init(Exercise);
            TMTriggersManager.Init(Exercise);
            TMPalletsManager.Init(Exercise);
            TMGoalsManager.Init(Exercise);
            TMInfractionsManager.Init(Exercise);
            TMUserVehicleScriptsManager.Init(Exercise);
            TMRuntimeScriptsManager.Init(Exercise);

            // Clears the state of any previous exercise. Otherwise its pending resources,
            // parameters and locutions would carry into the new one.
            _resources.Clear();
            _configuredParameters.Clear();
            _exerciseLocutions.Dispose();
            _exerciseLocutions.Init();
            Exercise.ExerciseTime = int.Parse("1800");
            OnNewExercise?.Invoke();
        }

        /// <summary>
        /// With sharedKey the call toggles a (key, value) pair: adding ("A","x") twice adds it and
        /// then removes it, while ("A","y") sits beside it as a separate value. Without sharedKey a
        /// key holds one value: the first entry with that key is overwritten, or one is added if
        /// there is none.
        /// </summary>
        public void AddExerciseParam(string paramName, string value, bool sharedKey = true)
        {
            Param param;
            if (sharedKey)
            {
                param = _configuredParameters.FirstOrDefault(s => s.key == paramName && s.value == value);
            }
            else
            {
                param = _configuredParameters.FirstOrDefault(s => s.key == paramName);
            }

            if (param == null)
            {
                param = new Param(paramName, value);
                _configuredParameters.Add(param);
            }
            else
            {
                if (sharedKey)
                {
                    _configuredParameters.Remove(param);
                }
                else
                {
                    param.value = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the first entry with this key, or an empty string when the key is
        /// absent. Later values of a multi-value key are not seen.
        /// </summary>
        public string GetExerciseParam(string paramName)
        {
            foreach (Param param in _configuredParameters)
            {
                if (string.Equals(param.key,paramName))
                {
                    return param.value;
                }
            }
            return String.Empty;
        }

        public void SetTrainingManagerEvaluationMode(bool objetives, bool points, bool evaluation)
        {
            Exercise.TrainingManagerExercise.EvaluationModeObjetives = objetives;
            Exercise.TrainingManagerExercise.EvaluationModePoints = points;
            Exercise.TrainingManagerExercise.EvaluationModeEvaluation = evaluation;
        }

        /// <summary> Establece el modo de evaluación por objetivos. </summary>
        public void SetTMEvaluationModeObjectives(bool value)
        {
            Exercise.TrainingManagerExercise.EvaluationModeObjetives = value;
        }

        /// <summary> Establece el modo de evaluación por infracciones. </summary>
        public void SetTMEvaluationModeInfractions(bool value)
        {
            Exercise.TrainingManagerExercise.EvaluationModePoints = value;
        }

        /// <summary> Establece los puntos de la licencia al comienzo de la evaluación por infracciones. </summary>
        public void SetTMEvaluationStartingPoints(int points)
        {
            Exercise.TrainingManagerExercise.TotalLicensePoints = points;
        }

        /// <summary> Retorna los puntos de la licencia al comienzo de la evaluación por infracciones. </summary>
        public int GetTMTotalLicensePoints()
        {
            return Exercise.TrainingManagerExercise.TotalLicensePoints;
        }

        /// <summary>
        /// Groups the values by key in input order and keeps only keys that appear in
        /// ParamHelper.DefaultParams(). Output follows the order of the defaults' keys. Example:
        /// [("A","1"),("B","2"),("A","3")] with defaults holding only A gives one Param "A" with
        /// values ["1","3"], and B is dropped.
        /// </summary>
        public void ConfigParamsExerciseTemplate(List<Param> parameters)
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();

            foreach (Param item in parameters)
            {
                if (!dict.ContainsKey(item.key))
                {
                    dict[item.key] = new List<string>();
                }
                dict[item.key].Add(item.value);
            }

            var defaultParams = ParamHelper.DefaultParams();

            List<Param> templateParams = new List<Param>();

            foreach (var key in defaultParams.Keys)
            {
                if (dict.ContainsKey(key))
                {
                    templateParams.Add(new Param(key, dict[key].ToArray()));
                }
            }

            Exercise.Parameters = templateParams.ToArray();
        }

        /// <summary>
        /// Save order matters: parameters and metadata are set first, then resources and scripts
        /// are written. Parameters are built, the template is written as &lt;Id&gt;.tm, and then
        /// the locutions are written. Zipping comes last so the archive contains the files just
        /// written. ExercisePath must already point to the exercise folder.
        /// </summary>
        public void SaveExerciseTemplate()
        {
            // Forced single-value parameters. Save always writes the session time from
            // ExerciseTime and a spawn point of "1", replacing any earlier value.
            AddExerciseParam("SESSION_TIME", Exercise.ExerciseTime.ToString(),false);
            AddExerciseParam("SPAWN_POINT", "1", false);

            Exercise.TrainingManagerExercise.Version = Configuration.Version;
            Configuration.TryGetValue("Configuration_TMBaseProduct", out string TMBaseProduct);
            Configuration.TryGetValue("Configuration_Country", out string Country);
            Configuration.TryGetValue("Configuration_Language", out string Language);
            Exercise.TrainingManagerExercise.Product = TMBaseProduct;
            Exercise.TrainingManagerExercise.Country = Country;
            Exercise.TrainingManagerExercise.Language = Language;

            StoreResources();

            SaveItemScripts();
            CleanScripts();
            ConfigParamsExerciseTemplate(_configuredParameters);
            _templateDB.AddTemplate(Exercise);
            string exerciseName = ExercisePath + "/" + Exercise.Id + ".tm";

            ExerciseTemplateDB.SaveExerciseTemplateFile(_templateDB, exerciseName);
            SaveLocutionsToFile();
            CompressExercise();
            OnSaveExerciseTemplateSuccess?.Invoke();
        }

        /// <summary>
        /// Requires a "locutions" subfolder under ExercisePath; without one the lookup returns null
        /// before FullName is read. The folder is emptied first, so afterwards it holds only
        /// &lt;Id&gt;.loc.
        /// </summary>
        public void SaveLocutionsToFile()
        {            
            string path;
            DirectoryInfo folder = new DirectoryInfo(new DirectoryInfo(ExercisePath).GetDirectories().FirstOrDefault(x => x.Name == "locutions").FullName);

            foreach (FileInfo file in folder.GetFiles())
            {
                file.Delete();
            }
            path = ExercisePath + "/locutions/" + Exercise.Id + ".loc";
            TMExerciseLocutions.SaveFile(_exerciseLocutions, path);
        }

        /// <summary>
        /// Only the asset, log-sim asset, spawn point, trigger and pallet managers write scripts
        /// here. SaveExerciseTemplate calls this before CleanScripts deletes the queued files.
        /// </summary>
        public void SaveItemScripts()
        {
            TMAssetsManager.SaveScripts();
            TMLogSimAssetsManager.SaveScripts();
            TMSpawnPointsManager.SaveScripts();
            TMTriggersManager.SaveScripts();
            TMPalletsManager.SaveScripts();
        }

        /// <summary>
        /// ExercisePath becomes the folder holding the .tm file, which must also contain a
        /// "locutions" subfolder. Locutions are loaded and registered with Localization before
        /// LocalizeGoals, because goals take their text from those locutions.
        /// </summary>
        public void LoadExerciseTemplate(string path)
        {
            ExerciseTemplateDB db = ExerciseTemplateDB.LoadExerciseTemplateFile(path,true);
            ExercisePath = Path.GetDirectoryName(path);
            _templateDB = db;
            Exercise = db.GetTemplate();
            string localizationDirPath = new DirectoryInfo(ExercisePath).GetDirectories().FirstOrDefault(x => x.Name == "locutions").FullName;
            LoadLocutions(localizationDirPath);
            Localization.AddText(_exerciseLocutions.GetLocutionsDictionary());
            LocalizeGoals(Exercise.TrainingManagerExercise.Goals);
            TMSpawnPointsManager.Init(Exercise);
            TMAssetsManager.Init(Exercise);
            TMLogSimAssetsManager.Init(Exercise);
            TMTriggersManager.Init(Exercise);
            TMPalletsManager.Init(Exercise);
            TMGoalsManager.Init(Exercise);
            TMInfractionsManager.Init(Exercise);
            TMUserVehicleScriptsManager.Init(Exercise);
            TMRuntimeScriptsManager.Init(Exercise);

            // Pending resources are cleared, and the parameter list is rebuilt from the loaded
            // exercise's Parameters array.
            _resources.Clear();
            // Inverse of ConfigParamsExerciseTemplate: a Param "A" with values ["1","3"] becomes
            // two entries, ("A","1") and ("A","3"). Params whose values array is null are skipped.
            _configuredParameters.Clear();
            if (ObjectUtil.IsNotNull(Exercise.Parameters))
            {
                foreach (Param item in Exercise.Parameters)
                {
                    if (ObjectUtil.IsNull(item.values))
                    {
                        continue;
                    }
                    foreach (string value in item.values)
                    {
                        _configuredParameters.Add(new Param(item.key, value));
                    }
                }
            }
            
            OnLoadExerciseTemplateSuccess?.Invoke();
        }

        /// <summary>
        /// Sets each goal's Text from the locution named by its alias. Every goal alias must have a
        /// locution, since the result of GetLocution is dereferenced directly.
        /// </summary>
        public void LocalizeGoals(List<TMGoal> goals)
        {
            if (ObjectUtil.IsNull(goals))
            {
                return;
            }

            foreach (var goal in goals)
            {
                goal.Text = GetLocution(goal.Alias).Text;
            }
        }

        public void AddExerciseGoal(TMGoal goal)
        {
            Exercise.TrainingManagerExercise.AddGoal(goal);
        }

        /// <summary>
        /// Names the folder after the text of the locution whose alias is the stored title. It
        /// falls back to "NewExercise" when that locution is missing or its text is empty. If the
        /// folder already exists, a numeric suffix is added by RecursivePathSearch. The standard
        /// subfolders are then created, including the locutions folder that saving requires.
        /// </summary>
        public void CreateExerciseFolders()
        {
            ExercisePath = SystemExercisePath();
            string exercisePath;
            string exerciseName = GetLocution(_title)==null ? defaultExerciseName : GetLocution(_title).Text;
            if (exerciseName =="")
            {
                exerciseName = defaultExerciseName;
            }
            exercisePath = Path.Combine(ExercisePath,exerciseName);

            if (Directory.Exists(exercisePath))
            {
             
                exercisePath = RecursivePathSearch(exercisePath, 0);
            }

            this.ExercisePath = exercisePath;
            CreateExerciseFolder(ExercisePath);

            string imagesPath = ExercisePath + "/images";
            CreateExerciseFolder(imagesPath);
            string videosPath = ExercisePath + "/videos";
            CreateExerciseFolder(videosPath);
            string localizationsPath = ExercisePath + "/locutions";
            CreateExerciseFolder(localizationsPath);
            string scriptsPath = ExercisePath + "/scripts";
            CreateExerciseFolder(scriptsPath);
            string audioPath = ExercisePath + "/audio";
            CreateExerciseFolder(audioPath);
        }

        /// <summary>
        /// Deletes the whole exercise folder and everything in it.
        /// </summary>
        public void DeleteExerciseFolders()
        {
            Directory.Delete(ExercisePath, true);
        }

        /// <summary>
        /// An image resource empties the images folder before it is copied in, so the copy cannot
        /// collide with an existing file. Every pending resource, image or not, has its Path
        /// reduced to the bare file name before it is added to the exercise. GetImagePath later
        /// rebuilds the full path from that name.
        /// </summary>
        private void StoreResources()
        {
            string imagesPath = ExercisePath + "/images/";

            foreach (var resource in _resources)
            {
                if (resource.Type == (int)ResourceType.IMAGE)
                {
                    CleanDirectory(imagesPath);
                    string destination = imagesPath + Path.GetFileName(resource.Path);
                    File.Copy(resource.Path, destination);
                }

                resource.Path = Path.GetFileName(resource.Path);
                Exercise.TrainingManagerExercise.AddResource(resource);
            }
            _resources.Clear();
        }

        private void CleanDirectory(string path)
        {
            DirectoryInfo folder = new DirectoryInfo(path);

            foreach (FileInfo file in folder.GetFiles())
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Removes the first pending resource of this type, plus whatever the exercise itself drops
        /// for that type. CopyResource calls this first, so at most one resource of each type is
        /// pending.
        /// </summary>
        public void RemoveUniqueResource(int type)
        {
            TMResource resourceToRemove = null;
            resourceToRemove = _resources.FirstOrDefault(res => res.Type == type);
            if (ObjectUtil.IsNotNull(resourceToRemove))
            {
                _resources.Remove(resourceToRemove);
            }
            Exercise.TrainingManagerExercise.RemoveUniqueResource(type);
        }

        /// <summary>
        /// Replaces any resource of the same type with a new pending one that keeps the full source
        /// path. The copy into the exercise folder happens only on save. Image resources get the
        /// alias "profile_image".
        /// </summary>
        public void CopyResource(string fullPath, ResourceType type, bool startingItem)
        {
            RemoveUniqueResource((int)type);
            TMResource resource = new TMResource();
            resource.Id = Guid.NewGuid().GetHashCode();
            resource.Path = fullPath;
            resource.Type = (int)type;
            resource.Checksum = "Checksum";
            resource.StartingItem = startingItem;
            if (type == ResourceType.IMAGE)
            {
                resource.Alias = "profile_image";
            }
            _resources.Add(resource);
        }

        private void CreateExerciseFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Returns the full path of the exercise's first image resource under the images folder, or
        /// null when the exercise has none.
        /// </summary>
        public string GetImagePath()
        {
            TMResource image = Exercise.TrainingManagerExercise.Resources.FirstOrDefault(res => res.Type == (int)ResourceType.IMAGE);
            string path = null;
            if (ObjectUtil.IsNotNull(image))
            {
                path = this.ExercisePath + "/images/" + image.Path;
            }
            return path;
        }

        /// <summary>
        /// Reads from the configuration's template database entry for the first product exercise,
        /// not from the exercise being edited. Returns null when the key is not found there.
        /// </summary>
        public string[] GetParamValues(string key)
        {
            foreach (Param item in Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]].Parameters)
            {
                if (item.key == key)
                {
                    return item.values;
                }
            }
            return null;
        }

        /// <summary>
        /// Includes a trailing slash. CreateExerciseFolders combines it with the exercise name.
        /// </summary>
        public static string SystemExercisePath()
        {
            return UnityEngine.Application.streamingAssetsPath + "/TrainingManager/";
        }

        /// <summary>
        /// The path is built from ExercisePath at the time of the call. The .ms file is deleted
        /// only on the next save, by CleanScripts.
        /// </summary>
        public void AddScriptToRemove(string fileName)
        {
             string scriptsPath = ExercisePath + "/scripts/";
            scriptsToRemove.Add(scriptsPath + fileName + ".ms");
        }

        /// <summary>
        /// File.Delete does not throw for a file that does not exist. The list is then cleared, so
        /// each queued path is processed once.
        /// </summary>
        private void CleanScripts()
        {
            foreach (string path in scriptsToRemove)
            {
                File.Delete(path);
            }
            scriptsToRemove.Clear();
        }

        /// <summary>
        /// Tries path_0, path_1 and so on, returning the first that does not exist. If "Foo" and
        /// "Foo_0" exist, the result is "Foo_1". The suffix is added to the original path, not
        /// stacked.
        /// </summary>
        private string RecursivePathSearch(string path, int nRepetitions)
        {
            string pathAux = path + "_" + nRepetitions.ToString();

            if (!Directory.Exists(pathAux))
            {
                return pathAux;
            }
            else
            {
                pathAux = RecursivePathSearch(path, ++nRepetitions);
            }


            return pathAux;
        }

        /// <summary>
        /// Writes &lt;ExercisePath&gt;.zip beside the folder, deleting any earlier archive so it is
        /// rebuilt from the current folder contents. Status messages go to Console.Out.
        /// </summary>
        private void CompressExercise()
        {
            string ExerciseZipPath = ExercisePath + ".zip";
            if (File.Exists(ExerciseZipPath))
                File.Delete(ExerciseZipPath);

            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(ExerciseZipPath, Console.Out))
            {
                zip.AddDirectory(ExercisePath);
                zip.Save();
            }
        }
        #endregion Exercise management
    }
}

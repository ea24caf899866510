/*
 * Loads training-manager exercises and keeps the goals and options of the last one loaded.
 * LoadExercise picks the template named after the .tm file and installs it as the context's
 * current exercise configuration. It then replaces the cached goals, merges localized text from
 * the matching file in a sibling "locutions" folder, and stores the exercise options. SelectTMFile
 * lets the user pick a .tm file, saves its path in the context and sends a launch event to the
 * training-manager state machine. Readiness is set in GlobalInitialization, and handlers added to
 * OnServiceFailed are discarded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using TellaDor.Configuration;
using TrainingManager;
using TMPro;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager  
{
    public class TrainingManagerGlobalService : ITrainingManagerGlobalService
    {
        [Inject]
        protected TellaDor.Configuration.IConfiguration configuration;

        [Inject]
        protected IContextService ContextService;

        [Inject]
        protected ILocalizationService localizationService;

        [Inject]
        protected FsmFactory playmakerFSMGameObject;
        
        /// <summary>
        /// Holds defaults until LoadExercise replaces it with the options of the loaded exercise.
        /// </summary>
        private Options options = new Options();
        private readonly List<TMGoal> goals = new List<TMGoal>();
        
        private bool _displayObjectives;

        #region IService Implementation

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        
        public event ServiceReady OnServiceReady;

        /// <summary>
        /// The empty add and remove accessors keep no handlers, so this event is never raised.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed
        {
            add { }
            remove { }
        }


        #endregion

        #region IGlobalService Implementation

        public void GlobalInitialization()
        {
            // Mark service as ready
            IsServiceReady = true;
            if (OnServiceReady.IsNotNull())
            {
                OnServiceReady.Invoke(this);
            }
        }

        /// <summary>
        /// Steps run in order: context configuration, goals, locutions, then options. If loading
        /// the locutions throws, the context and goals already belong to the new exercise while
        /// options keep the previous exercise's values.
        /// </summary>
        public IExerciseTemplate LoadExercise(string path)
        {
            ExerciseTemplateDB ExerciseDB = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true);
            // The template key is the file name after the last backslash with ".tm" removed; for
            // example C:\ex\yard.tm or /ex/yard.tm gives "yard".
            string key = path.Split(new char[] { '\\', '/' }).Last().Replace(".tm", string.Empty);
            var ExerciseFile = ExerciseDB.GetTemplate(key);

            ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(ExerciseFile);
            
            _displayObjectives = true; // just if we load a TM file, we want to som them
            
            LoadGoals(ExerciseFile);
            LoadLocutions(path);
            // Set goals, objectives and options
            options = ExerciseFile.TrainingManagerExercise.Options;

            return ExerciseFile;
        }

        /// <summary>
        /// Clears first so goals from an earlier exercise do not build up. A template with null
        /// Goals leaves the list empty.
        /// </summary>
        private void LoadGoals(ExerciseTemplate _template)
        {
            goals.Clear();
            if (_template.TrainingManagerExercise.Goals == null)
                return;
            
            foreach (var goal in _template.TrainingManagerExercise.Goals)
            {
                goals.Add(goal);
            }
        }

        /// <summary>
        /// Returns the service's own list, not a copy, so Clear and later loads change what callers
        /// hold.
        /// </summary>
        public List<TMGoal> GetObjectives()
        {
            return goals;
        }

        public void Clear()
        {
            goals.Clear();
        }

        private void LoadLocutions(string path)
        {
            string locutionsPath = CalculateLocutionsFilePath(path);
            TMExerciseLocutions exerciseLocutions = LoadLocutionsFromFile(locutionsPath);
            localizationService.AddText(exerciseLocutions.GetLocutionsDictionary());
        }

        /// <summary>
        /// Looks in the subfolder named exactly "locutions" next to the exercise for files matching
        /// the file name plus "*loc". For example, /ex/yard.tm searches /ex/locutions for
        /// "yard*loc", which matches yard_en.loc. The first match from GetFiles is used.
        /// </summary>
        private string CalculateLocutionsFilePath(string path)
        {
            var exerciseFileFolder = Path.GetDirectoryName(path);
            var exerciseFileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);

            string[] files = Directory.GetFiles(new DirectoryInfo(exerciseFileFolder).GetDirectories().FirstOrDefault(x => x.Name == "locutions").FullName, exerciseFileNameWithoutExtension + "*loc");
            if (files.Count() > 0)
            {
                return files[0];
            }
            else
            {
                Debug.LogError("Unable to find locutions file");
                return string.Empty;
            }
        }

        /// <summary>
        /// Deserializes the file with a root element named TMExerciseLocutions. DTDs are prohibited
        /// and no XML resolver is set, so external references in the file are not followed.
        /// </summary>
        private static TMExerciseLocutions LoadLocutionsFromFile(string path)
        {
            TMExerciseLocutions exerciseLocutions;

            XmlSerializer serializer = new XmlSerializer(typeof(TMExerciseLocutions), new XmlRootAttribute() { ElementName = "TMExerciseLocutions" });
            FileStream fs = new FileStream(path, FileMode.Open);
            XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            exerciseLocutions = (TMExerciseLocutions)serializer.Deserialize(reader);
            fs.Close();

            return exerciseLocutions;
        }

        /// <summary>
        /// Opens a single-selection dialog for .tm files, starting at the root of the system drive.
        /// Cancelling gives no paths, and nothing happens.
        /// </summary>
        public void SelectTMFile()
        {
            string defaultLocation = Path.GetPathRoot(Environment.SystemDirectory);
            string dialogTitle = "Select Training Manager File";
            SFB.ExtensionFilter[] exts = new SFB.ExtensionFilter[] { new SFB.ExtensionFilter("Training Manager Files", "tm") };
            bool multiselect = false;

            string[] filePaths = SFB.StandaloneFileBrowser.OpenFilePanel(dialogTitle, defaultLocation, exts, multiselect);

            if (filePaths.IsNotNull() && filePaths.Length > 0)
            {
                string pathFilePath = filePaths[0];
                string directoryName = Path.GetDirectoryName(pathFilePath);

                // The selected path is already rooted, so Path.Combine returns it unchanged, and
                // the full selected path is stored.
                ContextService.SetVariableValue<string>("TMFilePath", Path.Combine(directoryName, pathFilePath));
                var playmakers = playmakerFSMGameObject.GetSimulatorFsm().GetComponents<PlayMakerFSM>();
                if (playmakers.IsNotNull())
                {
                    // Sends the launch event only to the state machine with this exact name. If
                    // there is none, nothing is sent.
                    var tmFsm = playmakers.FirstOrDefault(x => x.FsmName == "TRAINING MANAGER EX DIRECT LOAD");
                    tmFsm?.SendEvent("gTMExerciseLaunch");
                }
            }
            
        }
    

        public bool GetDisplayObjectives()
        {
            return _displayObjectives;
        }

        public void SetDisplayObjectives(bool display)
        {
            _displayObjectives = display;
        }
        #endregion // IGlobalService Implementation

        public Options GetOptions()
        {
            return options;
        }   
    }

}

/*
 * Stands in for the interop service by answering every call locally. GlobalInitialization has to
 * run first: it copies injected override parameters into a lookup keyed by name, marks the service
 * ready and raises OnServiceReady. Login builds a fake session result once and fills the current
 * student in the injected context with fixed values. It also attaches free-practice screen data
 * built from the first product exercise, then raises OnInteropResult with that cached result.
 * Every other operation raises OnInteropResult with one shared result object.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Services.Interop;
using Zenject;
using UnityEngine;

namespace TellaDor.Services
{
    public class FakeInteropService : IInteropService
    {
        public const string CONFIG_INITIAL_LOGIN_RESULT_FILE_PATH = "";
        /// <summary>
        /// The only key that Login looks up in the override table; an override param with this key
        /// supplies the path that Login logs.
        /// </summary>
        public const string CONFIG_LOGIN_RESULT_FILE_PATH = "FakeLogin";
        public const string CONFIG_LOGOUT_RESULT_FILE_PATH = "";
        public const string CONFIG_BEGIN_CLASS_RESULT_FILE_PATH = "";
        public const string CONFIG_END_CLASS_RESULT_FILE_PATH = "";
        public const string CONFIG_BEGIN_EXERCISE_RESULT_FILE_PATH = "";
        public const string CONFIG_END_EXERCISE_RESULT_FILE_PATH = "";
        public const string CONFIG_SAVE_PICTURE_RESULT_FILE_PATH = "";

        /// <summary>
        /// Optional injection, so this stays null when the container has no binding;
        /// GlobalInitialization checks for that.
        /// </summary>
        [Inject(Optional = true)]
        private List<Param> _overrideParams;
        /// <summary>
        /// Null until GlobalInitialization builds it, and GetPathForKey reads it, so calling Login
        /// before GlobalInitialization would fail on the null lookup.
        /// </summary>
        private Dictionary<string, Param> _overrideValuesOfKeys;

        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private IContextService _context;

        public string ROOT_XML_INITIAL_LOGIN_TAG
        {
            get;
            set;
        }

        public string ServiceName {
            get {
                // Uses the runtime type name, so a subclass reports its own name.
                return GetType().ToString();
            }
        }

        private bool _IsServiceReady = false;
        public bool IsServiceReady { get { return _IsServiceReady; } }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event InteropOperationResult OnInteropResult;

        public void GlobalInitialization()
        {
            _overrideValuesOfKeys = new Dictionary<string, Param>();
            Debug.Log("Overriding parameters from gameobject");
            if(_overrideParams != null) {
                foreach(var param in _overrideParams) {
                    Debug.Log(
                        string.Format(
                            "Set new value [{0}] = [{1}] - [{2}]"
                            , param.key
                            , param.value
                            , param.values
                    ));
                    // Indexer assignment, so a repeated key keeps the last param with that key in
                    // the list.
                    _overrideValuesOfKeys[param.key] = param;
                }
            }
            _IsServiceReady = true;
            // Raised only when a handler is attached; IsServiceReady is already true by then, so
            // handlers see the ready state.
            if(OnServiceReady != null) OnServiceReady(this);
        }


        /// <summary>
        /// One instance is shared by every SendNotification call, so all handlers receive the same
        /// object with code 0.
        /// </summary>
        private readonly TellaDor.Services.Interop.IInterOpResult result = new TellaDor.Services.Interop.InterOpResult(
            0,
            "Message OK",
            false
        );

        /// <summary>
        /// Built on the first Login and reused afterwards, so later logins neither rebuild the
        /// payload nor rewrite the student fields.
        /// </summary>
        private LoginInteropResult _beginSessionResult;

        public IConnectionManager ConnectionManager {
            get {
                return null;
            }
        } 

        public FakeInteropService
        (
            [Inject(Optional=true)] List<Param> pathParams
        ) {
        }

        public void Dispose()
        {
        }

        public void CheckSystem ()
        {
            SendNotification ();
        }

        public void Login ()
        {
            // File in which the fake login response is located
            if(_beginSessionResult == null) {
                // Takes the override value for the login key if GlobalInitialization stored one,
                // else the default path under the Unity data folder; the path is then written to
                // the log.
                string fakeFilePath =  GetPathForKey(CONFIG_LOGIN_RESULT_FILE_PATH);
                Debug.Log("Loading fake file for BeginSession [" + fakeFilePath + "]");

                _beginSessionResult = new TellaDor.Services.Interop.LoginInteropResult(
                    0,
                    "result_ok",
                    false
                );

                
                // Overwrites the current student on the shared context, so any code that reads it
                // after login sees these fixed values.
                _context.CurrentStudent.AgeCode = "35";
                _context.CurrentStudent.ID = "ID-20023112";
                _context.CurrentStudent.Name = "menu_guest";
                _context.CurrentStudent.ZIP = "";
                _context.CurrentStudent.CIP = "10100100H";
                _context.CurrentStudent.CPF = "1010101";
                
                var resul = ScriptableObject.CreateInstance<FreePracticeScreenData>();
                // ProductExercises must have at least one entry, and ExerciseTemplatesDB must
                // resolve that first entry, or this line fails.
                resul.ExerciseConfiguration = new ExerciseConfiguration(_configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]]);
               
                _beginSessionResult.PayLoad = resul;
            }

            // Send response
            if(OnInteropResult != null) {
                // Handlers receive the cached result with the screen data as its payload.
                OnInteropResult(_beginSessionResult);
            }
        }

        public void Logout ()
        {
            SendNotification ();
        }

        public void BeginExercise ()
        {
            SendNotification ();
        }

        public void EndExercise (IExerciseResult exerciseResults)
        {
            SendNotification ();
        }

        public void SendUserPhoto (IStudent student)
        {
            SendNotification ();
        }

        public void InitialLogin ()
        {
            SendNotification ();
        }

        private void SendNotification ()
        {
            // Raising an event that has no subscribers would throw a null reference, hence the
            // check.
            if(OnInteropResult != null) {
                OnInteropResult(result);
            }
        }

        private string GetPathForKey(string key) {
            string filePath = string.Empty;
            if(_overrideValuesOfKeys.ContainsKey(key)) {
                filePath = _overrideValuesOfKeys[key].value;
            } else {
                // The default when no override exists is login.xml under configuration/fakes in
                // Application.dataPath.
                filePath = Application.dataPath + "/configuration/fakes/login.xml";
            }
            return filePath;
        }

        public void Register(WS ws)
        {
            
        }

        public void ExerciseInfoRequest()
        {
            SendNotification ();
        }
    }
}

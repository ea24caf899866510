/*
 * Holds the shared state of the current session: the student and optional instructor, the exercise
 * parameters in original and modified form, statistics, configuration, simulator info,
 * infractions, points and a free-form variable store. GlobalInitialization subscribes OnReset to
 * the workflow's login and end-of-simulation events and reports the service ready, and Dispose
 * removes those same handlers. ValidateParameters installs a parameter set and raises
 * OnExerciseParametersValidated, and Clear empties everything and drops the validated flag.
 * Variables are kept as object values keyed by name. Those written with a BabelSignal are also
 * copied into a second map that OnReset empties on its own.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using TellaDor.Services.WorkFlow;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Current context service
    /// </summary>
    public class ContextService : IContextService, IDisposable
    {
        private IWorkflowService _workflowService;
        /// <summary>
        /// After OriginalExerciseParameteres is assigned, this and the next field refer to the same
        /// dictionary instance until ModifiedExerciseParameteres is given another one.
        /// </summary>
        private Dictionary<string, string> _CurrentExerciseParameteres;
        private Dictionary<string, string> _ModifiedExerciseParameteres;
        private Dictionary<string, string> _CurrentExerciseStatistics;
        private string _XmlStatistics;

        /// <summary>
        /// Set only by ValidateParameters and cleared only by Clear.
        /// </summary>
        private bool parametersValidated = false;

        private IExerciseConfiguration _CurrentExerciseConfiguration;
        public IInstructor CurrentInstructor { get; }

        public IStudent CurrentStudent { get; }

        #region IService interface

        /// Description that identifies the service
        public string ServiceName => GetType().ToString();

        /// Flag to identify that the service is initialized
        public bool IsServiceReady { get; private set; }

        /// Notifications events
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event Action OnExerciseParametersValidated;

        #endregion
        public Dictionary<string, string> OriginalExerciseParameteres
        {
            // Created lazily, so this getter never returns null.
            get { return _CurrentExerciseParameteres ?? (_CurrentExerciseParameteres = new Dictionary<string, string>()); }
            private set
            {
                _CurrentExerciseParameteres = value;
                // Both fields then point at one dictionary, so an edit made through
                // ModifiedExerciseParameteres also shows in OriginalExerciseParameteres.
                _ModifiedExerciseParameteres = _CurrentExerciseParameteres;
            }
        }

        public Dictionary<string, string> ModifiedExerciseParameteres
        {
            get { return _ModifiedExerciseParameteres ?? (_ModifiedExerciseParameteres = new Dictionary<string, string>()); }
            set
            {
                _ModifiedExerciseParameteres = value;
            }
        }

        public Dictionary<string, string> CurrentExerciseStatistics
        {
            get { return _CurrentExerciseStatistics ?? (_CurrentExerciseStatistics = new Dictionary<string, string>()); }
            set
            {
                _CurrentExerciseStatistics = value;
            }
        }

        public string XmlStatistics
        {
            get => _XmlStatistics;
            set => _XmlStatistics = value;
        }

        public IExerciseConfiguration CurrentExerciseConfiguration
        {
            get => _CurrentExerciseConfiguration;
            set => _CurrentExerciseConfiguration = value;
        }

        private SimulatorInfo _CurrentSimulatorInfo;

        /// <summary>
        /// Optional binding, so it may be null, which is why the CurrentSimulatorInfo setter checks
        /// it.
        /// </summary>
        [InjectOptional] private TellaDor.Log.FileLogHandler _sessionLog;

        /// <summary>
        /// The session log is named after the station's HWID once it is known here.
        /// </summary>
        public SimulatorInfo CurrentSimulatorInfo
        {
            get => _CurrentSimulatorInfo;
            set
            {
                _CurrentSimulatorInfo = value;
                // A null value is stored but leaves the log's HWID as it was.
                if (_sessionLog != null && value != null)
                {
                    _sessionLog.HWID = value.HWID;
                }
            }
        }

        public InfractionData[] ExerciseInfractions { get; set; }
        public ExercisePoints ExercisePoints { get; set; }

        /// <summary>
        /// Returns the live map, not a copy, so callers see later writes and clears.
        /// </summary>
        public Dictionary<BabelSignal, object> VariablesToBabel { get { return _variablesToBabel; } }


        private Dictionary<string, object> _variables = new Dictionary<string, object>();
        private Dictionary<BabelSignal, object> _variablesToBabel = new Dictionary<BabelSignal, object>();

        /// <summary>
        /// The instructor is optional and may be null, which is why Clear checks it before calling
        /// Reset.
        /// </summary>
        public ContextService(IStudent student, [InjectOptional] IInstructor instructor, IWorkflowService workflowService)
        {
            CurrentStudent = student;
            CurrentInstructor = instructor;
            _workflowService = workflowService;
        }

        public void GlobalInitialization()
        {
            // OnReset is attached to both events, so a login and an end of simulation each empty
            // the signal map.
            _workflowService.OnLogin += OnReset;
            _workflowService.OnEndSimulation += OnReset;

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void Dispose()
        {
            // Must remove exactly the handlers added in GlobalInitialization so the workflow
            // service stops calling into a disposed instance.
            _workflowService.OnLogin -= OnReset;
            _workflowService.OnEndSimulation -= OnReset;
        }

        public bool ExerciseParametersAreValid()
        {
            return parametersValidated;
        }

        public void ValidateParameters(Dictionary<string, string> parameters)
        {
            // An empty set is ignored: the earlier parameters and the validated flag stay as they
            // were.
            if (parameters.Count == 0) return;
            OriginalExerciseParameteres = parameters;

            // Set before the event is raised, so handlers already see ExerciseParametersAreValid
            // return true.
            parametersValidated = true;

            if (ObjectUtil.IsNotNull(OnExerciseParametersValidated))
            {
                OnExerciseParametersValidated();
            }
        }

        public void Clear()
        {
            if (CurrentStudent != null) CurrentStudent.Reset();
            if (CurrentInstructor != null) CurrentInstructor.Reset();
            _variables.Clear();
            _variablesToBabel.Clear();
            // The dictionaries are emptied in place rather than replaced, so references already
            // handed out also become empty. When original and modified share one instance, that
            // instance is simply cleared twice.
            if (_CurrentExerciseParameteres != null) _CurrentExerciseParameteres.Clear();
            if (_CurrentExerciseStatistics != null) _CurrentExerciseStatistics.Clear();
            if (_ModifiedExerciseParameteres != null) _ModifiedExerciseParameteres.Clear();
            parametersValidated = false;
        }

        ///////////////////////////////////////////////////////////////////
        //                       LOCAL CONTEXT                           //
        ///////////////////////////////////////////////////////////////////

        public void OnReset()
        {
            // Only the signal map is emptied. Values in _variables survive a reset.
            _variablesToBabel.Clear();
        }

        public void ClearVariable(string var)
        {
            // Removing a name that is not present does nothing. Any copy in _variablesToBabel is
            // left in place.
            if (_variables.ContainsKey(var))
            {
                _variables.Remove(var);
            }
        }

        public T GetVariableValue<T>(string name)
        {
            // The stored object is cast to T, so asking with a different type than the one stored
            // throws InvalidCastException. A missing name gives default(T), for example 0 for int
            // or null for a class.
            if (_variables.ContainsKey(name)) return (T)_variables[name];
            return default(T);
        }

        public void SetVariableValue<T>(string name, T value, BabelSignal babelSignal = null)
        {
            // Overwrites any earlier value under the same name, whatever its type was.
            _variables[name] = value;
            if (babelSignal != null)
            {
                // Keyed by the signal, so two names written with the same signal leave only the
                // last value in this map.
                _variablesToBabel[babelSignal] = value;
            }
        }
    }
}

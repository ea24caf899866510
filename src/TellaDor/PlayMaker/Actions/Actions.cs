/*
 * Defines PlayMaker state actions that connect the state machines to the simulator's services:
 * quitting or restarting the app, reading and writing the shared context, building HUD screen
 * data, and querying the environment. Every context action derives from ContextFsmStateAction,
 * whose OnEnter only runs ExecuteContextOperation, so each subclass must call Finish itself.
 * Services arrive through Zenject, either as [Inject] fields or through Inject/PostInject methods,
 * and have to be in place before a state is entered. The environment actions do one of three
 * things: raise FSM events once, poll a flag every frame when everyFrame is set, or subscribe to
 * OnEnvConfiguration while their state is active.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using JetBrains.Annotations;
using Leap;
using Perception;
using TellaDor.Configuration;
using TellaDor.Graphics;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.Services.TrainingManager;
using TellaDor.Services.WorkFlow;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.EnvironmentService;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Update")]
    public class LaunchUpdateAction : FsmStateAction
    {
        public override void OnEnter()
        {

            // A failure to write the variable is only logged, and the quit still happens.
            try
            {
                Environment.SetEnvironmentVariable("UserAuthorization", bool.TrueString, EnvironmentVariableTarget.User);

            }
            catch
            {
                // The logged text is fixed and does not include the caught exception.
                Debug.Log($"Error: Environment.SetEnvironmentVariable(UserAuthorization, bool.TrueString, EnvironmentVariableTarget.User);");
            }

            // Application.Quit does not end execution at once, and the Unity editor ignores it, so
            // Finish still runs afterwards.
            Application.Quit();


            Finish();
        }
    }

    [ActionCategory("Restart")]
    [Tooltip("Restart Simulation")]
    public class RestartSimAction : FsmStateAction
    {
        [Inject] private ICoroutineService coroutineService;

        public override void OnEnter()
        {
            base.OnEnter();
            // Restarting is handed over to AppQuit.RestartApp along with the injected coroutine
            // service. The field must be injected before the state is entered.
            AppQuit.RestartApp(coroutineService);
            Finish();
        }
    }


    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Check Student ID as Invited")]
    public class CheckStudentIdAction : ContextFsmStateAction
    {
        public FsmEvent NewStudentEvent;
        public FsmEvent RegisteredStudentEvent;
        public FsmEvent GuestStudentEvent;

        public override void ExecuteContextOperation()
        {
            // int.Parse throws on a null, empty or non-numeric ID, and on values outside the int
            // range, so the ID must be a plain integer string by the time this state is entered.
            var id = int.Parse(ContextService.CurrentStudent.ID);

            if (id == 0)
            {
                Fsm.Event(NewStudentEvent);
            }
            else if (id > 0)
            {
                Fsm.Event(RegisteredStudentEvent);
            }
            else
            {
                Fsm.Event(GuestStudentEvent);
            }

            // Exactly one of the three events is raised on each entry, and Finish runs after it.
            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Clear the context variable")]
    public class ContextVariableClean : ContextFsmStateAction
    {
        /// <summary>
        /// The name is a plain inspector string, not an FSM variable, so it cannot be changed at
        /// runtime by other actions.
        /// </summary>
        public string contextVariable;

        public override void ExecuteContextOperation()
        {

            ContextService.ClearVariable(contextVariable);

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Clear all data from context")]
    public class ContextClear : ContextFsmStateAction
    {

        public override void ExecuteContextOperation()
        {

            ContextService.Clear();

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Clear exercise stored in context")]
    public class ContextExerciseClear : ContextFsmStateAction
    {
        [Inject]
        private ITrainingManagerGlobalService tmService;

        public override void ExecuteContextOperation()
        {
            tmService.Clear();
            // The null-conditional call skips Clear when no statistics object is stored. The
            // property is set to null either way.
            ContextService.CurrentExerciseStatistics?.Clear();
            ContextService.CurrentExerciseStatistics = null;

            // The null check only guards the assignment, so infractions end up null in both
            // branches.
            if (ContextService.ExerciseInfractions != null)
            {
                ContextService.ExerciseInfractions = null;
            }

            ContextService.ExercisePoints = null;

            // These four names are removed through ClearVariable, the same call
            // ContextVariableClean makes with its inspector-given name.
            ContextService.ClearVariable("ExerciseID");
            ContextService.ClearVariable("SessionID");
            ContextService.ClearVariable("ExerciseType");
            ContextService.ClearVariable("TMVersion");

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Clear exercise params from context")]
    public class ContextExerciseParamClear : ContextFsmStateAction
    {
        public override void ExecuteContextOperation()
        {
            ContextService.CurrentExerciseStatistics?.Clear();
            ContextService.CurrentExerciseStatistics = null;
            ContextService.ClearVariable("SessionID");

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Convert exercise parameters stored in context to screendata")]
    public class ContextExercisesParamsToScreenData : ContextFsmStateAction
    {
        public FsmObject ScreenDataContainer;

        public override void ExecuteContextOperation()
        {
            // CreateInstance builds a new ScriptableObject on every entry, so the container always
            // receives a new object rather than an updated one.
            var screendata = ScriptableObject.CreateInstance<HUDExerciseConfirmScreenData>();
            screendata.ExerciseConfiguration = ContextService.CurrentExerciseConfiguration;
            screendata.Params = ContextService.OriginalExerciseParameteres;

            ScreenDataContainer.Value = screendata;

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Convert exercise Statistics stored in context to screendata")]
    public class ContextExercisesStatisticsToScreenData : ContextFsmStateAction
    {
        public FsmObject ScreenDataContainer;

        public override void ExecuteContextOperation()
        {
            var screendata = ScriptableObject.CreateInstance<HUDExcerciseStatisticsScreenData>();
            screendata.Stats = ContextService.CurrentExerciseStatistics;

            ScreenDataContainer.Value = screendata;
            Finish();
        }
    }

    /// <summary>
    /// Base class for the context actions. OnEnter forwards straight to ExecuteContextOperation and
    /// never calls Finish, so each implementation must finish the action itself or it stays active
    /// in its state.
    /// </summary>
    public abstract class ContextFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IContextService ContextService;

        /// <summary>
        /// Read by subclasses that need configured fallback values, such as
        /// GetContextStringVariableAction.
        /// </summary>
        [Inject]
        protected IConfiguration Configuration;

        protected IInterOpResult result;

        public abstract void ExecuteContextOperation();

        public override void OnEnter()
        {
            ExecuteContextOperation();
        }
    }

    [ActionCategory("JALTALOR InfoScreen")]
    [Tooltip("Sets positioning and display screen")]
    public class ContextScreenInformation : ContextFsmStateAction
    {
        public bool background;

        /// <summary>
        /// Despite its name, this is a full Vector3, and it goes unchanged into the screen data's
        /// position.
        /// </summary>
        public Vector3 posX;
        public FsmObject ScreenDataContainer;

        public FsmObject StatisticsScreenData;
        public FsmObject EndResults;

        public override void ExecuteContextOperation()
        {

            var screendata = ScriptableObject.CreateInstance<HUDInfoScreenData>();
            screendata.background = background;
            screendata.position = posX;
            // The as casts yield null when the FSM objects are empty or hold another type, so the
            // info screen can still be built without statistics or results.
            screendata.statsScreenData = StatisticsScreenData.Value as HUDExcerciseStatisticsScreenData;
            screendata.exerciseResults = EndResults.Value as ExerciseResult;
            ScreenDataContainer.Value = screendata;

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Get variable from context")]
    public class GetContextBoolVariableAction : ContextFsmStateAction
    {
        public string variableName;
        public FsmBool variableValue;

        public override void ExecuteContextOperation()
        {
            // There is no fallback here: whatever GetVariableValue<bool> returns for the name is
            // written to the FSM bool.
            var value = ContextService.GetVariableValue<bool>(variableName);
            variableValue.Value = value;

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Get variable from context")]
    public class GetContextStringVariableAction : ContextFsmStateAction
    {
        public string variableName;
        public FsmString variableValue;

        public override void ExecuteContextOperation()
        {
            var value = ContextService.GetVariableValue<string>(variableName);

            // When the context returns null, the value is read from the configuration key
            // AuthenticationType, whichever variableName was requested.
            if (value == null)
            {
                Configuration.TryGetValue("AuthenticationType", out value);
            }

            variableValue.Value = value;

            Finish();
        }
    }


    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set CPF code in context")]
    public class SetContextCPFInfo : ContextFsmStateAction
    {
        public bool IsStudentCPFCode;

        [UIHint(UIHint.FsmString)]
        public FsmString CPFStringContainer;

        public override void ExecuteContextOperation()
        {
            if (IsStudentCPFCode)
            {
                ContextService.CurrentStudent.CPF = CPFStringContainer.Value;
            }
            else
            {
                ContextService.CurrentInstructor.CPF = CPFStringContainer.Value;
            }

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set Confirmed Registration param in context")]
    public class SetContextConfirmedRegistrationAction : ContextFsmStateAction
    {
        [UIHint(UIHint.FsmString)]
        public FsmString ConfirmedRegistrationValue;

        public override void ExecuteContextOperation()
        {
            ContextService.SetVariableValue("ConfirmedRegistration", ConfirmedRegistrationValue.Value);

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set exercise parameters in context")]
    public class SetContextExercisesParamAction : ContextFsmStateAction
    {
        public FsmObject ExerciseParameterToStoreIn;

        public override void ExecuteContextOperation()
        {
            // The cast throws InvalidCastException when the FSM object holds something other than
            // an IExerciseConfiguration. A null value is stored as null.
            ContextService.SetVariableValue("Exercise_Configuration", (IExerciseConfiguration)ExerciseParameterToStoreIn.Value);

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set Simulator info in context")]
    public class SetContextSimulatorInfo : ContextFsmStateAction
    {
        [UIHint(UIHint.FsmObject)]
        public FsmObject SimulatorInfo;

        public override void ExecuteContextOperation()
        {
            // The type test guards the casts below. The field named SimulatorInfo is tested
            // against the type of the same name. If the object is missing or of another type,
            // nothing is stored, but the action still finishes.
            if (ObjectUtil.IsNotNull(SimulatorInfo) && SimulatorInfo.Value is SimulatorInfo)
            {
                // Keeps the whole object in CurrentSimulatorInfo and also copies its HWID, serial
                // number and IP into named variables, so they can be read by name.
                ContextService.CurrentSimulatorInfo = (SimulatorInfo)SimulatorInfo.Value;
                ContextService.SetVariableValue("Simulator_HWID", ((SimulatorInfo)SimulatorInfo.Value).HWID);
                ContextService.SetVariableValue("Simulator_Serial_Number", ((SimulatorInfo)SimulatorInfo.Value).SerialNumber);
                ContextService.SetVariableValue("Simulator_IP", ((SimulatorInfo)SimulatorInfo.Value).IP);
            }

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set variable to context")]
    public class SetContextStringVariableAction : ContextFsmStateAction
    {
        public string variableName;

        public FsmString variableValue;

        public override void ExecuteContextOperation()
        {
            // Stores the FSM string under the inspector-given name, passing a null value on
            // unchanged.
            ContextService.SetVariableValue<string>(variableName, variableValue.Value);

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set fingerprint info in context")]
    public class SetContextFingerprintInfo : ContextFsmStateAction
    {
        public bool IsStudentFingerPrint;

        [UIHint(UIHint.Variable)]
        public FsmString FingerprintTextFIR;

        [UIHint(UIHint.Variable)]
        public FsmString FingerprintBase64WSQ;

        [UIHint(UIHint.Variable)]
        public FsmString FingerprintBase64JPG;

        public override void ExecuteContextOperation()
        {
            if (IsStudentFingerPrint)
            {
                ContextService.CurrentStudent.FingerprintTextFIR = FingerprintTextFIR.Value;
                ContextService.CurrentStudent.FingerprintBase64WSQ = FingerprintBase64WSQ.Value;
                ContextService.CurrentStudent.FingerprintBase64JPG = FingerprintBase64JPG.Value;
            }
            else
            {
                ContextService.CurrentInstructor.FingerprintTextFIR = FingerprintTextFIR.Value;
                ContextService.CurrentInstructor.FingerprintBase64WSQ = FingerprintBase64WSQ.Value;
                ContextService.CurrentInstructor.FingerprintBase64JPG = FingerprintBase64JPG.Value;
            }

            Finish();
        }
    }

    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set vehicle static info to context")]
    public class SetContextVehicleStaticInfoAction : ContextFsmStateAction
    {
        [Inject] private IVehicleDatabaseService vehicleDb;

        [Inject] private ILocalizationService localization;

        public override void ExecuteContextOperation()
        {
            string vehicleType;

            // On a miss, the vehicle blocks at the end test whatever TryGetValue leaves in
            // vehicleType, and they treat null as "no VEHICLE_TYPE".
            if (ContextService.OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE",  out vehicleType))
            {
                var studentName = ContextService.GetVariableValue<string>("StudentName");
                var centerName = ContextService.GetVariableValue<string>("CenterName");

                // Looks up the vehicle by the exercise's VEHICLE_TYPE. It then takes the first
                // VEHICLE_TYPE option in the original parameter database whose Value equals that
                // vehicle's MenuKey. First throws InvalidOperationException when no option
                // matches.
                var vehicleOption = Configuration.OriginalSimParametersDB.GetParamByID("VEHICLE_TYPE").Values
                        .First(x => x.Value
                            .Equals(vehicleDb.GetByMenuKey(ContextService.OriginalExerciseParameteres["VEHICLE_TYPE"]).MenuKey));

                // The option's Title is passed through the localization service to get the vehicle
                // name shown in the session info.
                var vehicleTitle = localization.Get(vehicleOption.Title);

                // Joins four lines with "\n": student name, center name, raw vehicle type and
                // localized title. For example, name "S", a null center, type "T1" and title
                // "Truck" give "S\n\nT1\nTruck". Null names become empty lines, so the line order
                // holds.
                ContextService.SetVariableValue("Session_Info",
                    string.Join("\n", new[]
                    {
                        studentName ?? string.Empty,
                        centerName ?? string.Empty,
                        vehicleType, vehicleTitle,
                    }),
                    BabelSignal.SessionInfo);
            }

            string transmission;
            // string.Equals here is ordinal and case-sensitive, so only the exact text "AUTOMATIC"
            // gives true. "Automatic" and "MANUAL" both give false.
            if (ContextService.OriginalExerciseParameteres.TryGetValue("TRANSMISSION_TYPE",  out transmission))
            {
                ContextService.SetVariableValue("Transmission", transmission.Equals("AUTOMATIC"),
                    BabelSignal.Transmission);
            }


            string abs;

            // ABS, ASR and ESP follow the same rule: true only for the exact text "ACTIVATE", and
            // false for any other value that is present.
            if (ContextService.OriginalExerciseParameteres.TryGetValue("ABS", out abs))
            {
                ContextService.SetVariableValue("AbsEnabled", abs.Equals("ACTIVATE"), BabelSignal.AbsEnabled);
            }


            string asr;

            if (ContextService.OriginalExerciseParameteres.TryGetValue("ASR",  out asr))
            {
                ContextService.SetVariableValue("AsrEnabled", asr.Equals("ACTIVATE"), BabelSignal.AsrEnabled);
            }

            string esp;

            if (ContextService.OriginalExerciseParameteres.TryGetValue("ESP",  out esp))
            {
                ContextService.SetVariableValue("EspEnabled", esp.Equals("ACTIVATE"), BabelSignal.EspEnabled);
            }


            //Vehicle motor set to context
            if ((
                    vehicleType != null &&
                    vehicleDb.GetByMenuKey(vehicleType).MotorVehicle.SerializedSettings != null))
            {
                // GetByMenuKey is called again for each check. Both drive flags are written only
                // when the vehicle's motor has SerializedSettings, and otherwise the previous
                // values remain.
                ContextService.SetVariableValue("x4Enabled",
                    vehicleDb.GetByMenuKey(vehicleType).MotorVehicle.SerializedSettings.Has4WheelDrive,
                    BabelSignal.x4Enabled);
            }

            if ((vehicleType != null &&
                 vehicleDb.GetByMenuKey(vehicleType).MotorVehicle.SerializedSettings != null))
            {
                ContextService.SetVariableValue("DiffLockEnabled",
                    vehicleDb.GetByMenuKey(vehicleType).MotorVehicle.SerializedSettings.HasDifferentialLock,
                    BabelSignal.DiffLockEnabled);
            }

            // IsBus needs only a vehicle type, not SerializedSettings. It re-reads the
            // VEHICLE_TYPE entry through the indexer, which holds the same text as vehicleType.
            if (vehicleType != null)
            {
                ContextService.SetVariableValue("IsBus",
                    vehicleDb.GetByMenuKey(ContextService.OriginalExerciseParameteres["VEHICLE_TYPE"]).IsBus(),
                    BabelSignal.IsBus);
            }

            Finish();
        }
    }

    [ActionCategory("JALTALOR Flow")]
    [Tooltip("Set current status from work flow")]
    public class SetFlowStatusAction : FsmStateAction
    {
        [Tooltip("Check if it's on menu")] public WorkflowStatus flowStatus;

        [Inject] private IWorkflowService workFlow;

        public override void OnEnter()
        {
            workFlow.SetFlowStatus(flowStatus);
            Finish();
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("Check if aquaplaning is active")]
    public class CheckAquaplaningModifier : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public FsmEvent AquaplaningActiveEvent;
        public FsmEvent AquaplaningDisabledEvent;

        /// <summary>
        /// Zenject method injection. If it has not run, environmentService stays null and OnEnter
        /// does nothing.
        /// </summary>
        [Inject]
        public void Inject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService))
            {
                if (environmentService.EnvironmentConfig.ModifiersApplied.Any(p => p is AquaplaningModifier))
                {
                    Fsm.Event(AquaplaningActiveEvent);
                }
                else if (AquaplaningDisabledEvent != null)
                {
                    Fsm.Event(AquaplaningDisabledEvent);
                }
            }
        }
    }


    [ActionCategory("Environment")]
    [Tooltip("CheckCurrentWeather")]
    public class CheckWeather : FsmStateAction
    {
        private IEnvironmentService environmentService;

        public EnvironmentParams.TWeather WeathertoCheck;
        public FsmEvent TransitionEvent;

        [Inject]
        public void Inject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }


        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.EnvironmentConfig.CurrentWeather == WeathertoCheck)
            {
                Fsm.Event(TransitionEvent);
            }
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("CheckCurrentWeatherIntensity")]
    public class CheckWeatherIntensity : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public EnvironmentParams.TIntensity IntensitytoCheck;
        public FsmEvent TransitionEvent;

        [Inject]
        public void Inject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.EnvironmentConfig.CurrentIntensity == IntensitytoCheck)
            {
                Fsm.Event(TransitionEvent);
            }
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("Get if the beam lights are needed")]
    public class GetDayTimeLightsNeeded : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public FsmBool LightsNeeded;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            GetWeather();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetWeather();
        }

        private void GetWeather()
        {
            // While the service is missing or not ready, LightsNeeded keeps its previous value
            // instead of being reset.
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.IsServiceReady)
            {
                var daytime = environmentService.EnvironmentConfig.CurrentDaytime;

                LightsNeeded.Value = daytime == EnvironmentParams.TDaytime.NIGHT ||
                                     daytime == EnvironmentParams.TDaytime.DAWN ||
                                     daytime == EnvironmentParams.TDaytime.DUSK;
            }
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("Get an environment change")]
    public class GetEnvironmentChange : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public FsmBool Change;

        [Inject]
        public void PostInject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService))
            {
                environmentService.OnEnvConfiguration += GetChanges;
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNotNull(environmentService))
            {
                environmentService.OnEnvConfiguration -= GetChanges;
            }
        }

        /// <summary>
        /// The configuration argument is ignored; the handler only records that the event fired.
        /// </summary>
        private void GetChanges(IEnvironmentConfiguration environmentConfiguration)
        {
            Change.Value = true;
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("Get if the beam lights are needed")]
    public class GetWeatherLightsNeeded : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public FsmBool LightsNeeded;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            GetWeather();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetWeather();
        }

        private void GetWeather()
        {
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.IsServiceReady)
            {
                var weather = environmentService.EnvironmentConfig.CurrentWeather;

                LightsNeeded.Value = weather == EnvironmentParams.TWeather.RAINY ||
                                     weather == EnvironmentParams.TWeather.SNOW ||
                                     weather == EnvironmentParams.TWeather.HAIL ||
                                     environmentService.EnvironmentConfig.ModifiersApplied.Any(p => p is FogModifier);
            }
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("Get if the wiper washers are needed")]
    public class GetWiperNeeded : FsmStateAction
    {
        private IEnvironmentService environmentService;
        private IVehiclePerceptionController vehiclePerception;
        private IVehicleService vehicleService;
        public FsmBool WiperNeeded;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IEnvironmentService environmentService, IVehicleService vehicleService)
        {
            this.environmentService = environmentService;
            this.vehicleService = vehicleService;
            // The perception controller is read from the main vehicle once, at injection, so
            // MainVehicle must already exist at that point. Later checks use this captured
            // controller.
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            GetWeather();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetWeather();
        }

        private void GetWeather()
        {
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.IsServiceReady)
            {
                var weather = environmentService.EnvironmentConfig.CurrentWeather;

                switch (weather)
                {
                    case EnvironmentParams.TWeather.RAINY:
                    case EnvironmentParams.TWeather.SNOW:
                    case EnvironmentParams.TWeather.HAIL:
                        // For example, rain in a roofed vehicle gives false, and rain in an open
                        // one gives true.
                        WiperNeeded.Value = !vehiclePerception.IsRoofed;
                        break;
                    default:
                        WiperNeeded.Value = false;
                        break;
                }
            }
        }
    }

    [ActionCategory("Environment")]
    [Tooltip("Get an environment change")]
    public class OnEnvironmentChange : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public FsmEvent Change;

        [Inject]
        public void PostInject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService))
            {
                environmentService.OnEnvConfiguration += GetChanges;
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNotNull(environmentService))
            {
                environmentService.OnEnvConfiguration -= GetChanges;
            }
        }

        /// <summary>
        /// The new configuration is not inspected, so any change raises the event.
        /// </summary>
        private void GetChanges(IEnvironmentConfiguration environmentConfiguration)
        {
            Fsm.Event(Change);
        }
    }
}

/*
 * Sends login, logout, exercise-info and session begin/end messages for a simulator as XML through
 * the SOAP client of the interop library, and raises every reply as an IInterOpResult on
 * OnInteropResult. Each public request builds a message object from the injected context and
 * configuration and serializes it. It then either sends the message with a reply callback or, when
 * web services are turned off in configuration, reads a canned reply from an XML file and handles
 * it at once. Real sends call RegisterExecution first, and Tick reports a timeout error if no
 * reply callback clears the in-progress flag within the configured time. Replies write ExerciseID,
 * SessionID and TMFilePath into the context, and later requests read them back, so login comes
 * before the exercise requests and BeginExercise comes before EndExercise.
 */
using System;
using Zenject;
using UnityEngine;
using System.Xml.Serialization;
using SMKsocratesCOMDLL;
using System.Threading;
using TellaDor.Services.Interop;
using TellaDor.Exceptions;

namespace TellaDor.Services
{
    /// <summary>
    /// Provides interoperability with legacy v1.0 products.
    /// </summary>
    public class LegacyProInteropService : IInteropService, IGlobalService, IService, IDisposable, ITickable
    {
        /// <summary>
        /// Full type name, used as the prefix of the end-of-session log line.
        /// </summary>
        private readonly string logTag = typeof(LegacyProInteropService).ToString();

        /// <summary>
        /// Kind of the last real send, recorded by RegisterExecution. Tick casts it to int and uses
        /// it as the error code of the timeout result, so each operation type gets its own timeout
        /// code within error group 31.
        /// </summary>
        private INTEROP_EXECUTION_TYPE lastOperationType;

        public event InteropOperationResult OnInteropResult;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        /// <summary>
        /// This service exposes no connection manager; the getter returns null on every call.
        /// </summary>
        public IConnectionManager ConnectionManager { get { return null; } }

        private const string SERVICE_NAME = "TellaDor.Services.LegacyProInteropService";

        [Inject]
        private TellaDor.Configuration.IConfiguration    _configuration;
        [Inject]
        private IContextService                         _context;
        [Inject]
        private ErrorResolver                           _errorResolver;

        /// <summary>
        /// Set by RegisterExecution and cleared by a reply callback or by a timeout in Tick. Tick
        /// measures elapsed time only while this is true.
        /// </summary>
        private bool isOperationInProgress;
        /// <summary>
        /// Set by Tick when a send times out and reset by the next RegisterExecution. The login,
        /// initial-login and logout reply handlers drop a reply that arrives while it is set, so no
        /// second result follows the timeout result.
        /// </summary>
        private bool isOperationTimeout;

        /// <summary>
        /// Value of Time.time, in seconds since the game started, at the moment of the last real
        /// send. Tick subtracts it from the current Time.time.
        /// </summary>
        private float lastOperationTimeStamp;

        /// <summary>
        /// Filled by BeginExercise from configuration and sent again unchanged by EndExercise.
        /// EndExercise therefore sends whatever the last BeginExercise read, or null if
        /// BeginExercise never ran.
        /// </summary>
        private string _configAuthenticationType;
        private string _productId;
        private string _productKey;
        /// <summary>
        /// True when Configuration_EnableWebservices is exactly "0". In that mode every request
        /// reads its reply from a file under the fakes path instead of sending, and
        /// RegisterExecution is never called, so no timeout is tracked.
        /// </summary>
        private bool fakeExecution;
        /// <summary>
        /// Timeout in seconds, compared against differences of Time.time in Tick. It is read once,
        /// after injection.
        /// </summary>
        private float operationsTimeOut;

        /// <summary>
        /// Simulator identity sent with login requests. Whichever of InitialLogin or Login runs
        /// first creates it, and both reuse it afterwards, so only the first caller's way of
        /// filling it ever applies.
        /// </summary>
        SimulatorInfo sm;

        /// <summary>
        /// Solicita datos del ejercicio al interop por medio de la DLL suministrada
        /// </summary>
        public void ExerciseInfoRequest()
        {
            // The exercise ID is the context variable that BuildAndSentLoginInteropResult stores
            // when the login reply carries a scheduled exercise.
            ExerciseInfoRequest qinfoRequestMessage = new ExerciseInfoRequest()
            {
                 ExerciseID = _context.GetVariableValue<string>("ExerciseID")
            };

            string message = XMLUtils.ConvertToString<ExerciseInfoRequest>(qinfoRequestMessage);
            if (!fakeExecution)
            {
                // Starts the timeout clock before sending. The reply comes back later through
                // SocratesExerciseInfoResponse, which clears the in-progress flag.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_BEGIN);
                socratesSOAP soap = new socratesSOAP();
                // The reply handler is passed as a callback, and this method returns without
                // waiting for the reply.
                soap.sendSOAPMessage(message, SocratesExerciseInfoResponse);

                Debug.Log(message);
            }
            else
            {
                UnityEngine.Debug.Log("FAKES--------------------------------------");
                try
                {
                    ExerciseInfoResponse responseMessage;
                    // Fake mode reads a canned reply synchronously and runs it through the same
                    // result builder as a real reply. Failures here are only logged, so a missing
                    // or malformed file raises no result at all.
                    responseMessage = XMLUtils.ParseMessageFromFile<ExerciseInfoResponse>(FileNamesPaths.GetFakesPath() + "/ExerciseInfoResponse.xml");
                    // TMFilePath from the reply is kept in the context for other code to read. The
                    // real reply handler does the same.
                    _context.SetVariableValue<string>("TMFilePath", responseMessage.TMFilePath);

                    BuildAndSentExerciseInfoResult(responseMessage);

                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }


        /// <summary>
        /// Turns an exercise-info reply into a result. The numeric ReturnCode becomes the error
        /// code, the error group is 0 for code 0 and 31 for any other code, and the whole reply is
        /// attached as payload. For example, "0" gives code 0 in group 0, and "7" gives code 7 in
        /// group 31. A non-numeric code makes int.Parse throw, and the caller's catch handles it.
        /// </summary>
        private void BuildAndSentExerciseInfoResult(ExerciseInfoResponse responseMessage)
        {
            IInterOpResult interopResult =
                new ExerciseInfoInteropResult(int.Parse(responseMessage.ReturnCode), responseMessage.ReturnMessage);

            interopResult.ErrorCode = int.Parse(responseMessage.ReturnCode);
            interopResult.ErrorGroup = (interopResult.ErrorCode == 0) ? 0 : 31;
            interopResult.PayLoad = responseMessage;
            SendNotification(interopResult);
        }

        /// <summary>
        /// Handles SOAP response to the request created by ExerciseInfoRequest function
        /// </summary>
        /// <param name="response">SOAP Response</param>
        private void SocratesExerciseInfoResponse(string response)
        {
            // Called with the raw reply string when the SOAP client delivers the answer to
            // ExerciseInfoRequest.
            Debug.Log("DLL Exercise Info Response. Message -->  " + response);
            try
            {
                ExerciseInfoResponse responseMessage = XMLUtils.ParseMessage<ExerciseInfoResponse>(response);
                Debug.Log(responseMessage);
                _context.SetVariableValue<string>("TMFilePath", responseMessage.TMFilePath);

                BuildAndSentExerciseInfoResult(responseMessage);
             
            }
            catch (Exception ex)
            {
                // Any failure while parsing, storing or building is reported in group 31. An
                // InvalidOperationException gives code 3 and any other exception gives code 0.
                // Group 31 with code 0 still differs from a success, which has group 0.
                int INTEROP_ERROR_GROUP = 31;
                int INTEROP_ERROR_CODE = 0;
                if (ex is System.InvalidOperationException)
                {
                    INTEROP_ERROR_CODE = 3;
                }

                // The exception's type name and message become the result text. The third
                // constructor argument is true here, which the success path does not pass.
                IInterOpResult interopResult = 
                    new ExerciseInfoInteropResult(INTEROP_ERROR_CODE, ex.GetType()+" "+ex.Message, true);

                interopResult.ErrorCode  = INTEROP_ERROR_CODE;
                interopResult.ErrorGroup = INTEROP_ERROR_GROUP;

                SendNotification(interopResult);
            }

            // Cleared after both success and failure. This handler does not check
            // isOperationTimeout, so a reply arriving after a timeout still raises a result.
            isOperationInProgress = false;
        }


        public void BeginExercise()
        {


            // Read into fields rather than locals because EndExercise sends the same three values
            // later.
            _configuration.TryGetValue("AuthenticationType", out _configAuthenticationType);
            _configuration.TryGetValue("Product_Id", out _productId);
            _configuration.TryGetValue("Product_Key", out _productKey);

            // Student and instructor data come straight from the context, so CurrentStudent and
            // CurrentInstructor must be set, or a NullReferenceException occurs before anything is
            // sent. The SessionID sent here is whatever the context holds now; the reply replaces
            // it.
            SessionBeginRequestMessage beginRequestMessage = new SessionBeginRequestMessage
            {
                SimulatorInfo = _context.CurrentSimulatorInfo,
                StudentID = _context.CurrentStudent.ID,
                InstructorID = _context.CurrentInstructor.ID,
                StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR,
                InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR,
                StudentCPF = _context.CurrentStudent.CPF,
                InstructorCPF = _context.CurrentInstructor.CPF,
                StudentEmail = _context.CurrentStudent.Email,
                InstructorEmail = _context.CurrentInstructor.Email,
                StudentCIP = _context.CurrentStudent.CIP,
                InstructorCIP = _context.CurrentInstructor.CIP,
                AuthenticationType = _configAuthenticationType,
                SWType = _productId,
                ProductType = _productKey,
                ExerciseID = _context.GetVariableValue<string>("ExerciseID"),
                SessionID = _context.GetVariableValue<string>("SessionID"),
                ExerciseConfig = new ExerciseConfig(_context.OriginalExerciseParameteres)
            };

            // The serialized XML is both sent and logged, and in fake mode it is built but not
            // used.
            string message = XMLUtils.ConvertToString<SessionBeginRequestMessage>(beginRequestMessage);

            if (!fakeExecution)
            {
                // Starts the timeout clock for the begin request. SocratesBeginSessionResponse
                // clears the flag.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_BEGIN);
                socratesSOAP soap = new socratesSOAP();
                soap.sendSOAPMessage(message, SocratesBeginSessionResponse);

                Debug.Log(message);
            }
            else
            {
                Debug.Log("FAKES--------------------------------------");
                try
                {
                    SessionBeginResponseMessage beginResponseMessage;
                    // Fake mode reads SessionBeginResponse.xml and stores its SessionID, just as a
                    // real reply does, so EndExercise has a session to send.
                    beginResponseMessage = XMLUtils.ParseMessageFromFile<SessionBeginResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionBeginResponse.xml");


                    _context.SetVariableValue<string>("SessionID",beginResponseMessage.SessionID);

                    // The fake result carries only ReturnCode and ReturnMessage. Error code and
                    // group keep their constructor values even for a nonzero code, unlike the real
                    // reply path.
                    SendNotification(new BeginExerciseInteropResult(int.Parse(beginResponseMessage.ReturnCode), beginResponseMessage.ReturnMessage));

                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }


        public void EndExercise(IExerciseResult exerciseResults)
        {
            // Identity and configuration fields repeat the begin message. SessionID is the one
            // stored by the begin reply. Status and BeginTime come from the context variables
            // Session_Status and SessionBeginTime, which this class never writes. EndTime is the
            // local clock formatted as year-month-day and 24-hour time with seconds.
            SessionEndRequestMessage endRequestMessage = new SessionEndRequestMessage
            {
                SimulatorInfo = _context.CurrentSimulatorInfo,
                StudentID = _context.CurrentStudent.ID,
                InstructorID = _context.CurrentInstructor.ID,
                StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR,
                InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR,
                StudentCPF = _context.CurrentStudent.CPF,
                InstructorCPF = _context.CurrentInstructor.CPF,
                SessionID = _context.GetVariableValue<string>("SessionID"),
                StudentEmail = _context.CurrentStudent.Email,
                InstructorEmail = _context.CurrentInstructor.Email,
                StudentCIP = _context.CurrentStudent.CIP,
                InstructorCIP = _context.CurrentInstructor.CIP,
                AuthenticationType = _configAuthenticationType,
                SWType = _productId,
                ProductType = _productKey,
                Status = _context.GetVariableValue<string>("Session_Status"),
                BeginTime = _context.GetVariableValue<string>("SessionBeginTime"),
                EndTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)
            };

            // A null result leaves ExerciseResults unset, so the message carries session data
            // only.
            if (ObjectUtil.IsNotNull(exerciseResults))
            {
                // Each statistic is looked up by its header key. A header that is absent from the
                // dictionary yields null for that field instead of throwing, so a partial set of
                // statistics is accepted, and each field takes the stored value as it is.
                endRequestMessage.ExerciseResults = new ExerciseResults()
                {
                    DistanceTraveled = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.DistanceTraveled.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.DistanceTraveled.Header] : null,
                    DrivingTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.DrivingTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.DrivingTime.Header] : null,
                    Speed = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.AverageSpeed.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.AverageSpeed.Header] : null,
                    Emissions = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.AccumulateEmissions.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.AccumulateEmissions.Header] : null,
                    Fuel = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.AverageFuelConsumption.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.AverageFuelConsumption.Header] : null,
                    Range = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Range.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Range.Header] : null,
                    Gears = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.GearNumberOfChanges.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.GearNumberOfChanges.Header] : null,
                    Clutches = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Clutches.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Clutches.Header] : null,
                    GasTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.GasTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.GasTime.Header] : null,
                    ClutchTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.ClutchTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.ClutchTime.Header] : null,
                    BrakeTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.BrakeTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.BrakeTime.Header] : null,
                    HandbrakeTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.HandBrakeTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.HandBrakeTime.Header] : null,
                    InchingPedalTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.InchingPedalTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.InchingPedalTime.Header] : null,
                    DeadmanPedalTime = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.DeadManPedalTime.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.DeadManPedalTime.Header] : null,
                    WrongGearShifts = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.WrongGearShifts.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.WrongGearShifts.Header] : null,
                    GearTimeB2 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.GearBack2Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.GearBack2Time.Header] : null,
                    GearTimeB1 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.GearBack1Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.GearBack1Time.Header] : null,
                    GearTime0 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear0Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear0Time.Header] : null,
                    GearTime1 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear1Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear1Time.Header] : null,
                    GearTime2 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear2Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear2Time.Header] : null,
                    GearTime3 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear3Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear3Time.Header] : null,
                    GearTime4 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear4Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear4Time.Header] : null,
                    GearTime5 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear5Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear5Time.Header] : null,
                    GearTime6 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear6Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear6Time.Header] : null,
                    GearTime7 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear7Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear7Time.Header] : null,
                    GearTime8 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear8Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear8Time.Header] :null,
                    GearTime9 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear9Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear9Time.Header] : null,
                    GearTime10 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear10Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear10Time.Header] : null,
                    GearTime11 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear11Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear11Time.Header] : null,
                    GearTime12 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear12Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear12Time.Header] : null,
                    GearTime13 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear13Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear13Time.Header] :null,
                    GearTime14 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear14Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear14Time.Header] : null,
                    GearTime15 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear15Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear15Time.Header] : null,
                    GearTime16 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear16Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear16Time.Header] : null,
                    GearTime17 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear17Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear17Time.Header] : null,
                    GearTime18 = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.Gear18Time.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.Gear18Time.Header] : null,
                    FuelRate = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.FuelRate.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.FuelRate.Header] : null,
                    AccumulatedConsumption = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.AccumulatedConsumption.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.AccumulatedConsumption.Header] :null,
                    SnowVol = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.SnowVol.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.SnowVol.Header] : null,
                    MaxPitching = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.MaxPitching.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.MaxPitching.Header] : null,
                    MaxRolling = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.MaxRolling.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.MaxRolling.Header] : null,
                    SandGro = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.SandUnloadedInGround.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.SandUnloadedInGround.Header] : null,
                    SandDum = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.SandUnloadedInDumper.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.SandUnloadedInDumper.Header]: null,
                    RockGro = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.RockUnloadedInGround.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.RockUnloadedInGround.Header]: null,
                    RockDum = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.RockUnloadedInDumper.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.RockUnloadedInDumper.Header] : null,
                    MatCru = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.MaterialUnloadedInCrusher.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.MaterialUnloadedInCrusher.Header] : null,
                    CargosMoved = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.CargosMoved.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.CargosMoved.Header]:null,
                    LiftDisplacement = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.LiftTotalDisplacement.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.LiftTotalDisplacement.Header] : null,
                    WheelEulerAngle = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.DirectiveWheelEuler.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.DirectiveWheelEuler.Header] : null,
                    CollisionAccelerationAverage = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.CollisionAccelerationAverage.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.CollisionAccelerationAverage.Header] : null,
                    CruiseControlSpeed =  (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.CruiseSpeed.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.CruiseSpeed.Header] : null,
                    EngineIdle = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.EngineIdle.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.EngineIdle.Header] : null,
                    EngineInertia = (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.EngineInertia.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.EngineInertia.Header] : null,
                    BrakeInMovement =  (exerciseResults.Statistics.ContainsKey(TellaDor.Services.Statistics.StatisticId.BrakeInMovement.Header)) ? exerciseResults.Statistics[TellaDor.Services.Statistics.StatisticId.BrakeInMovement.Header] : null
                };

                // The event, infraction, goal, variable and cargo-cycle collections are attached
                // as given, with no null check or filtering.
                endRequestMessage.ExerciseResults.events = exerciseResults.Events;
                endRequestMessage.ExerciseResults.infractions = exerciseResults.Infractions;
                endRequestMessage.ExerciseResults.goals = exerciseResults.Goals;
                endRequestMessage.ExerciseResults.tmVariables = exerciseResults.TMVariables;
                endRequestMessage.ExerciseResults.cargoCycles = exerciseResults.CargoCycles;
            }

            Debug.Log(logTag + " InteropService End Exercise Request. Message --> " + endRequestMessage.ToString());

			// Extra types handed to the XML conversion so that entries of these four log types can
			// be written inside the message.
			Type[] inputPayLoadTypes = new Type[] { typeof(EfficiencyHistoryLog), typeof(EventHistoryLog), typeof(BreakdownHistoryLog), typeof(EnvironmentHistoryLog) };

            string message = XMLUtils.ConvertToString<SessionEndRequestMessage>(endRequestMessage, inputPayLoadTypes);

            if (!fakeExecution)
            {
                // Records SESSION_END as the operation type, so a timeout here reports that type's
                // code. The reply goes to SocratesEndSessionResponse.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_END);
                socratesSOAP soap = new socratesSOAP();
                soap.sendSOAPMessage(message, SocratesEndSessionResponse);
                Debug.Log(message);
            }
            else
            {
                Debug.Log("FAKES--------------------------------------");
                try
                {
                    SessionEndResponseMessage endResponseMessage;
                    // Fake mode reads SessionEndResponse.xml and uses the same builder as the real
                    // reply. Failures are only logged.
                    endResponseMessage = XMLUtils.ParseMessageFromFile<SessionEndResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionEndResponse.xml");

                    BuildAndSentEndSessionResponse(endResponseMessage);

                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

     
        private void SocratesBeginSessionResponse(string response)
        {
	        // Called with the raw reply string to BeginExercise's SOAP request.
	        Debug.Log("DLL Begin Exercise Response. Message -->  " + response);
            try
            {
            SessionBeginResponseMessage beginResponseMessage = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);
            Debug.Log(beginResponseMessage);
		    // The SessionID is stored before the ReturnCode is checked, so an error reply also
		    // replaces the context's SessionID with whatever it carries.
		    _context.SetVariableValue<string>("SessionID" , beginResponseMessage.SessionID);

            // int.Parse throws on a missing or non-numeric ReturnCode. Such a reply is reported
            // as an error result by the catch below.
            IInterOpResult interopResult = new BeginExerciseInteropResult(int.Parse(beginResponseMessage.ReturnCode), beginResponseMessage.ReturnMessage);
            // Only a code other than "0" sets the error code and error group 31. For "0", both
            // keep their constructor values.
            if (beginResponseMessage.ReturnCode != "0")
            {
                interopResult.ErrorCode = int.Parse(beginResponseMessage.ReturnCode);
                interopResult.ErrorGroup = 31;
            }

            SendNotification(interopResult);
            }
            catch (Exception ex)
            {
                // Same classification as the other handlers: code 3 for an
                // InvalidOperationException and 0 for anything else, both in group 31.
                int INTEROP_ERROR_CODE = (ex is System.InvalidOperationException) ? 3 : 0;
                IInterOpResult interopResult = new BeginExerciseInteropResult(INTEROP_ERROR_CODE, ex.GetType() + " " + ex.Message);
                interopResult.ErrorCode = INTEROP_ERROR_CODE;
                interopResult.ErrorGroup = 31;
                SendNotification(interopResult);
            }

            // Cleared after success or failure. Like the other session handlers, this one does not
            // check isOperationTimeout, so a late reply is still reported.
            isOperationInProgress = false;
        }

        private void BuildAndSentEndSessionResponse(SessionEndResponseMessage sessionEndMessage)
        {
            // Applies the same rule as the exercise-info builder: code 0 gives group 0, any other
            // parsed code gives group 31, and the end reply becomes the payload.
            IInterOpResult interopResult = new EndResult(int.Parse(sessionEndMessage.ReturnCode), sessionEndMessage.ReturnMessage);

            interopResult.ErrorCode = int.Parse(sessionEndMessage.ReturnCode);
            interopResult.ErrorGroup = (interopResult.ErrorCode == 0) ? 0 : 31;

            interopResult.PayLoad = sessionEndMessage;
            SendNotification(interopResult);

        }

        private void SocratesEndSessionResponse(string response)
        {
            Debug.Log("DLL End Exercise Response. Message --> " + response);

            // Parses the reply to EndExercise and hands it to the shared end-session builder.
            SessionEndResponseMessage endResponseMessage = XMLUtils.ParseMessage<SessionEndResponseMessage>(response);
            Debug.Log(endResponseMessage);

            BuildAndSentEndSessionResponse(endResponseMessage);

            // Clears the in-progress flag without checking isOperationTimeout, so a reply after a
            // timeout is still reported.
            isOperationInProgress = false;
        }

        #region Login Process

        public void CheckSystem()
        {
            // Not supported by this service; every call throws NotSupportedException.
            throw new NotSupportedException();
        }

        public void InitialLogin()
        {
            LoginRequest loginRequest = new LoginRequest();
            // Builds the simulator identity once. A null or empty serial number, HWID or IP is
            // replaced by a fixed placeholder, so the request never carries an empty identity
            // field. Because sm is shared with Login, these placeholders persist into later Login
            // calls.
            if (sm == null)
            {
                sm = ScriptableObject.CreateInstance<SimulatorInfo>();
                string sn = _context.CurrentSimulatorInfo.SerialNumber;
                sm.SerialNumber = string.IsNullOrEmpty(sn) ? "XXXX" : sn;
                string hwid = _context.CurrentSimulatorInfo.HWID;
                sm.HWID = string.IsNullOrEmpty(hwid) ? "YYYY" : hwid;
                string IP = _context.CurrentSimulatorInfo.IP;
                sm.IP = string.IsNullOrEmpty(IP) ? "0.0.0.0" : IP;
            }

            loginRequest.simInfo = sm;

            // Only simulator and product data are sent here; unlike Login, there is no
            // authentication type and no student or instructor data. GetValue is used instead of
            // TryGetValue.
            loginRequest.SWType = _configuration.GetValue("Product_Id");
            loginRequest.ProductType = _configuration.GetValue("Product_Key");
            // ConfirmedRegistration is passed through from the context as a string.
            loginRequest.ConfirmedRegistration = _context.GetVariableValue<string>("ConfirmedRegistration");

            string message = XMLUtils.ConvertToString<LoginRequest>(loginRequest);
            Debug.Log(ServiceName + String.Format("Initial Login Request [{0}]", message));

            if (!fakeExecution)
            {
                // Records LOGIN as the operation type; the reply goes to
                // HandleInitialLoginResponse.
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                socratesSOAP soap = new socratesSOAP();
                soap.sendSOAPMessage(message, HandleInitialLoginResponse);
            }
            else
            {
                Debug.Log("FAKES--------------------------------------");
                try
                {
                    LoginResponse loginResponse;
                    // Fake mode reads initialLoginResponse.xml and uses the same builder as a real
                    // reply.
                    loginResponse = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath() + "/initialLoginResponse.xml");

                    BuildAndSentInitialLoginInteropResult(loginResponse);

                }
                catch (Exception ex)
                {
                    // A fake-mode failure goes through the error resolver, and its text is
                    // formatted as "Error [group.code]", a newline, then the resolved message. For
                    // example, group 31 and code 3 give "Error [31.3]". The descriptor's
                    // MustInterrupExecution is passed on, and the result is built as a
                    // LoginInteropResult.
                    int INTEROP_ERROR_GROUP = 31;
                    int INTEROP_ERROR_CODE = 0;
                    if (ex is System.InvalidOperationException)
                    {
                        INTEROP_ERROR_CODE = 3;
                    }


                    ErrorDescriptor erd = _errorResolver.GetErrorDescriptor(INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, ex.Message);

                    IInterOpResult interopResult = new LoginInteropResult(INTEROP_ERROR_CODE, String.Format("Error [{0}.{1}] \n {2}", INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, erd.ErrorMessage), erd.MustInterrupExecution);

                    interopResult.ErrorCode = INTEROP_ERROR_CODE;
                    interopResult.ErrorGroup = INTEROP_ERROR_GROUP;

                    SendNotification(interopResult);
                }
            }
        }

        private void HandleInitialLoginResponse(string response)
        {
            // A reply that arrives after Tick reported a timeout is dropped here, so the caller
            // receives exactly one result for the attempt.
            if (!isOperationTimeout)
            {
                Debug.Log(ServiceName + String.Format("Initial Login Response [{0}]", response));
                try
                {
                    LoginResponse loginResponse = XMLUtils.ParseMessage<LoginResponse>(response);
                    Debug.Log(loginResponse);

                    BuildAndSentInitialLoginInteropResult(loginResponse);
                }
                catch (Exception ex)
                {
                    // Parse or build failures are classified as in the other handlers: group 31,
                    // with code 3 for an InvalidOperationException and 0 otherwise.
                    int INTEROP_ERROR_GROUP = 31;
                    int INTEROP_ERROR_CODE = 0;
                    if (ex is System.InvalidOperationException)
                    {
                        INTEROP_ERROR_CODE = 3;
                    }

                    IInterOpResult interopResult = new InitialLoginInteropResult(INTEROP_ERROR_CODE, ex.GetType() + " " + ex.Message, true);

                    interopResult.ErrorCode = INTEROP_ERROR_CODE;
                    interopResult.ErrorGroup = INTEROP_ERROR_GROUP;

                    SendNotification(interopResult);
                }
            }

            // The in-progress flag is cleared even when the reply was dropped because of a
            // timeout; Tick already cleared it when it reported the timeout.
            isOperationInProgress = false;
        }


        private void BuildAndSentInitialLoginInteropResult(LoginResponse lr)
        {
            // Same rule as the other builders: the parsed ReturnCode is the error code, and the
            // group is 0 for code 0 and 31 otherwise. The login reply becomes the payload.
            IInterOpResult interopResult = new InitialLoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage);
            interopResult.ErrorCode = int.Parse(lr.ReturnCode);
            interopResult.ErrorGroup = (interopResult.ErrorCode == 0) ? 0 : 31;
            interopResult.PayLoad = lr;

            SendNotification(interopResult);
        }


        private void BuildAndSentLogoutInteropResult(LogoutResponse lr)
        {
            // Same rule for logout replies: code 0 gives group 0 and any other code gives group
            // 31, with the logout reply as payload.
            IInterOpResult interopResult = new LogoutInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage);
            interopResult.ErrorCode = int.Parse(lr.ReturnCode);
            interopResult.ErrorGroup = (interopResult.ErrorCode == 0) ? 0 : 31;
            interopResult.PayLoad = lr;

            SendNotification(interopResult);
        }

        public void Login()
        {
            LoginRequest loginRequest = new LoginRequest();

            // If InitialLogin ran first, sm already holds its values, including any placeholders,
            // and this block is skipped. Otherwise the raw context values are copied, and they may
            // be empty.
            if (sm == null)
            {
                sm = ScriptableObject.CreateInstance<SimulatorInfo>();

                sm.SerialNumber = _context.CurrentSimulatorInfo.SerialNumber;
                sm.HWID = _context.CurrentSimulatorInfo.HWID;
                sm.IP = _context.CurrentSimulatorInfo.IP;
            }

            loginRequest.simInfo = sm;


            // Unlike InitialLogin, the full login sends the configured authentication type along
            // with the product values.
            loginRequest.AuthenticationType = _configuration.GetValue("AuthenticationType");
            loginRequest.SWType = _configuration.GetValue("Product_Id");
            loginRequest.ProductType = _configuration.GetValue("Product_Key");
            loginRequest.ConfirmedRegistration = _context.GetVariableValue<string>("ConfirmedRegistration");


            IStudent student = _context.CurrentStudent;
            IInstructor instructor = _context.CurrentInstructor;

            // Each person's fingerprint is sent in three encodings, next to CPF, email and CIP.
            // CurrentStudent and CurrentInstructor must be non-null here.
            loginRequest.StudentFingerprint         = student.FingerprintTextFIR;
            loginRequest.StudentBIO = student.FingerprintBase64JPG;
            loginRequest.StudentWSQ = student.FingerprintBase64WSQ;
            loginRequest.StudentCPF                 = student.CPF;
            loginRequest.StudentEmail               = student.Email;
            loginRequest.StudentCIP                 = student.CIP;

            loginRequest.InstructorFingerprint      = instructor.FingerprintTextFIR;
            loginRequest.InstructorBIO = instructor.FingerprintBase64JPG;
            loginRequest.InstructorWSQ = instructor.FingerprintBase64WSQ;
            loginRequest.InstructorCPF              = instructor.CPF;
            loginRequest.InstructorEmail            = instructor.Email;
            loginRequest.InstructorCIP              = instructor.CIP;

            String message = XMLUtils.ConvertToString<LoginRequest>(loginRequest);
            // Only the fact of the request is logged here, not the serialized message with its
            // fingerprint data.
            Debug.Log(ServiceName + " Login Request");

            if (!fakeExecution)
            {
                // Records LOGIN as the operation type; the reply goes to HandleLoginResponse.
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                socratesSOAP soap = new socratesSOAP();
                soap.sendSOAPMessage(message, HandleLoginResponse);
            }
            else
            {
                Debug.Log("FAKES--------------------------------------");
                try
                {
                    LoginResponse loginResponse;
                    // Fake mode reads loginResponse.xml. A failure is resolved through the error
                    // resolver and reported in group 31, as in InitialLogin.
                    loginResponse = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath() + "/loginResponse.xml");

                    BuildAndSentLoginInteropResult(loginResponse);

                }
                catch (Exception ex)
                {
                    int INTEROP_ERROR_GROUP = 31;
                    int INTEROP_ERROR_CODE = 0;
                    if (ex is System.InvalidOperationException)
                    {
                        INTEROP_ERROR_CODE = 3;
                    }


                    ErrorDescriptor erd = _errorResolver.GetErrorDescriptor(INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, ex.Message);

                    IInterOpResult interopResult = new LoginInteropResult(INTEROP_ERROR_CODE, String.Format("Error [{0}.{1}] \n {2}", INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, erd.ErrorMessage), erd.MustInterrupExecution);

                    interopResult.ErrorCode = INTEROP_ERROR_CODE;
                    interopResult.ErrorGroup = INTEROP_ERROR_GROUP;

                    SendNotification(interopResult);
                }
            }
        }

        private void HandleLoginResponse(string response)
        {
            // A reply arriving after a timeout is dropped, because Tick has already reported a
            // LOGIN_ERROR result.
            if (!isOperationTimeout)
            {
                Debug.Log(ServiceName + String.Format(" Login Response [{0}]", response));
                // The parse result is handed on unchanged. The builder turns a null reply into
                // code -99.
                LoginResponse loginResponse = XMLUtils.ParseMessage<LoginResponse>(response);
                Debug.Log(loginResponse);


                BuildAndSentLoginInteropResult(loginResponse);
            }

            isOperationInProgress = false;
        }

        private void BuildAndSentLoginInteropResult(LoginResponse lr)
        {
			LoginInteropResult interopResult = null;
			// A null reply becomes code -99 with the text "Error parsing response" and the third
			// constructor argument set to true. Otherwise the parsed ReturnCode is used.
			if (lr == null)
			{
				interopResult = new LoginInteropResult(-99, "Error parsing response", true);
			}
			else {
				interopResult = new LoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage);
			}
            interopResult.PayLoad = lr;
			Debug.Log(ServiceName + " response.GetReturnCode() == " + (lr == null ? null : lr.ReturnCode));
            // Code 0 means the login was accepted. A scheduled exercise selects LOGIN_SCHEDULED
            // and stores its ExerciseID in the context, where ExerciseInfoRequest and
            // BeginExercise read it; without one, the code is LOGIN_CONTINUE.
            if (interopResult.ReturnCode == 0)
            {

                Debug.Log(ServiceName + " Login confirmed");
                if (ObjectUtil.IsNotNull(lr.scheduledExercise))
                {
                    interopResult.loginCodes    = LOGIN_CODES.LOGIN_SCHEDULED;
                    _context.SetVariableValue<string>("ExerciseID", lr.scheduledExercise.ExerciseConfig.ExerciseID);
                }
                else
                {
                    interopResult.loginCodes = LOGIN_CODES.LOGIN_CONTINUE;
                }
            }
            else
            {
                // Any other code gives LOGIN_ERROR in group 31. The error code is -99 for a null
                // reply, or the parsed ReturnCode otherwise, so "12" becomes code 12 in group 31.
                Debug.LogError(ServiceName + "Error " + interopResult.ReturnCode.ToString() + ": " + interopResult.Message);
                interopResult.ErrorCode     = (lr == null) ? -99 : int.Parse(lr.ReturnCode);
                interopResult.ErrorGroup    = 31;
                interopResult.loginCodes    = LOGIN_CODES.LOGIN_ERROR;
            }

            SendNotification(interopResult);
        }

        public void Logout()
        {
            // The logout request is sent exactly as constructed; no field is set on it here.
            LogoutRequest logoutRequest = new LogoutRequest();

            String message = XMLUtils.ConvertToString<LogoutRequest>(logoutRequest);
            Debug.Log(ServiceName + String.Format( "Logout Request [{0}]", message));

            if (!fakeExecution)
            {
                // Records LOGOUT as the operation type; the reply goes to HandleLogoutResponse.
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGOUT);
                socratesSOAP soap = new socratesSOAP();
                soap.sendSOAPMessage(message, HandleLogoutResponse);
            }
            else
            {
                Debug.Log("FAKES--------------------------------------");
                try
                {
                    LogoutResponse logoutResponse;
                    // Fake mode reads logoutResponse.xml. A failure is resolved through the error
                    // resolver and reported in group 31, as in the login paths.
                    logoutResponse = XMLUtils.ParseMessageFromFile<LogoutResponse>(FileNamesPaths.GetFakesPath() + "/logoutResponse.xml");

                    BuildAndSentLogoutInteropResult(logoutResponse);

                }
                catch (Exception ex)
                {
                    int INTEROP_ERROR_GROUP = 31;
                    int INTEROP_ERROR_CODE = 0;
                    if (ex is System.InvalidOperationException)
                    {
                        INTEROP_ERROR_CODE = 3;
                    }


                    ErrorDescriptor erd = _errorResolver.GetErrorDescriptor(INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, ex.Message);

                    IInterOpResult interopResult = new LoginInteropResult(INTEROP_ERROR_CODE, String.Format("Error [{0}.{1}] \n {2}", INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, erd.ErrorMessage), erd.MustInterrupExecution);

                    interopResult.ErrorCode = INTEROP_ERROR_CODE;
                    interopResult.ErrorGroup = INTEROP_ERROR_GROUP;

                    SendNotification(interopResult);
                }
            }
        }

        private void HandleLogoutResponse(string response)
        {
            if (!isOperationTimeout)
            {
                Debug.Log(ServiceName + String.Format( "Logout Response [{0}]", response));
                // The reply text is only logged and never parsed. Any reply that arrives before a
                // timeout is reported as success: code "0", an empty message, and group 0.
                LogoutResponse logoutResponse = new LogoutResponse();

                logoutResponse.ReturnCode = "0";
                logoutResponse.ReturnMessage = String.Empty;

                Debug.Log(ServiceName + logoutResponse);

                BuildAndSentLogoutInteropResult(logoutResponse);
            }

            isOperationInProgress = false;
        }


        #endregion

        public void SendUserPhoto(IStudent student)
        {
            // Not supported by this service; every call throws NotSupportedException.
            throw new NotSupportedException();
        }

        #region IService implementation

        private bool _IsServiceReady;
        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
            private set { _IsServiceReady = value; }
        }

        public void GlobalInitialization()
        {
            // Only the first call marks the service ready and raises OnServiceReady. Later calls
            // do nothing, so subscribers see the event at most once.
            if (!IsServiceReady)
            {
                IsServiceReady = true;
                if (OnServiceReady != null) OnServiceReady(this);
            }
        }

        /// <summary>
        /// Registration is accepted and ignored; the argument is not used.
        /// </summary>
        public void Register(WS ws)
        { 
        }

        public string ServiceName
        {
            get
            {
                return SERVICE_NAME;
            }
        }

        #endregion

        #region Mecanismo de notificación
        private void SendNotification(IInterOpResult result)
        {
            // Raises OnInteropResult synchronously on the calling thread. With no subscriber, the
            // result is dropped.
            if (OnInteropResult != null) OnInteropResult(result);
        }
        #endregion

        #region Zenject

        /// <summary>
        /// Zenject calls [Inject] methods after it fills the injected fields, so _configuration is
        /// available here.
        /// </summary>
        [Inject]
        private void OnDependenciesResolved()
        {

            // Only the exact string "0" turns real sends off. Any other value leaves SOAP calls
            // and timeout tracking active.
            fakeExecution = _configuration.GetValue("Configuration_EnableWebservices") == "0";

            // If the timeout is not configured, a warning is logged and operationsTimeOut keeps
            // whatever TryGetValue wrote to it.
            if (!_configuration.TryGetValue("Configuration_WebserviceTimeOut", out operationsTimeOut))
            {
                Debug.LogWarning(String.Format("{0} No está configurada la variable {1}", this, "Configuration_WebserviceTimeOut"));
            }
        }
        private void RegisterExecution(INTEROP_EXECUTION_TYPE type)
        {
            // Called only before real sends. It clears the timeout flag so replies to the new send
            // are accepted, and it records the start time and the operation type that Tick
            // reports.
            isOperationInProgress = true;
            isOperationTimeout = false;
            lastOperationTimeStamp = Time.time;
            lastOperationType = type;
        }
        /// <summary>
        /// Zenject calls Tick once per frame for ITickable bindings. Elapsed time is checked only
        /// while a send is in progress.
        /// </summary>
        public void Tick()
        {
            if (isOperationInProgress)
            {
                // The comparison is strictly greater-than. With a timeout of 30 and a send at
                // Time.time 100, a frame at 130 does nothing and a frame at 130.02 reports the
                // timeout. Clearing the in-progress flag below makes it fire only once.
                if ((Time.time - lastOperationTimeStamp) > this.operationsTimeOut)
                {
                    isOperationTimeout = true;
                    isOperationInProgress = false;
 
                    int INTEROP_ERROR_GROUP = 31;
                    // The timeout code is the operation type's enum value in group 31. For every
                    // type, including session operations, the result is a LoginInteropResult
                    // marked LOGIN_ERROR, with the resolver's message for "Timeout".
                    int INTEROP_ERROR_CODE = (int)lastOperationType;

                    ErrorDescriptor erd = _errorResolver.GetErrorDescriptor(INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, "Timeout");

                    LoginInteropResult interopResult =
                        new LoginInteropResult(
                            INTEROP_ERROR_CODE,
                            String.Format("Error [{0}.{1}] \n {2}", INTEROP_ERROR_GROUP, INTEROP_ERROR_CODE, erd.ErrorMessage),
                            erd.MustInterrupExecution
                        );

                    interopResult.ErrorCode = INTEROP_ERROR_CODE;
                    interopResult.ErrorGroup = INTEROP_ERROR_GROUP;
                    interopResult.loginCodes = LOGIN_CODES.LOGIN_ERROR;

                    SendNotification(interopResult);
                }

            }
        }
        #endregion
        #region IDisposable implementation
        /// <summary>
        /// This class holds no resources, so disposal does nothing.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}

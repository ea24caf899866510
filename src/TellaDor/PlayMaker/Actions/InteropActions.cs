/*
 * PlayMaker actions that start an interop service operation (login, logout, or uploading the
 * student photo) or load a training manager exercise file, then choose the next FSM event from the
 * outcome. Each interop operation subscribes a one-shot handler to OnInteropResult before calling
 * the service, and the handler unsubscribes itself first. Login and logout store the chosen event
 * in the inherited nextEvent field, while the photo upload raises its events directly. On failure,
 * a popup description is written to an FSM object variable. Login also copies student and session
 * data into the context service and builds free-practice screen data.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.HUD;
using TellaDor.Services.TrainingManager;
using Zenject;

#pragma warning disable 0649
namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Interop")]
	public class LoginAction : InteropFsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]	
        
        public FsmInt loginResultCode;
        public FsmString loginGroupErrorCode;
        public FsmString loginErrorCode;
        public FsmString loginResultMessage;
        
        /// <summary>
        /// Every login result handled selects one of these three events.
        /// </summary>
        public FsmEvent SuccessEvent;
        public FsmEvent LoginErrorEvent;
        public FsmEvent ScheduledEvent;
		/// <summary>
		/// LoginResponse receives free-practice screen data on success; LoginError receives popup
		/// data on failure.
		/// </summary>
		public FsmObject LoginResponse;
        public FsmObject LoginError;

        /// <summary>
        /// Holds the template of the first product exercise. The result handler picks it, and
        /// OnUpdate wraps it into an exercise configuration.
        /// </summary>
        ExerciseTemplate _template;

        FreePracticeScreenData fpsd;

        readonly string logTag = typeof(LoginAction).ToString();
        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: " + "LoginAction");
            // The screen data is created before the request so that the result handler can fill
            // its exercise lists.
            fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.Login();
        }

        public override void OnUpdate()
        {
            // Runs only after the result handler has chosen nextEvent. The outputs are rewritten
            // on each update until the inherited nextEventFired flag is set, and they are written
            // before base.OnUpdate runs.
            if (nextEvent != null)
            {
                if (!nextEventFired)
                {
                    // The error path also covers a clean return code when the login code selected
                    // LoginErrorEvent. HasToInterrupt gives a popup with no buttons; otherwise the
                    // popup has one button.
                    if (storedResult.ReturnCode != 0 || nextEvent == LoginErrorEvent)
                    {
                        this.loginGroupErrorCode.Value = this.storedResult.ErrorGroup.ToString();
                        this.loginErrorCode.Value = this.storedResult.ErrorCode.ToString();

                        PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();

                        popupData.buttons = storedResult.HasToInterrupt ? 0 : 1;
                        popupData.message = storedResult.Message;
                        popupData.title = "Error";

                        LoginError.Value = popupData;
                        
                    }
                    else
                    {
                        IExerciseConfiguration config = new ExerciseConfiguration(_template);
                        fpsd.ExerciseConfiguration = config;
                        LoginResponse.Value = fpsd;
                    }
                }
            }
           
            base.OnUpdate();
        }

        void HandleOnInteropResult(IInterOpResult result)
        {
            // Unsubscribing first makes the handler one-shot for this request.
            InteropService.OnInteropResult -= HandleOnInteropResult;
            storedResult = result;
            LoginInteropResult realResult = result as LoginInteropResult;
            loginResultCode.Value = result.ReturnCode;
            loginResultMessage.Value = result.Message;

            //SuccessFull
            if (realResult.ErrorCode == 0 && realResult.ErrorGroup == 0 && loginResultCode.Value == 0)
            {
                // Reached only when the error code, error group and return code are all zero. Any
                // nonzero value goes to LoginErrorEvent below.
                LoginResponse loginResponse = (LoginResponse)(realResult.PayLoad);
                
                if (ObjectUtil.IsNotNull(loginResponse.StudentProfile))
                {
           
                    // With either CIP or CPF filled, the whole profile is cloned into the current
                    // student. With both empty, only the ID is copied.
                    if (loginResponse.StudentProfile.CIP != "" || loginResponse.StudentProfile.CPF != "")
                    {
                        BaseStudent.CloneStudent(ContextService.CurrentStudent, loginResponse.StudentProfile);
                    }

                    else
                    {
                        ContextService.CurrentStudent.ID = loginResponse.StudentProfile.ID;
                    }
                    
                 
                
                }

                // The null-conditional stores a null name when the response has no profile.
                ContextService.SetVariableValue<string>("StudentName", loginResponse.StudentProfile?.Name);
                

                if (ObjectUtil.IsNotNull(loginResponse.SessionID))
                {
                    ContextService.SetVariableValue<string>("SessionID", loginResponse.SessionID);
                }

                fpsd.Exercises = loginResponse.exercises;
                fpsd.FreeExercise = loginResponse.freeExercise;
                ContextService.SetVariableValue<string>("Tokens", loginResponse.PpuTokens);
                ContextService.SetVariableValue<string>("CenterName", loginResponse.CenterProfile?.CenterName);
            
                // An exercise exists when there is a free exercise, or a scheduled exercise with a
                // non-null ExerciseConfig. The property pattern also rejects a null
                // scheduledExercise.
                if (loginResponse.freeExercise != null || loginResponse.scheduledExercise is{ExerciseConfig:{}}) 
                {
                    // The login code picks the event. Continue clears ProgrammedExercise, and
                    // error leaves it untouched. Scheduled fills the scheduled values and sets the
                    // flag from whether the config has a session ID. Any other code logs a warning
                    // and continues.
                    switch (realResult.loginCodes)
                    {
                        case LOGIN_CODES.LOGIN_CONTINUE: nextEvent = SuccessEvent;

                            ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
                            break;
                        case LOGIN_CODES.LOGIN_ERROR: nextEvent = LoginErrorEvent;
                            break;
                        case LOGIN_CODES.LOGIN_SCHEDULED: 
                            FillScheduledValues(loginResponse.scheduledExercise.ExerciseConfig);
                            nextEvent = ScheduledEvent;
                            if (ObjectUtil.IsNotNull(loginResponse.scheduledExercise.ExerciseConfig.SessionID))
                            {
                                ContextService.SetVariableValue<bool>("ProgrammedExercise", true);
                            }
                            else
                            {
                                ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
                            }
                            
                            break;
                        default: Debug.LogWarning(logTag + " Estado [" + realResult.loginCodes + "] no definido para la salida. Sale por Continue"); nextEvent = SuccessEvent; break;
                    }

                    // Both branches take the template of the first product exercise, which
                    // OnUpdate's success path uses later.
                    _template = Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
                }
                else
                {
                    Debug.LogWarning(logTag + " Login sin ejercicio. Sale por Continue");
                    nextEvent = SuccessEvent;
                    ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
                    _template = Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
                }
            }
            //servererror
            else
            {
                // On failure, no context value or screen data is written; OnUpdate builds the
                // error popup.
                nextEvent = LoginErrorEvent;
            }
        }
    }

    [ActionCategory("JALTALOR Interop")]
    public class LogoutAction : InteropFsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        readonly string logTag = typeof(LogoutAction).ToString();

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: " + "LogoutAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.Logout();
        }

        /// <summary>
        /// Success chooses eventContinue. Failure writes a popup into the FSM object variable named
        /// like storeInteropResultsIn and chooses eventError. In both cases the event is only
        /// recorded in nextEvent here.
        /// </summary>
        void HandleOnInteropResult(IInterOpResult result)
        {
            InteropService.OnInteropResult -= HandleOnInteropResult;
            if (result.Success)
            {
                Debug.Log(logTag + " Operation LogoutAction successfull");
                Debug.Log(logTag + " Raise " + eventContinue.Name);
                nextEvent = eventContinue;
            }
            else
            {
                Debug.LogError(logTag + " Operation LogoutAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name);

                PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
                popupData.buttons = result.HasToInterrupt ? 0 : 1;
                popupData.message = result.Message;
                popupData.title = "Error";

                // The variable is looked up by name in this FSM, so storeInteropResultsIn must
                // name one of its object variables.
                FsmObject popupFSM = Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name);
                popupFSM.Value = popupData;
                nextEvent = eventError;
            }
        }
    }

    [ActionCategory("JALTALOR Interop")]
    public class SavePictureAction : InteropFsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        readonly string logTag = typeof(SavePictureAction).ToString();
        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: " + "SavePictureAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.SendUserPhoto(ContextService.CurrentStudent);
        }
        
        /// <summary>
        /// Unlike login and logout, this handler raises events directly instead of going through
        /// nextEvent.
        /// </summary>
        void HandleOnInteropResult(IInterOpResult result)
        {
            InteropService.OnInteropResult -= HandleOnInteropResult;
            if (result.Success)
            {
                Debug.Log(logTag + " Operation SavePictureAction successfull");
                Debug.Log(logTag + " Raise " + eventContinue.Name);
                Fsm.Event(eventContinue);
            }
            else
            {
                Debug.LogError(logTag + " Operation SavePictureAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name); 
                FsmObject popupFSM = Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name);
                // The popup comes from the result's own ToPopupData conversion rather than being
                // built here.
                popupFSM.Value = result.ToPopupData();
                Fsm.Event(eventError);
            }
        }
    }

    public class TMExerciseFileDirectLoadAction : InteropFsmStateAction
    {
        [Inject]
        ITrainingManagerGlobalService TrainingManagerGlobalService;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfirmation;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfiguration;
       
        public FsmObject ExerciseInfo;
       
        /// <summary>
        /// No service event is awaited here; nextEvent is set before the method returns.
        /// </summary>
        public override void ExecuteInteropOperation()
        {
            Debug.Log("Loading training manager exercise");

            // Sets the ExerciseType context flag to true before loading the file whose path is
            // stored under TMFilePath.
            ContextService.SetVariableValue<bool>("ExerciseType", true); ;

            string pathExercise = ContextService.GetVariableValue<string>("TMFilePath");

            IExerciseTemplate exerciseTemplate = TrainingManagerGlobalService.LoadExercise(pathExercise);

            ContextService.SetVariableValue<string>("TMVersion", exerciseTemplate.TrainingManagerExercise.Version);

            // A template whose parameters each have at most one value needs no choices and goes
            // straight to confirmation. Any parameter with several values sends it to
            // configuration. Example: value counts 1 and 1 confirm, 1 and 3 configure, and no
            // parameters at all confirm.
            if(!exerciseTemplate.Parameters.Any(x => x.values.Length > 1))
            {
                FillValuesFromTrainingManagerExercise(exerciseTemplate);
                nextEvent = eventSendToConfirmation;
            }
            else
            {
                // For the configuration screen, the template is wrapped in a configuration inside
                // new free-practice screen data.
                IExerciseConfiguration exerciseConfig = new ExerciseConfiguration(exerciseTemplate);
                FreePracticeScreenData freepracticeScreenData = ScriptableObject.CreateInstance<FreePracticeScreenData>();
                freepracticeScreenData.ExerciseConfiguration = exerciseConfig;
                ExerciseInfo.Value = freepracticeScreenData;
                nextEvent = eventSendToConfiguration;
            }
        }
    }
}

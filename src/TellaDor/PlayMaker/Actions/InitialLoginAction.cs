/*
 * Runs the initial login through the interop service and routes the flow to login, logout, main
 * menu, confirmation or an error popup. The callback records the message, copies student, session,
 * token and center data into the context, and chooses the event. The next update builds either the
 * error popup or screen data configured from the first product exercise's template. The base class
 * then fires the event once.
 */
using TellaDor.HUD;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Interop")]
    public class InitialLoginAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(InitialLoginAction).ToString();
        /// <summary>
        /// These default return codes are editable per action. They are checked before Success, so
        /// either one wins even when the result reports success.
        /// </summary>
        public int AskForLoginCode = 106;
        public int ErrorLogoutCode = 77;
        [UIHint(UIHint.Variable)] public FsmInt responseResult;
        [UIHint(UIHint.Variable)] public FsmEvent eventSendToLogin;
        [UIHint(UIHint.Variable)] public FsmEvent eventSendToMainMenu;
        [UIHint(UIHint.Variable)] public FsmEvent eventSendToConfirmation;
        [UIHint(UIHint.Variable)] public FsmEvent eventError;
        [UIHint(UIHint.Variable)] public FsmEvent eventSendToLogout;

        public FsmObject LoginResponse;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;
        public FsmString loginResultMessage;

        private IInterOpResult lastInteropResult;
        private FreePracticeScreenData fpsd;

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: InitialLoginAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            // Reset to "0" on each entry, before the request goes out.
            ContextService.SetVariableValue("ConfirmedRegistration", "0");
            InteropService.InitialLogin();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Fresh screen data per entry. The callback fills its exercise lists and OnUpdate
            // publishes it.
            fpsd = (FreePracticeScreenData) ScriptableObject.CreateInstance(typeof(FreePracticeScreenData));
        }

        public override void OnUpdate()
        {
            if (nextEvent != null && !nextEventFired)
            {
                if (nextEvent == eventError)
                {
                    var popupResult = (PopUpData) ScriptableObject.CreateInstance(typeof(PopUpData));
                    popupResult.title = "Error";
                    popupResult.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";

                    Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popupResult;
                }
                else
                {
                    // Every non-error route publishes the screen data, including login and logout.
                    // On those two routes the callback has not filled the exercise lists.
                    IExerciseConfiguration exerciseConfiguration = new ExerciseConfiguration(Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]]);
                    fpsd.ExerciseConfiguration = exerciseConfiguration;
                    LoginResponse.Value = fpsd;
                }
            }

            base.OnUpdate();
        }

        private void HandleOnInteropResult(IInterOpResult result)
        {
            InteropService.OnInteropResult -= HandleOnInteropResult;
            lastInteropResult = result;

            // Written for every result, whichever route follows.
            loginResultMessage.Value = result.Message;

            if (result.ReturnCode == AskForLoginCode)
            {
                Debug.Log(logTag + string.Format(" Return code == AskForLoginCode [{0}]", AskForLoginCode));
                Debug.Log(logTag + " Raise " + eventSendToLogin.Name);
                nextEvent = eventSendToLogin;
            }
            else if (result.ReturnCode == ErrorLogoutCode)
            {
                Debug.LogError(logTag + string.Format(" Return code == ErrorLogoutCode [{0}]", ErrorLogoutCode));
                Debug.LogError(logTag + " Raise " + eventSendToLogout.Name);
                nextEvent = eventSendToLogout;
            }
            else if (result.Success)
            {

                Debug.Log(logTag + " Operation InitialLoginAction successfull");
                // A successful result is expected to carry a LoginResponse.
                var login = result.PayLoad as LoginResponse;

                // Profile, session and context data are copied only when there is a free exercise,
                // or a scheduled exercise with a config. Otherwise the flow goes to the main menu
                // with ProgrammedExercise set to false.
                if (login.freeExercise != null || (login.scheduledExercise != null && login.scheduledExercise.ExerciseConfig != null))
                {
                    if (ObjectUtil.IsNotNull(login.StudentProfile))
                    {
                        // When CIP or CPF differs from the empty string, the current student and
                        // the profile are both handed to BaseStudent.CloneStudent. When both are
                        // empty strings, only the profile's ID is copied to the current student.
                        if (login.StudentProfile.CIP != "" || login.StudentProfile.CPF != "")
                            BaseStudent.CloneStudent(ContextService.CurrentStudent, login.StudentProfile);
                        else
                            ContextService.CurrentStudent.ID = login.StudentProfile.ID;
                    }

                    // With no profile, the null-conditional stores a null name.
                    ContextService.SetVariableValue("StudentName", login.StudentProfile?.Name);


                    if (ObjectUtil.IsNotNull(login.SessionID))
                        ContextService.SetVariableValue("SessionID", login.SessionID);

                    fpsd.Exercises = login.exercises;
                    fpsd.FreeExercise = login.freeExercise;


                    ContextService.SetVariableValue("Tokens", login.PpuTokens);


                    //center info
                    ContextService.SetVariableValue("CenterName", login.CenterProfile?.CenterName);

                    if (login.scheduledExercise != null && login.scheduledExercise.ExerciseConfig != null)
                    {
                        // The scheduled values go into the context before the flow is routed to
                        // confirmation.
                        FillScheduledValues(login.scheduledExercise.ExerciseConfig);

                        #region ScheduleId
                        // A SessionID on the scheduled config marks the exercise as programmed.
                        if (ObjectUtil.IsNotNull(login.scheduledExercise.ExerciseConfig.SessionID))//ProgrammedExercise
                            ContextService.SetVariableValue("ProgrammedExercise", true);
                        else
                            ContextService.SetVariableValue("ProgrammedExercise", false);
                        #endregion

                        nextEvent = eventSendToConfirmation;
                    }
                    else
                    {
                        ContextService.SetVariableValue("ProgrammedExercise", false);
                        nextEvent = eventSendToMainMenu;
                    }
                }
                else
                {
                    ContextService.SetVariableValue("ProgrammedExercise", false);
                    nextEvent = eventSendToMainMenu;
                }
            }
            else
            {
                Debug.LogError(logTag + " Operation InitialLoginAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name);
                nextEvent = eventError;
            }
        }
    }
}

/*
 * Asks the interop service for the current exercise's information and sends the flow to
 * confirmation, configuration, a training-manager download error or a generic error. Most of the
 * work happens in the callback. For a teaching plan it loads a template from the training-manager
 * file path, narrows each parameter's values to those the first product exercise supports, and
 * picks the route. Otherwise it writes the scheduled values into the context. The next update
 * builds an error popup, or publishes the configuration and the infraction and point data, before
 * the base class fires the event once.
 */
using TellaDor.HUD;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;
using System.Linq;
using TellaDor.Configuration;
using ModestTree;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Interop")]
    public class ExerciseInfoAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(ExerciseInfoAction).ToString();
        /// <summary>
        /// This default is editable per action. A failed result whose ReturnCode equals it raises
        /// eventDownloadTMError instead of eventError.
        /// </summary>
        public int DownloadTMErrorCode = 502;
        [UIHint(UIHint.Variable)] public FsmEvent eventSendToConfirmation;
        [UIHint(UIHint.Variable)] public FsmEvent eventSendToConfiguration;
        [UIHint(UIHint.Variable)] public FsmEvent eventError;
        [UIHint(UIHint.Variable)] public FsmEvent eventDownloadTMError;
        public FsmObject ExerciseMultivalueResponse;

        private ExerciseInfoResponse _exerciseInfoResponse;

        public FsmBool IsTeachingPlan;

        /// <summary>
        /// True when, after narrowing, some template parameter still offers more than one value. It
        /// decides whether OnUpdate publishes the screen data.
        /// </summary>
        private bool multivalueParams;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        [Inject] private ITrainingManagerGlobalService TrainingManagerService;
        
        private IInterOpResult lastInteropResult;
        private FreePracticeScreenData fpsd;
        private IExerciseTemplate template;

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: ExerciseInfoAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.ExerciseInfoRequest();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Each entry gets fresh screen data. It is created after base.OnEnter has issued the
            // request, but it is read only in OnUpdate.
            fpsd = (FreePracticeScreenData) ScriptableObject.CreateInstance(typeof(FreePracticeScreenData));
        }

        public override void OnUpdate()
        {
            if (nextEvent != null && !nextEventFired)
            {
                // Both error events share one popup. Its message comes from lastInteropResult,
                // which the callback may have overwritten with a more specific reason.
                if (nextEvent == eventError || nextEvent == eventDownloadTMError)
                {
                    var popupResult = (PopUpData) ScriptableObject.CreateInstance(typeof(PopUpData));
                    popupResult.title = "Error";
                    popupResult.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";

                    Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popupResult;
                }
                else
                {
                    if (IsTeachingPlan.Value)
                    {
                        try
                        {
                            // The configuration is built from the narrowed template, so each
                            // parameter's value is the first supported value picked in the
                            // callback.
                            IExerciseConfiguration exerciseConfiguration = new ExerciseConfiguration(template);
                            fpsd.ExerciseConfiguration = exerciseConfiguration;

                            // The screen data is published whenever some parameter still has a
                            // choice, whichever of the two events was picked.
                            if (multivalueParams)
                            {
                                ExerciseMultivalueResponse.Value = fpsd;
                            }
                        }
                        catch (System.Exception exception)
                        {
                            // A failure here swaps the chosen event for eventError before the base
                            // call fires it. It writes its own popup because the error branch
                            // above was not taken.
                            var popupResult = (PopUpData) ScriptableObject.CreateInstance(typeof(PopUpData));
                            popupResult.title = "Error";
                            popupResult.message = "Could not find TMFilePath: " + _exerciseInfoResponse.TMFilePath;

                            Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popupResult;

                            Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                            Debug.LogError(logTag + " Info: " + exception.Message);
                            nextEvent = eventError;
                        }
                    }

                    // These two assignments run for every non-error event, including when the
                    // catch above has just switched to eventError.
                    ContextService.ExerciseInfractions = _exerciseInfoResponse.Infractions;
                    ContextService.ExercisePoints = _exerciseInfoResponse.ExercisePoints;
                }
            }

            // This must come last: it marks the event as fired, so the block above runs in one
            // update only.
            base.OnUpdate();
        }


        private void HandleOnInteropResult(IInterOpResult result)
        {
            InteropService.OnInteropResult -= HandleOnInteropResult;
            lastInteropResult = result;

            if (result.Success)
            {
                Debug.Log(logTag + " Operation ExerciseInfoAction successfull");
                // A successful result is expected to carry an ExerciseInfoResponse; the cast
                // throws for any other payload.
                _exerciseInfoResponse = (ExerciseInfoResponse) result.PayLoad;
                
                IsTeachingPlan .Value = _exerciseInfoResponse.ExerciseType.Equals(ExerciseType.TEACHING_PLAN);
                ContextService.SetVariableValue("ExerciseType", IsTeachingPlan.Value);
                
                // Not a teaching plan: the scheduled config goes into the context, and the flow
                // goes straight to confirmation.
                if (IsTeachingPlan.Value == false)
                {
                    if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ExerciseConfig))
                    {
                        FillScheduledValues(_exerciseInfoResponse.ExerciseConfig);
                        nextEvent = eventSendToConfirmation;
                    }
                    else
                    {
                        Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                        Debug.LogError(logTag + " Info: ExerciseConfig null");
                        nextEvent = eventError;
                    }
                }
                else
                {
                    // A teaching plan needs both the config and a non-empty training-manager file
                    // path.
                    if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ExerciseConfig) && !ObjectUtil.IsNull(_exerciseInfoResponse.TMFilePath) && !_exerciseInfoResponse.TMFilePath.IsEmpty())
                    {

                        #region DOWNLOAD THE TRAINING MANAGER
                        try
                        {
                            template = TrainingManagerService.LoadExercise(_exerciseInfoResponse.TMFilePath);
                            ContextService.SetVariableValue("TMVersion", template.TrainingManagerExercise.Version);
                        }
                        catch (System.Exception e)
                        {
                            // Copying the exception text into lastInteropResult makes the error
                            // popup show it.
                            lastInteropResult.Message = e.Message;
                            Debug.LogError(logTag + e.Message);

                            nextEvent = eventError;
                            return;
                        }
                        #endregion

                        // Only the first product exercise's template decides what is supported.
                        // Every key in it must exist in the loaded template, or the flow stops
                        // with an error.
                        foreach (Param param in Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]].Parameters)
                        {
                            // If the loaded template lacks any supported key, the flow stops. Keys
                            // that exist only in the loaded template are left untouched.
                            var templateParam = template.Parameters.FirstOrDefault(x => x.key == param.key);
                            if (templateParam == null)
                            {
                                lastInteropResult.Message = "Unsupported exercise";
                                Debug.LogError(logTag + lastInteropResult.Message);
                                nextEvent = eventError;
                                return;
                            }
                            // Intersect keeps the supported list's order and drops duplicates, so
                            // the first surviving value becomes the default. For example,
                            // supported A,B,C against loaded C,B leaves B,C, and the value is B.
                            // If no value is left, the flow stops with an error.
                            templateParam.values = param.values.Intersect(templateParam.values).ToArray();
                            if (templateParam.values.Length < 1)
                            {
                                lastInteropResult.Message = "Unsupported exercise";
                                Debug.LogError(logTag + lastInteropResult.Message);
                                nextEvent = eventError;
                                return;
                            }
                            templateParam.value = templateParam.values[0];
                        }


                        multivalueParams = template.Parameters.Any(x => x.values.Length > 1);

                        #region MULTIVALUE CONFIGURATION / CONFIRMATION NODE
                        // && binds before ||. The flow goes to confirmation when the exercise is
                        // marked as scheduled, or when no parameter has more than one value; the
                        // template's chosen values then go into the context. Otherwise the user
                        // still has choices and goes to configuration.
                        if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ScheduledExercise) && _exerciseInfoResponse.ScheduledExercise.Equals(ExerciseScheduleStatus.IS_EXERCISE_SCHEDULED) || !template.Parameters.Any(x => x.values.Length > 1))
                        {
                            FillValuesFromTrainingManagerExercise(template);
                            nextEvent = eventSendToConfirmation;
                        }
                        else
                        {
                            nextEvent = eventSendToConfiguration;
                        }
                        #endregion
                    }
                    else
                    {
                        Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                        Debug.LogError(logTag + " Info: ExerciseConfig or TMFilePath null");
                        nextEvent = eventError;
                    }
                }
            }
            else
            {
                // This check applies only to failed results; any other failure raises eventError.
                if (result.ReturnCode == DownloadTMErrorCode)
                {
                    Debug.LogError(logTag + string.Format(" Return code == DownloadTMErrorCode [ {0} ]", DownloadTMErrorCode));
                    Debug.LogError(logTag + " Raise " + eventDownloadTMError.Name);
                    nextEvent = eventDownloadTMError;
                    return;
                }

                Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name);
                nextEvent = eventError;
            }
        }
    }
}

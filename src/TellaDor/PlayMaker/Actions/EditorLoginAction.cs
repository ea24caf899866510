/*
 * Produces a login response locally, with no interop service call. It builds a
 * FreePracticeScreenData whose exercise configuration comes from the template of the first product
 * exercise, stores it in LoginResponse, and always queues SuccessEvent.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Interop;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class EditorLoginAction : InteropFsmStateAction
    {
        #region Public Fields

        private readonly string logTag = StringUtils.RemoveNamespaceFromClassName(typeof(EditorLoginAction).ToString());

        public FsmEvent SuccessEvent;

        public FsmObject LoginResponse;

        #endregion Public Fields

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: LoginAction");

            FreePracticeScreenData exerciseScreenData = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            // Only the first entry of ProductExercises is used, as the key into
            // ExerciseTemplatesDB.
            IExerciseConfiguration configuration = new ExerciseConfiguration(Configuration.ExerciseTemplatesDB[this.Configuration.ProductExercises[0]]);

            exerciseScreenData.ExerciseConfiguration = configuration;
            LoginResponse.Value = exerciseScreenData;

            nextEvent = SuccessEvent;
        }
    }
}

/*
 * A HUD button that represents one exercise. ApplyData copies an Exercise into exerciseData and
 * sets which icons show. On select it publishes exerciseData. When its FSM event is sent, it
 * stores the exercise ID in the context variable ExerciseID.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using static TellaDor.Exercises;
using TellaDor.Services;
using Zenject;
using UnityEngine;
using System;
using TMPro;

namespace TellaDor.HUD
{
    public class HButtonExerciseAction : HFsmEventButton
    {
        #region services
        [Inject]
        private IContextService _contextService;
        #endregion

        [SerializeField]
        protected ExerciseInfo exerciseData;

        #region private
        protected override void SendData(PlayMakerFSM playMakerFsm)
        {
            // Stored in the shared context rather than an FSM variable, so any service reading
            // ExerciseID sees it.
            _contextService.SetVariableValue<string>("ExerciseID", exerciseData.ID);
        }

        public override void ProcessOnSelect()
        {
            eventHUB.Publish<ExerciseInfo>(exerciseData);
        }

        public override void ApplyData(object data)
        {
            // Non-Exercise data throws on the cast; null returns without touching the button.
            Exercise exerciseItem = (Exercise)data;
            if (exerciseItem == null)return;

            exerciseData.Name.text = exerciseItem.Name;
            exerciseData.ID = exerciseItem.ID;
            exerciseData.Description = exerciseItem.Description;

            // Type "0" hides the type icon; no branch here enables it again.
            if (exerciseItem.Type.Equals("0"))
            {
                exerciseData.Type.enabled = false;
            }

            // int.Parse throws for non-numeric text. Example: "3" shows the passed icon, "0" the
            // not-passed icon, and "-1" or null hides both.
            if (ObjectUtil.IsNotNull(exerciseItem.Calification) && int.Parse(exerciseItem.Calification) >=0)
            {
                exerciseData.PassedCalification.enabled = int.Parse(exerciseItem.Calification) > 0;
                exerciseData.NoPassedCalification.enabled = !exerciseData.PassedCalification.enabled;
            }
            else
            {
                exerciseData.PassedCalification.enabled = false;
                exerciseData.NoPassedCalification.enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Static, hiding Object.ToString; returns the full type name.
        /// </summary>
        new public static string ToString()
        {
            return typeof(HButtonExerciseAction).ToString();
        }
        #region private

        protected override void SetValues() {  }
        #endregion
    }
}

/*
 * A HUD button for accepting an exercise. On click it saves the attached exercise parameters, if
 * any, then runs the base click handling. Its title is localized from the description data. On
 * select, that data is published on the event hub for other HUD parts.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HButtonAcceptExerciseAction : HFsmEventButton
    {

        /// <summary>
        /// Almacena el componente de parámetros del ejercicio. Estos parámetros 
        /// se mostrarán en los campos de configuración del HUD
        /// </summary>
        [HideInInspector]
        public AbstractParametersHComponent ExerciseParametersComponent;


        [SerializeField]
        protected ButtonDescriptionInfo buttonDescriptionData;

        public override void ProcessOnClick()
        {
            // Null means no parameters are shown, so there is nothing to save.
            if (ExerciseParametersComponent != null)
            {
                // Saving comes before base.ProcessOnClick, so the parameters are stored before the
                // base click handling runs.
                ExerciseParametersComponent.SaveParameters();
            }
            base.ProcessOnClick();
        }

        #region private
        protected override void SetValues()
        {
            if (ObjectUtil.IsNotNull(ButtonTitle))
            {
                // Title holds a localization key, not display text.
                ButtonTitle.text = _localization.Get(buttonDescriptionData.Title);
            }
        }
        public override void ProcessOnSelect()
        {
            eventHUB.Publish<ButtonDescriptionInfo>(buttonDescriptionData);
        }
        #endregion

    }
}

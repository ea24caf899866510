/*
 * Shows a parameter title that cannot be cycled. ApplyData reads the data as a localization key
 * string, sets the localized title, and names the GameObject "Param_" plus that title. The
 * ParentComponent setter records whether the parent can store parameters and logs when it cannot.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ExerciseParamHUnselectableButton : HSelectionButton
    {
        
        protected bool _canStoreParams;

        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        // Current selection of Exercise Teaching Plan
        private ExerciseParam currentParameter;
        private ExerciseParamValue currentParameterValue;
        private int currentParamIndex;

        private AbstractHComponent _ParentComponent;

        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }

            set
            {
                this._ParentComponent = value;

                this._storeParams = value as ICanStoreParameters;

                this._canStoreParams = this._storeParams != null;

                if (!this._canStoreParams)
                {
                    Debug.Log("HWID_ExerciseParamHUnselectableButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }

        public override void ApplyData(object data)
        {          
            // Data that is not a string becomes null through the as cast and is passed on to the
            // localization lookup as is.
            string param = data as string;

            ButtonTitle.text =_localization.Get(param);

            name = "Param_" + ButtonTitle.text;
        }

        /// <summary>
        /// Hides the inherited ToString for calls made through the class name; returns the full
        /// type name, "TellaDor.HUD.HWID_ExerciseParamHUnselectableButton".
        /// </summary>
        public static new string ToString()
        {
            return typeof(HWID_ExerciseParamHUnselectableButton).ToString();
        }

        /// <summary>
        /// Refresh requests are ignored.
        /// </summary>
        public override void RefreshData(object data)
        {
        }
    }
}

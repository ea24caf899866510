/*
 * Shows one results row at one of two menu levels, chosen by the type passed to ApplyData. A
 * ResultsParam gives a top-level row showing its title, its value (or "0") and an HTML colour on
 * both labels. A ResultsParamValue gives a second-level row whose value is localized, prefixed
 * with "x" outside three categories. Select publishes the object for the current level; a click on
 * a top-level row with values publishes the parameter and then its Values array.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ResultsParameterHSelectionButton : HSelectionButton
    {
        [Inject]
        protected IContextService _context;             

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        // Current selection of Exercise Teaching Plan
        private ResultsParam _currentParameter;
        private ResultsParamValue _currentParameterValue;
       
        /// <summary>
        /// Records which kind of data the last ApplyData call bound; ProcessOnSelect and
        /// ProcessOnClick branch on it.
        /// </summary>
        private bool _menuLevel2;

        private AbstractHComponent _ParentComponent;

        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }

            set
            {
                _ParentComponent = value;
            }
        }

        /// <summary>
        /// Null is logged; any other type that is neither ResultsParam nor ResultsParamValue is
        /// ignored and leaves the previous state in place.
        /// </summary>
        public override void ApplyData(object data)
        {
            if (data == null)
            {
                Debug.LogError(logTag + "Component HWID_ResultsParameterHSelectionButton doesn't support data type [null]");
                return;
            }
            if (data is ResultsParam)
            {
                _menuLevel2 = false;
                ResultsParam param = data as ResultsParam;

                SetValue(param);
                return;
            }
            if (data is ResultsParamValue)
            {
                _menuLevel2 = true;
                ResultsParamValue param = data as ResultsParamValue;

                SetValues(param);
            }
        }

        public override void ProcessOnSelect()
        {
            if (_menuLevel2)
            {
                eventHUB.Publish(_currentParameterValue);
                return;
            }
            eventHUB.Publish(_currentParameter);
        }

        public override void ProcessOnClick()
        {
            // Only the top level opens the next one, and only when the parameter has values; its
            // parameter is announced first. Second-level entries do nothing on click.
            if (!_menuLevel2)
            {
                if (_currentParameter.Values.Length != 0)
                {
                    eventHUB.Publish(_currentParameter);
                    eventHUB.Publish(_currentParameter.Values);
                }

            }
        }

        protected void SetValue(ResultsParam td)
        {
            _currentParameter = td;

            ButtonTitle.text = _localization.Get(_currentParameter.Title);

            name = "Param_" + ButtonTitle.text;

            if (ObjectUtil.IsNotNull(_currentParameter.value))
            {
                SelectionValueLabel.text = _currentParameter.value;
            }
            else
            {
                SelectionValueLabel.text = "0";
            }      
                      
            Color color;
            // Accepts HTML colour strings such as "#FF0000" or "red"; the returned success flag is
            // not checked before the colour is applied.
            ColorUtility.TryParseHtmlString(_currentParameter.Color ,out color);

            ButtonTitle.color = color;
            SelectionValueLabel.color = color;
        }

        protected void SetValues(ResultsParamValue td)
        {
            _currentParameterValue = td;

            ButtonTitle.text = _localization.Get(_currentParameterValue.Title);

            name = "Param_" + ButtonTitle.text;

            // For example, a value key V in category "OBJECTIVES" shows Get(V), while the same key
            // in any other category, or with no category, shows "x" followed by Get(V), such as
            // "x3".
            if (ObjectUtil.IsNotNull(_currentParameterValue.Category)
                && (_currentParameterValue.Category.Equals("RESULTS_STATISTICS")
                    || _currentParameterValue.Category.Equals("OBJECTIVES")
                    || _currentParameterValue.Category.Equals("TM_VARIABLES")))
            {
                SelectionValueLabel.text = _localization.Get(_currentParameterValue.Value);
            }
            else
            {
                SelectionValueLabel.text = "x" + _localization.Get(_currentParameterValue.Value);
            }
        }

        /// <summary>
        /// Called through the class name, returns
        /// "TellaDor.HUD.HWID_ResultsParameterHSelectionButton".
        /// </summary>
        public new static string ToString()
        {
            return typeof(HWID_ResultsParameterHSelectionButton).ToString();
        }

        /// <summary>
        /// Refresh requests are ignored.
        /// </summary>
        public override void RefreshData(object data)
        {
        }
    }
}

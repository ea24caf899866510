/*
 * Shows an exercise parameter on a horizontal selector with two selections: the parameter's value,
 * bound by ApplyData and cycled with left and right moves, and an option, bound by RefreshData.
 * Values go into the parent's parameter store under the parameter's Alias, or under its key when
 * Alias is empty, while option values go under the option's key. SetValues and
 * SetCurrentParamValue publish on the event hub; SetExerciseParam takes a path that updates the
 * label and the store without publishing. A parameter with a single value is shown without "< >"
 * brackets, and the arrows leave it unchanged. Select publishes the parameter plus its value or a
 * "-1" copy; click publishes the button itself.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ExerciseParameterHSelectionButton : HSelectionButton
    {
        [Inject]
        protected IContextService _context;

        [Inject]
        private IConfiguration _configuration;

        protected bool _canStoreParams;

        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        // Current selection of Exercise Teaching Plan
        private TellaDor.Configuration.ExerciseParam currentParameter;
        private TellaDor.Configuration.ExerciseParamValue currentParameterValue;
        /// <summary>
        /// True when the bound parameter has exactly one value; it drops the "&lt; &gt;" brackets
        /// and makes the arrow clicks no-ops.
        /// </summary>
        private bool currentParameterUniqueValue;
        private int currentParamIndex;

        // Current selection of option
        private TellaDor.Configuration.ExerciseParam currentOption;
        /// <summary>
        /// Filled by SetOptions, which also points currentParameter at the same object, so after
        /// RefreshData the arrows cycle through the option's values.
        /// </summary>
        private TellaDor.Configuration.ExerciseParamValue currentOptionValue;
        private bool currentOptionUniqueValue;
        /// <summary>
        /// Index into the option's Values; RefreshData resets it to 0 before SetOptions reads it.
        /// </summary>
        private int currentOptionIndex;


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
                    Debug.Log("HWID_ExerciseParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }

        /// <summary>
        /// Empty Values is only logged; SetValues still runs and shows "-" with an empty string
        /// stored.
        /// </summary>
        public override void ApplyData(object data)
        {
            TellaDor.Configuration.ExerciseParam param = data as TellaDor.Configuration.ExerciseParam;

            if (param == null)
            {
                Debug.LogError(logTag + "Component HWID_ExerciseParameterHSelectionButton doesn't support data type [" + data.GetType().ToString() + "]");
                return;
            }

            if (param.Values == null || param.Values.Length == 0)
            {
                Debug.LogError(logTag + "No Param Values");
            }

            currentParamIndex = 0;

            SetValues(param);
        }

        /// <summary>
        /// Mirrors ApplyData but resets the option index and goes through SetOptions, which
        /// publishes only the RefreshParamValues it builds, not the ExerciseParam.
        /// </summary>
        public override void RefreshData(object data)
        {
            TellaDor.Configuration.ExerciseParam param = data as TellaDor.Configuration.ExerciseParam;

            if (param == null)
            {
                Debug.LogError(logTag + "Component HWID_ExerciseParameterHSelectionButton doesn't support data type [" + data.GetType().ToString() + "]");
                return;
            }

            if (param.Values == null || param.Values.Length == 0)
            {
                Debug.LogError(logTag + "No Param Values");
            }

            currentOptionIndex = 0;

            SetOptions(param);
        }

        public override void ProcessOnSelect()
        {
            eventHUB.Publish(currentParameter);
            if (this._storeParams != null)
            {
                // The store key is Alias unless it is null or empty, in which case key is used:
                // Alias "" with key "K" looks up "K". Nothing beyond the parameter is published
                // until a value is stored and a current value exists.
                if (this._storeParams.GetParameter(
                string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias) != null &&
                currentParameterValue != null)
                {
                    // The stored object is compared with the current value's Value through Equals,
                    // so only an exact match republishes the real value.
                    if (this._storeParams.GetParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias).Equals(this.currentParameterValue.Value))
                    {
                        eventHUB.Publish(currentParameterValue);
                    }
                    else
                    {
                        // A mismatch publishes a copy of the value marked with "-1".
                        ExerciseParamValue mismatchValue = currentParameterValue.Clone();
                        mismatchValue.Value = "-1";
                        eventHUB.Publish(mismatchValue);
                    }
                }
            }
        }

        /// <summary>
        /// Publishes this button instance itself rather than its parameter or value.
        /// </summary>
        public override void ProcessOnClick()
        {
            eventHUB.Publish(this);
        }

        /// <summary>
        /// Writes any key and value straight to the store; the call is dropped when the parent has
        /// no store.
        /// </summary>
        public void SetParamValue(string key, string value)
        {
            if (_storeParams != null)
            {
                _storeParams.StoreParameter(key, value);
            }
        }

        public void SetExerciseParam(ExerciseParam p)
        {
            SetValuesWithoutPublish(p);
        }

        /// <summary>
        /// Same steps as SetValues, except that it resets currentParamIndex to 0 itself and
        /// publishes neither the parameter nor its value.
        /// </summary>
        protected void SetValuesWithoutPublish(ExerciseParam td)
        {
            currentParameter = td;

            ButtonTitle.text = _localization.Get(currentParameter.Title);

            name = "Param_" + ButtonTitle.text;
            currentParamIndex = 0;
            if (td.Values.Length != 0)
            {
                currentParameterValue = td.Values[currentParamIndex];
                currentParameterUniqueValue = td.Values.Length == 1;
                SetCurrentParamValueWithoutPublish(currentParameterValue);
            }
            else
            {
                SelectionValueLabel.text = "-";
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                }
            }
        }

        private void SetCurrentParamValueWithoutPublish(ExerciseParamValue currentTP)
        {
            if (currentTP != null)
            {
                // With several values the label reads "< X >"; with one it reads just "X", where X
                // is the localized ShowValueAs.
                SelectionValueLabel.text = (currentParameterUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentParameterUniqueValue ? string.Empty : " >");

                if (this._storeParams != null)
                {
                    this._storeParams.StoreParameter(
                        string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias,
                        currentTP.Value);
                    // As in SetCurrentParamValue, currentParameterValue is updated only when a
                    // store exists.
                    this.currentParameterValue = currentTP;
                }
            }
        }

        /// <summary>
        /// Uses the caller's currentParamIndex: ApplyData sets it to 0, but ForceParamPublication
        /// keeps whatever index is current.
        /// </summary>
        protected void SetValues(TellaDor.Configuration.ExerciseParam td)
        {
            currentParameter = td;

            eventHUB.Publish(currentParameter);

            ButtonTitle.text = _localization.Get(currentParameter.Title);

            name = "Param_" + ButtonTitle.text;
            if (td.Values.Length != 0)
            {
                currentParameterValue = td.Values[currentParamIndex];
                currentParameterUniqueValue = td.Values.Length == 1;
                SetCurrentParamValue(currentParameterValue);
            }
            else
            {
                SelectionValueLabel.text = "-";
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                }
            }
        }

        /// <summary>
        /// Re-runs the publishing path for the given parameter, including the parameter publication
        /// and the first-step value store.
        /// </summary>
        public void ForceParamPublication(ExerciseParam exerciseParam)
        {
            SetValues(exerciseParam);
        }

        private void SetCurrentParamValue(ExerciseParamValue currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = (currentParameterUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentParameterUniqueValue ? string.Empty : " >");

                //En español de Mexico, el peso del vehiculo se debe cambiar a toneladas, solo para México.
                string prodModel;
                _configuration.TryGetValue("Configuration_ProductModel", out prodModel);

                string lang;
                _configuration.TryGetValue("Configuration_Language", out lang);

                // The override applies only when all of these hold: a store exists, VEHICLE_TYPE
                // is stored and equals "RIGID_TRUCK_2_AXES" (case-sensitive), the value ID is
                // "chargetype", the product model is "st", and the language is "es-mx" (those
                // three in any case). Only the label changes; the stored value is still
                // currentTP.Value.
                if(_storeParams != null && ObjectUtil.IsNotNull(_storeParams.GetParameter("VEHICLE_TYPE")) && currentTP.ID.ToLower().Equals("chargetype") && prodModel.ToLower().Equals("st") && 
                    lang.ToLower().Equals("es-mx") && _storeParams.GetParameter("VEHICLE_TYPE").Equals("RIGID_TRUCK_2_AXES"))
                {
                    SelectionValueLabel.text =  _localization.Get("locution_0624");
                }

                if (this._storeParams != null)
                {
                    this._storeParams.StoreParameter(
                        string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias,
                        currentTP.Value);
                    this.currentParameterValue = currentTP;

                }
                // In case any step requires updating this data whenever the selection changes
                eventHUB.Publish(currentTP);
            }
        }

        /// <summary>
        /// Does nothing at all when ButtonTitle is null.
        /// </summary>
        protected void SetOptions(TellaDor.Configuration.ExerciseParam td)
        {
            if (ButtonTitle != null)
            { 
                currentParameter = currentOption = td;

                ButtonTitle.text = _localization.Get(currentOption.Title);

                name = "Param_" + ButtonTitle.text;

                if (td.Values.Length != 0)
                {
                    currentOptionValue = td.Values[currentOptionIndex];

                    currentOptionUniqueValue = td.Values.Length == 1;
                    // Copies the option value's fields into a new RefreshParamValues and passes
                    // that on; it is later assigned to both ExerciseParamValue fields, so it must
                    // be assignable to that type.
                    SetCurrentOptionValue(new RefreshParamValues(
                        currentOptionValue.ID, 
                        currentOptionValue.Title, 
                        currentOptionValue.Description,
                        currentOptionValue.Value, 
                        currentOptionValue.ShowValueAs,
                        currentOptionValue.Icon,
                        currentOptionValue.MiniIcon,
                        currentOptionValue.Atlas,
                        currentOptionValue.AdditionalInfo,
                        currentOptionValue.HeadBackground));
                }
                else
                {
                    SelectionValueLabel.text = "-";
                    if (_storeParams != null)
                    {
                        _storeParams.StoreParameter(
                            string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias,
                            string.Empty);
                    }
                }
            }
        }

        private void SetCurrentOptionValue(RefreshParamValues currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = (currentOptionUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentOptionUniqueValue ? string.Empty : " >");

                if (this._storeParams != null)
                {
                    // Options are stored under the option's key only; the Alias is not consulted
                    // here, unlike for parameter values.
                    this._storeParams.StoreParameter(
                        currentOption.key,
                        currentTP.Value);
                    // Both fields now refer to the RefreshParamValues copy, so a later
                    // ProcessOnSelect compares and publishes this copy.
                    this.currentParameterValue = this.currentOptionValue = currentTP;

                }

                eventHUB.Publish(currentTP);
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    LeftArrowClick();
                    break;

                case MoveDirection.Right:
                    RightArrowClick();
                    break;

                case MoveDirection.Up:

                case MoveDirection.Down:

                default:
                    break;
            }
        }

        private ExerciseParamValue NextTeachingPlan()
        {
            if (currentParameter.Values.Length != 0)
            { 
                // Wraps forward: with 4 values, index 3 becomes (3 + 1) % 4 = 0.
                var index = (this.currentParamIndex + 1) % this.currentParameter.Values.Length;
                currentParamIndex = index;
                return this.currentParameter.Values[index];
            }
            return null;
        }

        private ExerciseParamValue PreviousTeachingPlan()
        {
            if (currentParameter.Values.Length != 0)
            {
                // Adding Length keeps the index non-negative: with 4 values, index 0 becomes (0 -
                // 1 + 4) % 4 = 3.
                var index = (this.currentParamIndex - 1 + this.currentParameter.Values.Length) % this.currentParameter.Values.Length;
                currentParamIndex = index;
                return this.currentParameter.Values[index];
            }
            return null;
        }

        public virtual void LeftArrowClick()
        {
            // Besides the enabled and active checks, a single-valued parameter blocks the move;
            // RightArrowClick has the same guard.
            if (this.enabled && HUDTools.GetActive(this.gameObject) && !this.currentParameterUniqueValue)
            {
                SetCurrentParamValue(this.PreviousTeachingPlan());
            }
        }

        public virtual void RightArrowClick()
        {
            if (this.enabled && HUDTools.GetActive(this.gameObject) && !this.currentParameterUniqueValue)
            {
                SetCurrentParamValue(this.NextTeachingPlan());
            }
        }

        /// <summary>
        /// Called through the class name, returns
        /// "TellaDor.HUD.HWID_ExerciseParameterHSelectionButton".
        /// </summary>
        public new static string ToString()
        {
            return typeof(HWID_ExerciseParameterHSelectionButton).ToString();
        }
    }
}

/*
 * Shows one configuration parameter on a horizontal selector and lets the user step through its
 * values with left and right moves. ApplyData resets the value index and hands the parameter to
 * SetValues, which publishes it on the event hub, sets the localized title and the GameObject
 * name, and shows the first value. Each value change writes the value to the parent's parameter
 * store, when the parent implements ICanStoreParameters, and publishes it. On select it
 * republishes the parameter and either the current value or a "-1" copy. On click it acts on the
 * parameter's ButtonAction string.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ConfigurationParameterHSelectionButton : HSelectionButton
    {
        [Inject]
        protected IContextService _context; 

        [Inject]
        private ICoroutineService coroutineService;

        [Inject]
        private IConfiguration configuration;

        /// <summary>
        /// Factory that supplies the simulator FSM GameObject; Initialize reads it once.
        /// </summary>
        [Inject]
        private FsmFactory playmakerFSMGameObject;

        /// <summary>
        /// Used only by ButtonAction "2".
        /// </summary>
        [Inject]
        private ITrainingManagerGlobalService _trainingManagerService;

        /// <summary>
        /// Set only by the ParentComponent setter, together with _storeParams; true exactly when
        /// the parent implements ICanStoreParameters.
        /// </summary>
        protected bool _canStoreParams;

        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;
        
        /// <summary>
        /// Resolved in Initialize; receives "Exit" before the app is closed by ButtonAction "0".
        /// </summary>
        private PlayMakerFSM simFSM;

        // Current selection of Exercise Teaching Plan
        private TellaDor.Configuration.ConfigurationParam currentParameter;
        private TellaDor.Configuration.ConfigurationParamValue currentParameterValue;
        /// <summary>
        /// Index into currentParameter.Values of the shown value; ApplyData resets it to 0 and
        /// Next/PreviousTeachingPlan wrap it around the array.
        /// </summary>
        private int currentParamIndex;

        private AbstractHComponent _ParentComponent;

        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }

            // A null parent, or one that is not an ICanStoreParameters, leaves _storeParams null,
            // so values are still shown and published but never stored.
            set
            {
                this._ParentComponent = value;

                this._storeParams = value as ICanStoreParameters;

                this._canStoreParams = this._storeParams != null;

                if (!this._canStoreParams)
                {
                    Debug.Log("HWID_ConfigurationParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }

        public ConfigurationParamValue CurrentParameterValue
        {
            get
            {
                return currentParameterValue;
            }
        }

        public ConfigurationParam CurrentParameter
        {
            get
            {
                return currentParameter;
            }
        }

        /// <summary>
        /// Zenject calls [Inject] methods after it fills the [Inject] fields, so
        /// playmakerFSMGameObject is already set here.
        /// </summary>
        [Inject]
        protected void Initialize()
        {
            GameObject simFsmObject = playmakerFSMGameObject.GetSimulatorFsm();
            simFSM = simFsmObject.GetComponent<PlayMakerFSM>();
        }

        public override void ApplyData(object data)
        {
            ConfigurationParam param = data as ConfigurationParam;

            if (param == null)
            {
                Debug.LogError(logTag + "Component HWID_ConfigurationParameterHSelectionButton doesn't support data type [" + data.GetType().ToString() + "]");
                return;
            }

            // Rebinding starts at the first value, not at the index left over from the previous
            // parameter.
            currentParamIndex = 0;          
             
            SetValues(param);

        }
        public override void ProcessOnSelect()
        {
            eventHUB.Publish(currentParameter);
            // The first value is republished only when it matches what the parent has stored.
            // Otherwise a copy of it marked with "-1" is published.
            if (this._storeParams != null && this._storeParams.GetParameter(this.currentParameter.key) != null
                && currentParameter.Values != null && currentParameter.Values.Length != 0)
            {
                if (this._storeParams.GetParameter(this.currentParameter.key).Equals(this.currentParameterValue.Value))
                {
                    eventHUB.Publish(currentParameterValue);
                }
                else
                {
                    // The clone is published so that currentParameterValue itself keeps its real
                    // Value; only the copy carries "-1".
                    ConfigurationParamValue mismatchValue = currentParameterValue.Clone();
                    mismatchValue.Value = "-1";
                    eventHUB.Publish(mismatchValue);
                }
            }
        }

        /// <summary>
        /// A null or empty ButtonAction does nothing. "0" sends "Exit" to the simulator FSM when
        /// one exists and then calls AppQuit.CloseApp with the app root, the parameter's Path and
        /// its Argument. "2" calls SelectTMFile on the training manager. "1" and any other value do
        /// nothing.
        /// </summary>
        public override void ProcessOnClick()
        {
            if(currentParameter.ButtonAction != null && !currentParameter.ButtonAction.Equals(string.Empty))
            {
                switch (currentParameter.ButtonAction)
                {
                    case "0":
                        if (ObjectUtil.IsNotNull(simFSM))
                        {
                            simFSM.SendEvent("Exit");
                        }
                        AppQuit.CloseApp(coroutineService, AppQuit.AppRoot(), currentParameter.Path, currentParameter.Argument);
                        break;

                    case "1":
                        break;

                    case "2":
                        _trainingManagerService.SelectTMFile();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads currentParamIndex, so callers set it first (ApplyData sets 0). The GameObject name
        /// is "Param_" plus the localized title: a title that localizes to "Speed" gives
        /// "Param_Speed".
        /// </summary>
        protected void SetValues(ConfigurationParam td)
        {
            currentParameter = td;
            
            eventHUB.Publish(currentParameter);

            ButtonTitle.text = _localization.Get(currentParameter.Title);

            name = "Param_" + ButtonTitle.text;
            // With null or empty Values the label is not touched and currentParameterValue keeps
            // its previous object.
            if (currentParameter.Values != null)
            {
                if (currentParameter.Values.Length != 0)
                {
                    currentParameterValue = td.Values[currentParamIndex];
                    SetCurrentParamValue(currentParameterValue);
                }
            }                
            
            
        }

        /// <summary>
        /// A null value, which Next/PreviousTeachingPlan return for empty Values, changes nothing.
        /// Without a store, only the label and the publication change; currentParameterValue is not
        /// updated, although currentParamIndex has already moved.
        /// </summary>
        private void SetCurrentParamValue(ConfigurationParamValue currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = "< " + _localization.Get(currentTP.ShowValueAs) + " >";

                if (this._storeParams != null)
                {
                    this._storeParams.StoreParameter(currentParameter.key, currentTP.Value);
                    this.currentParameterValue = currentTP;
                }

                // In case any step requires updating this data whenever the selection changes
                eventHUB.Publish(currentTP);
            }
        }

        /// <summary>
        /// Left maps to the previous value and Right to the next; Up and Down fall through to
        /// default and are ignored here.
        /// </summary>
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

        private ConfigurationParamValue NextTeachingPlan()
        {
            if (currentParameter.Values == null || currentParameter.Values.Length == 0)
            {
                return null;
            }
            // Wraps forward: with 3 values, index 2 becomes (2 + 1) % 3 = 0.
            var index = (this.currentParamIndex + 1) % this.currentParameter.Values.Length;
            currentParamIndex = index;
            return this.currentParameter.Values[index];
        }

        private ConfigurationParamValue PreviousTeachingPlan()
        {
            if (currentParameter.Values == null || currentParameter.Values.Length == 0)
            {
                return null;
            }
            // Adding Length keeps the result non-negative: with 3 values, index 0 becomes (0 - 1 +
            // 3) % 3 = 2, whereas C# would give -1 for (0 - 1) % 3.
            var index = (this.currentParamIndex - 1 + this.currentParameter.Values.Length) % this.currentParameter.Values.Length;
            currentParamIndex = index;
            return this.currentParameter.Values[index];
        }

        /// <summary>
        /// Ignored while the component is disabled or HUDTools.GetActive returns false for its
        /// GameObject; RightArrowClick has the same guard.
        /// </summary>
        public virtual void LeftArrowClick()
        {
            if (this.enabled && HUDTools.GetActive(this.gameObject))
            {
                SetCurrentParamValue(this.PreviousTeachingPlan());
            }
        }

        public virtual void RightArrowClick()
        {
            if (this.enabled && HUDTools.GetActive(this.gameObject))
            {
                SetCurrentParamValue(this.NextTeachingPlan());
            }
        }

        /// <summary>
        /// Refresh requests are ignored; only ApplyData changes the shown parameter.
        /// </summary>
        public override void RefreshData(object data)
        {
        }
    }
}

/*
 * Builds a round gauge: a needle driven by a NeedleHandler, value labels and separator ticks
 * cloned from templates around the arc, and an optional target sector. Initialization order
 * matters: GetSerializedSetting fills _valueMax for CreateNeedle, CalculateLabels fills the counts
 * CreateLabels loops over, and CreateLabels computes _sectorAngle, which the target handler later
 * reads. The simulation overload also listens for driver targets, while the instructor overload
 * works from telemetry only. CheckState recolours every cloned label and tick, and OnDestroy
 * removes the target subscription and closes the needle handler.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TellaDor.Services;
using static TellaDor.Services.DriverTargetService;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public abstract class DashboardHandler : MonoBehaviour
    {
        /// <summary>
        /// Must already hold this gauge's settings when InitializeComponent runs; nothing in this
        /// class assigns it.
        /// </summary>
        protected VehicleSerializedSettings.Settings _dashboardSettings;
        protected HDES_Dashboard _dashboardDescriptor;
        protected VehicleDatabase.UserVehicleHelper _userVehicleHelper;

        protected NeedleHandler _needleHandler;

        protected TargetKey _targetKey;

        private int _labelAmount = 10;
        private int _totalLabelAmount = 10;

        private float _value;
        protected int _valueMax;
        protected float _sectorAngle;
        /// <summary>
        /// Divisor for target values, matching CreateLabels storing _sectorAngle as degrees per
        /// 1000 value units.
        /// </summary>
        protected float _percentage = 1000;

        private List<Text> _textLabelTemplate = new List<Text>();
        private List<Image> _imageLabelTemplate = new List<Image>();
        private List<Image> _imageseparatorTemplate = new List<Image>();

        private int _separatorsCount;
        /// <summary>
        /// Last colour mode applied; it starts false, so a first request for false changes nothing
        /// and the clones keep their template colour.
        /// </summary>
        private bool _lastOn;
        private IDriverTargetService _driverTargetService;

        protected abstract void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simulation);

        /// <summary>
        /// The service is stored only when the descriptor has a target, which tells OnDestroy
        /// whether to unsubscribe; the target graphic stays hidden until a matching target arrives.
        /// </summary>
        public virtual void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {   
            GetSerializedSetting();
            _needleHandler = new NeedleHandler(5f, dataBusService, coroutineService);
            var needle = CreateNeedle();
            OverwriteAndRegisterNeedle(needle, Mode.Simulation);

            CalculateLabels();
            CreateLabels();
            if (_dashboardDescriptor._hasTarget)
            {
                driverTargetService.OnTargetChange += DriverTargetServiceOnTargetChange;
                _driverTargetService = driverTargetService;
                _dashboardDescriptor.TargetTransform.gameObject.SetActive(false);
            }
        }

        public virtual void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            GetSerializedSetting();
            _needleHandler = new NeedleHandler(5f, telemetryService, coroutineService);
            var needle = CreateNeedle();
            OverwriteAndRegisterNeedle(needle, Mode.Instructor);

            CalculateLabels();
            CreateLabels();
        }

        private AbstractHComponentDescriptor.Needle CreateNeedle()
        {
            // Maps values 0.._valueMax onto the rotation range from ZeroValueAngle to
            // MaxValueAngle.
            var needle = new AbstractHComponentDescriptor.Needle()
            {
                Pivot = _dashboardDescriptor._needleTransform,
                Velocity = _dashboardSettings.NeedleVelocity,
                MinValue = 0,
                MaxValue = _valueMax,
                MinValueRotation = _dashboardSettings.ZeroValueAngle,
                MaxValueRotation = _dashboardSettings.MaxValueAngle
            };
            return needle;
        }

        public virtual void GetSerializedSetting()
        {
            _valueMax = _dashboardSettings.ValueMax;
        }

        /// <summary>
        /// Example with ZeroValueAngle 120 and _sectorAngle 2000 (2 degrees per unit): a range
        /// 20..60 starts at 40 degrees, so the target turns to 120 + 90 - 40 = 170; the 80-degree
        /// span sets fillAmount 80/360 ≈ 0.22 and the lower marker turns to 170 - 80 = 90. Events
        /// for other keys are ignored, and a value that is not a RangeTargetValue makes the cast
        /// throw.
        /// </summary>
        public void DriverTargetServiceOnTargetChange(TargetKey targettype, ITargetValue targetvalue)
        {
            if (!targettype.Equals(_targetKey))
                return;
            RangeTargetValue value = (RangeTargetValue)targetvalue;
            _dashboardDescriptor.TargetTransform.gameObject.SetActive(true);
            float minpercentage = value.MinValue / _percentage;
            float maxpercentage = value.MaxValue / _percentage;
            float sectorangle = _sectorAngle * minpercentage;
            var eulerAngles = _dashboardDescriptor.TargetTransform.eulerAngles;
            eulerAngles.z = _dashboardSettings.ZeroValueAngle + 90 - sectorangle;
            _dashboardDescriptor.TargetTransform.SetPositionAndRotation(_dashboardDescriptor.TargetTransform.position, Quaternion.Euler(eulerAngles));

            sectorangle = _sectorAngle * (maxpercentage - minpercentage);
            _dashboardDescriptor.TargetTransform.GetComponent<Image>().fillAmount = sectorangle / 360;
            eulerAngles.z = eulerAngles.z - sectorangle;
            _dashboardDescriptor.TargetDownTransform.SetPositionAndRotation(_dashboardDescriptor.TargetDownTransform.position, Quaternion.Euler(eulerAngles));
        }

        public void CalculateLabels()
        {
            _dashboardDescriptor._valueLabelTemplateTransform.gameObject.SetActive(false);
            _dashboardDescriptor._separatorsTemplateTransform.gameObject.SetActive(false);

            // Integer divisions truncate. Example: ValueMax 120, ValueRange 20, SeparatorsRange 5
            // give 6 labelled steps, 3 ticks between labels and 6 + 6*3 = 24 intervals; a zero
            // ValueRange or SeparatorsRange throws DivideByZeroException.
            _labelAmount = _valueMax / _dashboardSettings.ValueRange;
            int separatorsLength = _dashboardSettings.ValueRange / _dashboardSettings.SeparatorsRange;
            _separatorsCount = separatorsLength - 1;
            _totalLabelAmount = _labelAmount + _labelAmount * _separatorsCount;
        }

        public void CreateLabels()
        {
            float totalAngle = _dashboardSettings.ZeroValueAngle - _dashboardSettings.MaxValueAngle;
            var sectorangle = 0f;
            bool first = false;
            int counter = 0;
            // Places _totalLabelAmount + 1 marks; a label when counter is 0 or has passed
            // _separatorsCount, a tick otherwise. With 24 intervals and 3 ticks, labels fall on i
            // = 0, 4, ..., 24.
            for (int i = 0; i <= _totalLabelAmount; i++)
            {
                float percentage = (float)i / (float)_totalLabelAmount;
                float labelAngle = _dashboardSettings.ZeroValueAngle - percentage * totalAngle;

                if (counter == 0 || counter > _separatorsCount)
                {
                    // Records the angle of the first label after zero so the arc covered by one
                    // ValueRange step can be measured.
                    if (!first && i > 0)
                    {
                        sectorangle = labelAngle;
                        first = true;
                    }
                    Transform labelTransform = Instantiate(_dashboardDescriptor._valueLabelTemplateTransform, _dashboardDescriptor._valueLabelTemplateTransform.parent);
                    labelTransform.eulerAngles = new Vector3(0, 0, labelAngle);
                    var label = labelTransform.GetComponentInChildren<Text>();
                    // Example: i = 4 of 24 with _valueMax 120 gives 20 before the division by
                    // TextPercentage.
                    label.text = Mathf.RoundToInt(percentage * _valueMax / _dashboardSettings.TextPercentage).ToString();
                    // Keeps the text upright while its parent is rotated onto the arc.
                    label.transform.eulerAngles = Vector3.zero;
                    labelTransform.gameObject.SetActive(true);
                    counter = 0;
                    _textLabelTemplate.Add(label);
                    _imageLabelTemplate.Add(labelTransform.GetComponentInChildren<Image>());
                }
                else
                {
                    Transform separatorTransform = Instantiate(_dashboardDescriptor._separatorsTemplateTransform, _dashboardDescriptor._separatorsTemplateTransform.parent);
                    separatorTransform.eulerAngles = new Vector3(0, 0, labelAngle);
                    separatorTransform.gameObject.SetActive(true);
                    _imageseparatorTemplate.Add(separatorTransform.GetComponentInChildren<Image>());
                }
                counter++;
            }
            // With ZeroValueAngle 120 and MaxValueAngle -120 the first label sits at 80, so one
            // step spans 40 degrees and 40 * 1000 / 20 = 2000 degrees per 1000 units.
            _sectorAngle = _dashboardSettings.ZeroValueAngle - sectorangle;
            _sectorAngle = _sectorAngle * 1000f / _dashboardSettings.ValueRange;
            // Moves the needle to the end of its siblings so Unity UI draws it over the newly
            // cloned labels.
            _dashboardDescriptor._needleTransform.SetAsLastSibling();
        }

        /// <summary>
        /// The background follows the lights only while the engine runs or keyState is 0; any other
        /// key state forces the false colour mode.
        /// </summary>
        public void CheckState(bool isEngineRunning, int keyState, bool isAnyLight)
        {
            if (isEngineRunning || keyState == 0)
            {
                SetLightsBackground(isAnyLight);
            }
            else
            {
                SetLightsBackground(false);
            }
        }

        private void SetLightsBackground(bool isOn)
        {
            if (_lastOn == isOn)
                return;
            var color = _dashboardDescriptor._labelColorDay;

            if (!isOn)
            {
                color = _dashboardDescriptor._labelColorNight;
            }

            foreach (Text textlabel in _textLabelTemplate)
            {
                textlabel.color = color;
            }

            foreach (Image imagelabel in _imageLabelTemplate)
            {
                imagelabel.color = color;
            }
            foreach (Image separatorlabel in _imageseparatorTemplate)
            {
                separatorlabel.color = color;
            }
            _lastOn = isOn;
        }   

        public void OnDestroy()
        {
            if (_driverTargetService != null)
            {
                _driverTargetService.OnTargetChange -= DriverTargetServiceOnTargetChange;
                _driverTargetService = null;
            }
            // Requires InitializeComponent to have created the needle handler.
            _needleHandler.Close();
        }
    }
}

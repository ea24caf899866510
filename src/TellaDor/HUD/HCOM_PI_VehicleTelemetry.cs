/*
 * Drives a heads-up telemetry panel that shows live vehicle state for one vehicle family at a
 * time: cars, trucks, buses, snowplows, motorbikes, pickups, mining vehicles, excavators, dumpers
 * or forklift-style machines. Zenject injects the services. InitializeComponent then takes the
 * screen descriptor, dims the panel, resets every indicator to transparent, and tries to activate
 * telemetry. Activation is tried again on OnEnable and whenever the global telemetry service
 * reports it is ready. Once the private enable flag is set, Update calls LoadTelemetry each frame.
 * LoadTelemetry reads values by TelemetryId from the global service and writes them into the one
 * descriptor sub-panel whose Available flag comes first in a fixed order. Disabling the component
 * or leaving the simulation clears the flag and dims the canvas again.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;
using UnityEngine.UI;
using TellaDor.Services.Telemetry;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using TellaDor.SimulatorModes;
using System;
using VehicleDynamics;
using TellaDor.Services.Replay;

namespace TellaDor.HUD
{
    /// <summary>
    /// HUD component whose state is split between injected services and the
    /// HDES_PI_VehicleTelemetry descriptor. Nearly every method dereferences that descriptor
    /// without a null check, so InitializeComponent must run before Start, Update, OnDisable or
    /// OnDestroy.
    /// </summary>
    public class HCOM_PI_VehicleTelemetry : AbstractHComponent
    {
        /// <summary>
        /// Read for the replay telemetry file path in CheckTelemetryActivation and for the
        /// exercise's vehicle type in GetVehicleSpecifications.
        /// </summary>
        IContextService _contextService;
        /// <summary>
        /// Gate for per-frame updates. Only CheckTelemetryActivation sets it to true. OnDisable,
        /// OnDestroy and OnExitSimulation set it back to false.
        /// </summary>
        bool _telemetryEnable;
        /// <summary>
        /// Assigned only by the cast in InitializeComponent. It holds every UI element this
        /// component writes to, grouped into one sub-panel per vehicle family.
        /// </summary>
        HDES_PI_VehicleTelemetry telemetryDescriptor;
        /// <summary>
        /// Source of every displayed value. Its ready event triggers activation, and it is
        /// unsubscribed in OnDestroy.
        /// </summary>
        IGlobalTelemetryService _globalTelemetryService;
        /// <summary>
        /// Consulted only to detect replay mode, which adds the telemetry-file existence check
        /// before activation.
        /// </summary>
        ISimulatorModes _simulatorModes;
        /// <summary>
        /// Its back-from-simulation event dims the panel and stops updates. The handler is removed
        /// in OnDestroy.
        /// </summary>
        GlobalOrchestratorFromList _globalOrchestrator;

        /// <summary>
        /// Shared out target for the many TryGetValue calls. Most callers only use the bool result
        /// and then call GetValue again. LoadMineSimTelemetry is the one place that reads the
        /// stored value itself.
        /// </summary>
        float value;
        /// <summary>
        /// Cached in Start so the forklift update avoids a Unity null comparison on the
        /// forward-shift text every frame.
        /// </summary>
        bool _isForwardShiftTextNotNull;
        /// <summary>
        /// Cached in Start. It also chooses which minimum image offset the side-view forward-shift
        /// image uses in LoadLogSimTelemetry.
        /// </summary>
        bool _isMotionWheelAngleNotNull;

        /// <summary>
        /// Copy of the forklift UI group, taken in Start and used by LoadLogSimTelemetry.
        /// </summary>
        HDES_PI_VehicleTelemetry.ForkElements _forkElements;
        /// <summary>
        /// Filled only in the excavator branch of InitializationIndicators.
        /// LoadMaqSimExcavatorTelemetry and the shovel/backhoe methods read everything through it.
        /// </summary>
        HDES_PI_VehicleTelemetry.ExcavatorIndicators _excavatorDescriptorElements;

        float _lastDumpPosition;
        /// <summary>
        /// Previous smoothed speed value. It carries the Lerp state between frames for the
        /// excavator speed text, starting at zero.
        /// </summary>
        float lastVelocity;

        /// <summary>
        /// Caches the forklift elements and two null checks. It reads telemetryDescriptor, so
        /// InitializeComponent has to run before Unity calls Start.
        /// </summary>
        void Start()
        {
            _forkElements = telemetryDescriptor.LogSimPanel.ForkElements;

            // The result decides both whether the wheel angle is drawn and which side-view shift
            // offset is used later.
            _isMotionWheelAngleNotNull = telemetryDescriptor.LogSimPanel.MotionWheelAngle != null;
            _isForwardShiftTextNotNull = _forkElements.SideViewForwardShiftText != null;
        }

        /// <summary>
        /// Zenject calls this on injection. It only stores services and subscribes to events; UI
        /// work waits for InitializeComponent.
        /// </summary>
        [Inject]
        void Initialize(IContextService contextService, ISimulatorModes simulatorModes, IGlobalTelemetryService globalTelemetryService, GlobalOrchestratorFromList globalOrchestrator)
        {
            _contextService = contextService;
            _simulatorModes = simulatorModes;
            _globalTelemetryService = globalTelemetryService;

            // Activation can happen after setup, because the scene telemetry service may become
            // ready later than InitializeComponent runs.
            _globalTelemetryService.OnSceneTelemetryServiceReady += OnTelemetryServiceReady;

            _globalOrchestrator = globalOrchestrator;

            // Returning from the simulation stops updates through OnExitSimulation. OnDestroy
            // removes this handler.
            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;
        }

        /// <summary>
        /// Handles both consumption toggles. It ignores the changed value and sets each panel
        /// active from its own toggle's current isOn, so the two panels always match their toggles
        /// whichever one fired.
        /// </summary>
        void OnConsumptionsPanel(bool arg0)
        {
            telemetryDescriptor.ConsumptionInLetersPerHundredPanel.SetActive(telemetryDescriptor.ConsumptionInLetersPerHundredToggle.isOn);
            telemetryDescriptor.ConsumptionInKmPerLeterPanel.SetActive(telemetryDescriptor.ConsumptionInKmPerLeterToggle.isOn);
        }

        /// <summary>
        /// Entry point from the screen system. It stores the descriptor, dims and blocks input on
        /// the root canvas until telemetry is live, and wires the consumption toggles only when
        /// both exist. It then calls OnConsumptionsPanel once to sync the panels with the toggles'
        /// initial states, clears the indicators, and tries activation right away in case the
        /// service is already ready.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            telemetryDescriptor = (HDES_PI_VehicleTelemetry)descriptor;

            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
            {
                telemetryDescriptor.RootCanvas.alpha = 0.5f;
                telemetryDescriptor.RootCanvas.blocksRaycasts = false;
                telemetryDescriptor.RootCanvas.interactable = false;
            }

            if (telemetryDescriptor.ConsumptionInLetersPerHundredToggle != null && telemetryDescriptor.ConsumptionInKmPerLeterToggle != null)
            {
                telemetryDescriptor.ConsumptionInLetersPerHundredToggle.onValueChanged.AddListener(OnConsumptionsPanel);
                telemetryDescriptor.ConsumptionInKmPerLeterToggle.onValueChanged.AddListener(OnConsumptionsPanel);

                OnConsumptionsPanel(true);
            }

            InitializationIndicators();
            CheckTelemetryActivation();
            
        }

        /// <summary>
        /// Intentionally empty. Visibility is handled through the root canvas alpha and
        /// interactivity in the activation and deactivation methods instead.
        /// </summary>
        public override void ShowComponent(object screenData) { }

        /// <summary>
        /// Sets every indicator image of the active vehicle family to transparent, so nothing looks
        /// lit before the first telemetry frame. CrossFadeAlpha with a duration of zero applies the
        /// alpha at once.
        /// </summary>
        void InitializationIndicators()
        {
            // The shared blinker and beam images are optional, so each one is null-checked. The
            // per-family images below are dereferenced without checks.
            if(telemetryDescriptor.DippedBeamImage != null)
            {
                telemetryDescriptor.DippedBeamImage.CrossFadeAlpha(0, 0, false);
            }

            if (telemetryDescriptor.MainBeamImage != null)
            {
                telemetryDescriptor.MainBeamImage.CrossFadeAlpha(0, 0, false);
            }

            if (telemetryDescriptor.LeftBlinkerImage != null)
            {
                telemetryDescriptor.LeftBlinkerImage.CrossFadeAlpha(0, 0, false);
            }

            if (telemetryDescriptor.RightBlinkerImage != null)
            {
                telemetryDescriptor.RightBlinkerImage.CrossFadeAlpha(0, 0, false);
            }

            // Only the first family with Available true in this order is prepared: car, truck,
            // bus, snowplow, motorbike, pickup, forklift, excavator. Mining and dumper panels have
            // no branch here, so their images keep whatever alpha the prefab gives them.
            if(telemetryDescriptor.CarPanel.Available == true)
            {
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.CarPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.CarPanel.OnboardTechnologiesImages);
                // Cars with pickup functions reuse the pickup panel's drivetrain images.
                // LoadCarTelemetry later drives those same four images.
                if (telemetryDescriptor.CarPanel.HasPickupFunctions)
                {
                    telemetryDescriptor.PickupPanel.DifferentialBlock.CrossFadeAlpha(0, 0, false);
                    telemetryDescriptor.PickupPanel.FourH.CrossFadeAlpha(0, 0, false);
                    telemetryDescriptor.PickupPanel.FourL.CrossFadeAlpha(0, 0, false);
                    telemetryDescriptor.PickupPanel.TwoH.CrossFadeAlpha(0, 0, false);
                }
                else
                {
                    // Without pickup functions, the parent object of each drivetrain image is
                    // deactivated rather than faded, which hides the whole group.
                    telemetryDescriptor.PickupPanel.DifferentialBlock.transform.parent.gameObject.SetActive(false);
                    telemetryDescriptor.PickupPanel.FourH.transform.parent.gameObject.SetActive(false);
                    telemetryDescriptor.PickupPanel.FourL.transform.parent.gameObject.SetActive(false);
                    telemetryDescriptor.PickupPanel.TwoH.transform.parent.gameObject.SetActive(false);

                }

            }
            else if (telemetryDescriptor.TruckPanel.Available == true)
            {
                // Truck-specific images start hidden. Trailer door and differential lock are
                // driven in LoadTruckTelemetry.
                telemetryDescriptor.TruckPanel.OpenningBoxImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.TruckPanel.DifferentialLockImage.CrossFadeAlpha(0, 0, false);
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.TruckPanel.BasicIndicatorsImages);
                telemetryDescriptor.TruckPanel.DifferentialLockImage.CrossFadeAlpha(0, 0, false);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.TruckPanel.OnboardTechnologiesImages);
            }
            else if (telemetryDescriptor.BusPanel.Available == true)
            {
                // Door and ramp start hidden; LoadBusTelemetry shows them when any door or the
                // ramp reports nonzero.
                telemetryDescriptor.BusPanel.DoorImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.BusPanel.RampImage.CrossFadeAlpha(0, 0, false);
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.BusPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.BusPanel.OnboardTechnologiesImages);
            }
            else if (telemetryDescriptor.SnowplowPanel.Available == true)
            {
                // Snowplows share the basic and onboard groups and add beacon, floating-mode and
                // spreader images.
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.SnowplowPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.SnowplowPanel.OnboardTechnologiesImages);
                telemetryDescriptor.SnowplowPanel.BeaconLightImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.SnowplowPanel.FloatingModeImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.SnowplowPanel.SpreaderSystemImage.CrossFadeAlpha(0, 0, false);
            }
            else if (telemetryDescriptor.MotorbikePanel.Available == true)
            {
                // The motorbike has no basic indicator group, so only its own images and the three
                // onboard images it uses are cleared.
                telemetryDescriptor.MotorbikePanel.MotorFailureImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.NeutralImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.NoFuelImage.CrossFadeAlpha(0, 0, false);

                // The motorbike's onboard group is cleared image by image because it has no ESP
                // images to pass to LoadInitialOnboardTechnologiesTelemetry.
                telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ABSImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ASRImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ASRRunningImage.CrossFadeAlpha(0, 0, false);
            }
            else if (telemetryDescriptor.PickupPanel.Available == true)
            {
                // The pickup branch clears the same drivetrain images as a car with pickup
                // functions, plus the rotary light.
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.PickupPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.PickupPanel.OnboardTechnologiesImages);

                telemetryDescriptor.PickupPanel.DifferentialBlock.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.FourH.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.FourL.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.TwoH.CrossFadeAlpha(0, 0, false);

                telemetryDescriptor.PickupPanel.RotaryLight.CrossFadeAlpha(0, 0, false);
            }
            else if(telemetryDescriptor.LogSimPanel.Available == true)
            {
                // The forklift panel only clears its belt warning. Its other images are faded
                // every frame in LoadLogSimTelemetry.
                telemetryDescriptor.LogSimPanel.MainIndicators.BeltImage.CrossFadeAlpha(0, 0, false);
            }
            else if(telemetryDescriptor.MaqSimExcavatorPanel.Available == true)
            {
                // No fades happen here. The excavator group is only cached, because
                // LoadMaqSimExcavatorTelemetry reads through this field and would see an unset
                // value otherwise.
                _excavatorDescriptorElements = telemetryDescriptor.MaqSimExcavatorPanel;
                
            }
        }

        /// <summary>
        /// Stops per-frame updates and puts the canvas back into its dimmed, non-interactive state.
        /// OnEnable will try activation again.
        /// </summary>
        void OnDisable()
        {
            _telemetryEnable = false;

            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
            {
                telemetryDescriptor.RootCanvas.alpha = 0.5f;
                telemetryDescriptor.RootCanvas.blocksRaycasts = false;
                telemetryDescriptor.RootCanvas.interactable = false;
            }
        }

        /// <summary>
        /// LoadTelemetry runs every frame while telemetry is active. There is no throttling, so its
        /// cost scales with frame rate.
        /// </summary>
        void Update()
        {
            if (_telemetryEnable == true)
            {
                LoadTelemetry();
            }
        }

        /// <summary>
        /// Re-enabling the component tries activation again. CheckTelemetryActivation guards
        /// against a missing descriptor, which matters if OnEnable runs before InitializeComponent.
        /// </summary>
        void OnEnable()
        {
            CheckTelemetryActivation();
        }

        /// <summary>
        /// Tears down subscriptions in the reverse of setup. The orchestrator and descriptor are
        /// dereferenced without null checks, so this assumes both Initialize and
        /// InitializeComponent ran.
        /// </summary>
        void OnDestroy()
        {
            _telemetryEnable = false;

            // The service reference is checked before unsubscribing, since injection may not have
            // happened.
            if (ObjectUtil.IsNotNull(_globalTelemetryService))
            {
            _globalTelemetryService.OnSceneTelemetryServiceReady -= OnTelemetryServiceReady;
            }

            _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;

            // Each toggle listener is removed separately because either toggle may be absent.
            if (telemetryDescriptor.ConsumptionInKmPerLeterToggle != null)
            {
                telemetryDescriptor.ConsumptionInKmPerLeterToggle.onValueChanged.RemoveListener(OnConsumptionsPanel);
            }

            if(telemetryDescriptor.ConsumptionInLetersPerHundredToggle != null)
            { 
             telemetryDescriptor.ConsumptionInLetersPerHundredToggle.onValueChanged.RemoveListener(OnConsumptionsPanel);
            }
        }

        /// <summary>
        /// Single place where updates get switched on. It needs the descriptor set, the service
        /// injected and subscribed, and this Behaviour enabled. When any of these fails it returns
        /// without changing the flag or the canvas.
        /// </summary>
        void CheckTelemetryActivation()
        {
            if (ObjectUtil.IsNotNull(telemetryDescriptor) && ObjectUtil.IsNotNull(_globalTelemetryService) && _globalTelemetryService.AmSubscribedToService() && enabled == true)
            {
                // In replay mode, the file path stored in the context under TelemetryFilePath must
                // exist. Otherwise activation is skipped and the panel stays dimmed.
                if (_simulatorModes.Mode == Mode.Replay && ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath")) == false)
                {
                    return;
                }

                // From the next Update on, LoadTelemetry is called every frame.
                _telemetryEnable = true;

                // Full opacity and input are restored only here, which is the inverse of the
                // dimming done in InitializeComponent, OnDisable and OnExitSimulation.
                if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
                {
                    telemetryDescriptor.RootCanvas.alpha = 1.0f;
                    telemetryDescriptor.RootCanvas.blocksRaycasts = true;
                    telemetryDescriptor.RootCanvas.interactable = true;
                }
            }
        }

        /// <summary>
        /// Per-frame dispatcher. It first updates the gear text, blinkers and beams shared by all
        /// families when those elements exist. It then calls exactly one family loader: the first
        /// available in the order car, truck, bus, snowplow, motorbike, pickup, mining, excavator,
        /// dumper, forklift.
        /// </summary>
        void LoadTelemetry()
        {
            // The gear text is optional at this level. Dumper and forklift loaders write it again
            // later in the same frame with their own format.
            if (telemetryDescriptor.GearText != null)
            {
                // Defaults to 1 when vehicle info is missing. It is read fresh each frame.
                var multiplier = 1;

                if (ObjectUtil.IsNotNull(_globalTelemetryService.VehicleInfo))
                {
                    multiplier = _globalTelemetryService.VehicleInfo.multiplier;
                }

                // TryGetValue only tests availability. The value is then read again with GetValue
                // and truncated to int.
                if (_globalTelemetryService.TryGetValue(TelemetryId.GearShift, out value))
                {
                    int telemetryValue = (int)_globalTelemetryService.GetValue(TelemetryId.GearShift);

                    // The name isImPair means the absolute gear value leaves remainder 1 when
                    // divided by the multiplier. A multiplier of zero would make the modulo throw,
                    // so VehicleInfo must not supply zero. With a multiplier of 1 the remainder is
                    // always 0.
                    bool isImPair = (Math.Abs(telemetryValue) % multiplier) == 1;

                    // Negative gears are shown raw. Otherwise, values with remainder 1 are rounded
                    // up before dividing. With multiplier 2: 3 becomes (3+1)/2 = "2", 4 becomes
                    // 4/2 = "2", 1 becomes "1", 0 stays "0", and -1 shows "-1".
                    telemetryDescriptor.GearText.text = (telemetryValue < 0) ? telemetryValue.ToString() : (((isImPair == true) ? telemetryValue + 1 : telemetryValue) / multiplier).ToString();
                }
            }

            // Both blinker images must exist. One Indicators value drives both: 1 lights the left,
            // 2 the right, and any other value hides both.
            if (telemetryDescriptor.LeftBlinkerImage != null && telemetryDescriptor.RightBlinkerImage != null)
            {
                if (_globalTelemetryService.TryGetValue(TelemetryId.Indicators, out value))
                {
                    // The same TryGetValue check is repeated before each blinker. Both read the
                    // same Indicators id.
                    telemetryDescriptor.LeftBlinkerImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Indicators) == 1) ? 1 : 0, 0, false);
                }

                if (_globalTelemetryService.TryGetValue(TelemetryId.Indicators, out value))
                {
                    telemetryDescriptor.RightBlinkerImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Indicators) == 2) ? 1 : 0, 0, false);
                }
            }

            if (telemetryDescriptor.DippedBeamImage != null && telemetryDescriptor.MainBeamImage != null)
            {
                if (_globalTelemetryService.TryGetValue(TelemetryId.DipLights, out value))
                {
                    // Dipped and main beams come from separate telemetry ids. Any nonzero value
                    // shows the image.
                    telemetryDescriptor.DippedBeamImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.DipLights) != 0) ? 1 : 0, 0, false);
                }

                if (_globalTelemetryService.TryGetValue(TelemetryId.HighBeam, out value))
                {
                    telemetryDescriptor.MainBeamImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.HighBeam) != 0) ? 1 : 0, 0, false);
                }
            }

            // This list is ordered differently from InitializationIndicators, and it also covers
            // the mining and dumper panels.
            if (telemetryDescriptor.CarPanel.Available == true)
            {
                LoadCarTelemetry();
            }

            else if (telemetryDescriptor.TruckPanel.Available == true)
            {
                LoadTruckTelemetry();
            }
            else if(telemetryDescriptor.BusPanel.Available == true)
            {
                LoadBusTelemetry();
            }
            else if(telemetryDescriptor.SnowplowPanel.Available == true)
            {
                LoadSnowplowTelemetry();
            }
            else if(telemetryDescriptor.MotorbikePanel.Available == true)
            {
                LoadMotorbikeTelemetry();
            }
            else if(telemetryDescriptor.PickupPanel.Available == true)
            {
                LoadPickupTelemetry();
            }
            else if(telemetryDescriptor.MineSimPanel.Available == true)
            {
                LoadMineSimTelemetry();
            }
            else if(telemetryDescriptor.MaqSimExcavatorPanel.Available == true)
            {
                LoadMaqSimExcavatorTelemetry();
            }
            else if(telemetryDescriptor.MaqSimDumperPanel.Available == true)
            {
                LoadMaqSimDumperTelemetry();
            }
            else if(telemetryDescriptor.LogSimPanel.Available == true)
            {
                LoadLogSimTelemetry();
            }

        }

        /// <summary>
        /// Shared by car, truck, bus, snowplow and pickup panels, with no availability checks. Esp
        /// and Asr use 0 for off and 2 for running. A value of 1 shows neither image of that pair.
        /// The ABS image is inverted: it is visible only when Abs is 0.
        /// </summary>
        void LoadOnboardTechnologiesTelemetry(HDES_PI_VehicleTelemetry.OnboardTechnologies indicators)
        {
            //ESP:
            indicators.ESPImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Esp) == 0) ? 1 : 0, 0, false); //ESP off
            indicators.ESPRunningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Esp) == 2f ? 1 : 0, 0, false); //ESP on


            //ABS Image: 
            indicators.ABSImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Abs) != 0) ? 0 : 1, 0, false);

            //ASR:
            indicators.ASRImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Asr) == 0) ? 1 : 0, 0, false); //ASR off
            indicators.ASRRunningImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Asr) == 2) ? 1 : 0, 0, false); //ASR on
        }

        /// <summary>
        /// Fills the steering, RPM and speed widgets of one slider group. Steering, RPM and RPM
        /// text are optional. The speed slider is always written, and speed text only when present.
        /// </summary>
        void LoadMainSlidersTelemetry(HDES_PI_VehicleTelemetry.MainSliders indicators)
        {
            if (indicators.DegreeRotationSlider != null)
            {
                // CalculateDegreeRotationValue writes the degree text as a side effect and returns
                // the raw steer position for the slider.
                indicators.DegreeRotationSlider.value = CalculateDegreeRotationValue(indicators.DegreeRotationText);
            }

            // The RPM slider takes the normalized value, while the text below shows MotorRotation
            // with two decimals. Each is updated only if its id is available.
            if (_globalTelemetryService.TryGetValue(TelemetryId.RpmNormalized, out value))
            {
                if (indicators.RPMSlider != null)
                {
                    indicators.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
                }
            }

            if(_globalTelemetryService.TryGetValue(TelemetryId.MotorRotation, out value))
            {
                if(indicators.RPMValueText != null)
                {
                    indicators.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";
                }
            }

            // Speed is written without an availability check. The slider uses the normalized
            // velocity and the text the raw velocity.
            indicators.SpeedSlider.value = _globalTelemetryService.GetValue(TelemetryId.VelocityNormalized);
            if(indicators.SpeedValueText != null)
            {
                indicators.SpeedValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Velocity):0.00}";
            }
        }

        /// <summary>
        /// Basic dashboard lamps for road vehicles. Each lamp shows for any nonzero value. The belt
        /// is inverted and lights when Belt is 0, meaning the warning shows while the belt is not
        /// fastened.
        /// </summary>
        void LoadBasicIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainIndicators indicators)
        {
            indicators.WarningImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.WarningLights) != 0) ? 1 : 0, 0, false); //Warning Lights
            indicators.PositionBeamImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.PositionLights) != 0) ? 1 : 0, 0, false); //Position Lights
            indicators.FrontFogImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FrontFogLights) != 0) ? 1 : 0, 0, false); //Foglamps
            indicators.BeltImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Belt) != 0) ? 0 : 1, 0, false); //Seat Belt
            indicators.BrakeImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.HandBrake) != 0) ? 1 : 0, 0, false); //Hand Brake
            indicators.WiperImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.WindshieldWipers) != 0) ? 1 : 0, 0, false); //Wipers
        }

        /// <summary>
        /// Mining variant of the basic lamps: no position or fog lamps. Warning and hand brake are
        /// guarded by availability checks, while belt and wipers are read without one.
        /// </summary>
        void LoadBasicMSIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainMSIndicators indicators)
        {

             if (_globalTelemetryService.TryGetValue(TelemetryId.WarningLights, out value))
             {
                indicators.WarningImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.WarningLights) != 0) ? 1 : 0, 0, false); //Warning Lights
             }

             // Same inversion as in the road panels: the belt lamp is visible when Belt reads 0.
             indicators.BeltImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Belt) != 0) ? 0 : 1, 0, false); //Seat Belt

            if (_globalTelemetryService.TryGetValue(TelemetryId.HandBrake, out value))
            {
                indicators.BrakeImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.HandBrake) != 0) ? 1 : 0, 0, false); //Hand Brake
            }

             indicators.WiperImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.WindshieldWipers) != 0) ? 1 : 0, 0, false); //Wipers

        }

        /// <summary>
        /// Clears the six basic lamps to transparent. It is called only from
        /// InitializationIndicators.
        /// </summary>
        void LoadInitialBasicIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainIndicators indicators)
        {
            indicators.WiperImage.CrossFadeAlpha(0, 0, false); //Wipers
            indicators.WarningImage.CrossFadeAlpha(0, 0, false); //Warning Lights
            indicators.PositionBeamImage.CrossFadeAlpha(0, 0, false); //Position Lights
            indicators.FrontFogImage.CrossFadeAlpha(0, 0, false); //Foglamps
            indicators.BrakeImage.CrossFadeAlpha(0, 0, false); //Hand Brake
            indicators.BeltImage.CrossFadeAlpha(0, 0, false); //Seat Belt
        }

        /// <summary>
        /// Clears the five onboard-technology images before the first frame. It is called only from
        /// InitializationIndicators.
        /// </summary>
        void LoadInitialOnboardTechnologiesTelemetry(HDES_PI_VehicleTelemetry.OnboardTechnologies indicators)
        {
            //ESP:
            indicators.ESPImage.CrossFadeAlpha(0, 0, false); //ESP off
            indicators.ESPRunningImage.CrossFadeAlpha(0, 0, false); //ESP on

            //ABS Image: 
            indicators.ABSImage.CrossFadeAlpha(0, 0, false);

            //ASR:
            indicators.ASRImage.CrossFadeAlpha(0, 0, false); //ASR off
            indicators.ASRRunningImage.CrossFadeAlpha(0, 0, false); //ASR on
        }

        /// <summary>
        /// Snowplow frame. It covers the retarder text, shared lamps, shovel height and angles,
        /// salt amount and three state lamps.
        /// </summary>
        void LoadSnowplowTelemetry()
        {
            // The retarder value goes through float.ToString() with no format, so its decimals
            // depend on the value and the current culture.
            telemetryDescriptor.SnowplowPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();

            LoadBasicIndicatorsTelemetry(telemetryDescriptor.SnowplowPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.SnowplowPanel.OnboardTechnologiesImages);

            telemetryDescriptor.SnowplowPanel.ShovelHeightSlider.value = _globalTelemetryService.GetValue(TelemetryId.ShovelHeight);
            // The text shows negative shovel heights as 0.00, while the slider above receives the
            // raw value including negatives.
            telemetryDescriptor.SnowplowPanel.ShovelHeightText.text = $"{((_globalTelemetryService.GetValue(TelemetryId.ShovelHeight) < 0) ? 0.0f : _globalTelemetryService.GetValue(TelemetryId.ShovelHeight)):0.00}";

            telemetryDescriptor.SnowplowPanel.TurningShovel1Slider.value = _globalTelemetryService.GetValue(TelemetryId.LeftShovelAngle);
            telemetryDescriptor.SnowplowPanel.TurningShovel1Text.text = $"{_globalTelemetryService.GetValue(TelemetryId.LeftShovelAngle):0.00}";


            // A second shovel slider is optional. When it exists, the first shovel's text is
            // replaced with both angles at one decimal, for example 12.3/-4.5.
            if(ObjectUtil.IsNotNull(telemetryDescriptor.SnowplowPanel.TurningShovel2Slider))
            {
                telemetryDescriptor.SnowplowPanel.TurningShovel2Slider.value = _globalTelemetryService.GetValue(TelemetryId.RightShovelAngle);
                telemetryDescriptor.SnowplowPanel.TurningShovel1Text.text = $"{_globalTelemetryService.GetValue(TelemetryId.LeftShovelAngle):0.0}" + "/" + $"{_globalTelemetryService.GetValue(TelemetryId.RightShovelAngle):0.0}";
            }

            telemetryDescriptor.SnowplowPanel.SaltSpreaderSlider.value = _globalTelemetryService.GetValue(TelemetryId.AmountOfSalt);
            telemetryDescriptor.SnowplowPanel.SaltSpreaderText.text = $"{_globalTelemetryService.GetValue(TelemetryId.AmountOfSalt):0.00}";

            telemetryDescriptor.SnowplowPanel.BeaconLightImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.RotaryLight) != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.SnowplowPanel.FloatingModeImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FloatingMode) != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.SnowplowPanel.SpreaderSystemImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.SaltSpread) != 0) ? 1 : 0, 0, false);
        }

        /// <summary>
        /// Truck frame: trailer door, retarder, differential lock, the shared lamp groups, then the
        /// slider group.
        /// </summary>
        void LoadTruckTelemetry()
        {
            // This is one of the few fades with a duration. The trailer door image moves toward
            // its target alpha over 0.4 seconds, and is restarted toward the same target every
            // frame.
            telemetryDescriptor.TruckPanel.OpenningBoxImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.TrailerDoor) != 0) ? 1 : 0, 0.4f, false);
            telemetryDescriptor.TruckPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();
            telemetryDescriptor.TruckPanel.DifferentialLockImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.DifferentialLock) != 0) ? 1 : 0, 0, false);

            LoadBasicIndicatorsTelemetry(telemetryDescriptor.TruckPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.TruckPanel.OnboardTechnologiesImages);

            LoadMainSlidersTelemetry(telemetryDescriptor.TruckPanel.BasicSliders);
        }

        /// <summary>
        /// Bus frame: door, retarder, ramp, shared lamps and sliders.
        /// </summary>
        void LoadBusTelemetry()
        {
            // One door image stands for both doors. It shows when either the front or the back
            // doors report nonzero.
            telemetryDescriptor.BusPanel.DoorImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.BusFrontDoor) != 0 || _globalTelemetryService.GetValue(TelemetryId.BusBackDoors) != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.BusPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();
            telemetryDescriptor.BusPanel.RampImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.ExtendedRamp) != 0) ? 1 : 0, 0, false);

            LoadBasicIndicatorsTelemetry(telemetryDescriptor.BusPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.BusPanel.OnboardTechnologiesImages);

            LoadMainSlidersTelemetry(telemetryDescriptor.BusPanel.BasicSliders);
        }

        /// <summary>
        /// Car frame. The basic, onboard and slider groups are always updated. The pickup
        /// drivetrain images are updated only when the car declares pickup functions, matching how
        /// InitializationIndicators either cleared or hid them.
        /// </summary>
        void LoadCarTelemetry()
        {
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.CarPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.CarPanel.OnboardTechnologiesImages);

            LoadMainSlidersTelemetry(telemetryDescriptor.CarPanel.BasicSliders);

            if (telemetryDescriptor.CarPanel.HasPickupFunctions)
            {
                telemetryDescriptor.PickupPanel.TwoH.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.TwoH) != 0) ? 1 : 0, 0, false);
                telemetryDescriptor.PickupPanel.FourH.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FourH) != 0) ? 1 : 0, 0, false);
                telemetryDescriptor.PickupPanel.FourL.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FourL) != 0) ? 1 : 0, 0, false);
                telemetryDescriptor.PickupPanel.DifferentialBlock.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.DifferentialLock) != 0) ? 1 : 0, 0, false);

            }
        }

        /// <summary>
        /// Motorbike frame: sliders, neutral lamp and the ABS/ASR images. It has no ESP and no
        /// basic lamp group.
        /// </summary>
        void LoadMotorbikeTelemetry()
        {
            LoadMainSlidersTelemetry(telemetryDescriptor.MotorbikePanel.BasicSliders);
            // Neutral shows when the gear shift value truncates to 0, so values between -1 and 1
            // count as neutral. It fades over 0.4 seconds.
            telemetryDescriptor.MotorbikePanel.NeutralImage.CrossFadeAlpha(((int)_globalTelemetryService.GetValue(TelemetryId.GearShift) == 0) ? 1 : 0, 0.4f, false);

            // Same inverted ABS rule as the shared onboard group: visible only while Abs is 0.
            telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ABSImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Abs) != 0) ? 0 : 1, 0, false);
            telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ASRImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Asr) == 0) ? 1 : 0, 0, false); //ASR off
            telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ASRRunningImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Asr) == 2) ? 1 : 0, 0, false); //ASR on
        }

        /// <summary>
        /// Pickup frame. The pickup panel carries its own RPM widgets instead of a slider group,
        /// plus drivetrain lamps and roll and pitch gauges.
        /// </summary>
        void LoadPickupTelemetry()
        {
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.PickupPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.PickupPanel.OnboardTechnologiesImages);

            // Written without availability checks, unlike the optional RPM handling in
            // LoadMainSlidersTelemetry.
            telemetryDescriptor.PickupPanel.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
            telemetryDescriptor.PickupPanel.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";

            telemetryDescriptor.PickupPanel.RotaryLight.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.RotaryLight) != 0) ? 1 : 0, 0, false);

            telemetryDescriptor.PickupPanel.TwoH.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.TwoH) != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.PickupPanel.FourH.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FourH) != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.PickupPanel.FourL.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FourL) != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.PickupPanel.DifferentialBlock.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.DifferentialLock) != 0) ? 1 : 0, 0, false);

            telemetryDescriptor.PickupPanel.Rolling.value = _globalTelemetryService.GetValue(TelemetryId.Rolling);
            // Roll and pitch feed their sliders raw and their texts with two decimals followed by
            // a degree sign.
            telemetryDescriptor.PickupPanel.RollingValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Rolling):0.00}" + "º";

            telemetryDescriptor.PickupPanel.Pitching.value = _globalTelemetryService.GetValue(TelemetryId.Pitching);
            telemetryDescriptor.PickupPanel.PitchingValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Pitching):0.00}" + "º";

        }

        /// <summary>
        /// Mining frame: retarder text, mining lamp group, then the shared slider group.
        /// </summary>
        void LoadMineSimTelemetry()
        {
            // The retarder text changes only while the HandBrake id is available. Otherwise it
            // keeps its previous text.
            if (_globalTelemetryService.TryGetValue(TelemetryId.HandBrake, out value))
            {
                // Here the shared value field is read directly. The stored Retarder value is shown
                // when available, otherwise "--".
                telemetryDescriptor.MineSimPanel.RetarderText.text = (_globalTelemetryService.TryGetValue(TelemetryId.Retarder, out value)) ? value.ToString() : "--";
            }
            

            LoadBasicMSIndicatorsTelemetry(telemetryDescriptor.MineSimPanel.BasicIndicatorsImages);
            LoadMainSlidersTelemetry(telemetryDescriptor.MineSimPanel.BasicSliders);
        }

        void LoadMaqSimTelemetry()
        {

        }

        void LoadBasicMQIndicatorsTelemetry()
        {

        }

        /// <summary>
        /// Excavator frame, reading everything through the group cached at initialization. It
        /// updates the mode lamps, the power and priority selectors, RPM and smoothed speed, load
        /// and unload totals, then the loading-shovel or backhoe diagram, whichever is available
        /// first.
        /// </summary>
        void LoadMaqSimExcavatorTelemetry()
        {
            // Belt uses the inverted rule: the lamp is visible when Belt is 0.
            _excavatorDescriptorElements.BeltImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Belt) != 0) ? 0 : 1, 0, false);
            // Rabbit and turtle are complementary: the rabbit shows only while TurtleMode reads 0.
            _excavatorDescriptorElements.RabbitImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.TurtleMode) != 0) ? 0 : 1, 0, false);
            // These lamps pass the telemetry value straight in as alpha. A 0/1 flag hides or shows
            // the image, and intermediate values give partial opacity.
            _excavatorDescriptorElements.TurtleModeImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.TurtleMode)), 0, false);
            _excavatorDescriptorElements.WorkLightsImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.FrontWorkLights)), 0, false);
            _excavatorDescriptorElements.OverRunImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.IdleMode)), 0, false);
            _excavatorDescriptorElements.HeavyLoadImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.HeavyLoadMode)), 0, false);

            //POWER MODES
            HydraulicRPMControl.Mode powerMode = (HydraulicRPMControl.Mode)_globalTelemetryService.GetValue(TelemetryId.PowerMode);
            // Exactly one of the three power images is lit per recognised mode. A value that
            // matches none of the three cases leaves all three at their previous alpha.
            switch (powerMode)
            {
                case HydraulicRPMControl.Mode.POWER:
                    _excavatorDescriptorElements.PowerModePImage.CrossFadeAlpha(1, 0, false);
                    _excavatorDescriptorElements.PowerModeEImage.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.PowerModeHPImage.CrossFadeAlpha(0, 0, false);
                    break;
                case HydraulicRPMControl.Mode.ECO:
                    _excavatorDescriptorElements.PowerModePImage.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.PowerModeEImage.CrossFadeAlpha(1, 0, false);
                    _excavatorDescriptorElements.PowerModeHPImage.CrossFadeAlpha(0, 0, false);
                    break;
                case HydraulicRPMControl.Mode.HIGH_POWER:
                    _excavatorDescriptorElements.PowerModePImage.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.PowerModeEImage.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.PowerModeHPImage.CrossFadeAlpha(1, 0, false);
                    break;
            }

            // The boom-mode image is optional on this panel. Its alpha is the raw telemetry value.
            if (_excavatorDescriptorElements.AguilonImage != null)
            {
                _excavatorDescriptorElements.AguilonImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.AguilonMode)), 0, false);
            }


            //PRIORITY MODES
            ExcavatorPriorityModes.Mode PriorityMode = (ExcavatorPriorityModes.Mode)_globalTelemetryService.GetValue(TelemetryId.PriorityMode);
            // Same pattern as power modes: one of three priority images is lit, and unmatched
            // values change nothing.
            switch (PriorityMode)
            {
                case ExcavatorPriorityModes.Mode.N1:
                    _excavatorDescriptorElements.Priority1Image.CrossFadeAlpha(1, 0, false);
                    _excavatorDescriptorElements.Priority2Image.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.Priority3Image.CrossFadeAlpha(0, 0, false);
                    break;
                case ExcavatorPriorityModes.Mode.N2:
                    _excavatorDescriptorElements.Priority1Image.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.Priority2Image.CrossFadeAlpha(1, 0, false);
                    _excavatorDescriptorElements.Priority3Image.CrossFadeAlpha(0, 0, false);
                    break;
                case ExcavatorPriorityModes.Mode.N3:
                    _excavatorDescriptorElements.Priority1Image.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.Priority2Image.CrossFadeAlpha(0, 0, false);
                    _excavatorDescriptorElements.Priority3Image.CrossFadeAlpha(1, 0, false);
                    break;
            }

            // RPM slider and text each update only when their telemetry id is available.
            if(_globalTelemetryService.TryGetValue(TelemetryId.RpmNormalized, out value))
            {
                _excavatorDescriptorElements.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
            }

            if(_globalTelemetryService.TryGetValue(TelemetryId.MotorRotation, out value))
            {
                _excavatorDescriptorElements.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";
            }

            // Smoothing: each frame the slider moves 20% of the remaining gap toward the
            // normalized velocity. For example, from 0 toward 1 it reads 0.2, then 0.36, then
            // 0.488. The visible speed therefore depends on frame rate.
            _excavatorDescriptorElements.SpeedSlider.value = Mathf.Lerp(_excavatorDescriptorElements.SpeedSlider.value, _globalTelemetryService.GetValue(TelemetryId.VelocityNormalized), 0.2f);

            // The speed text uses the same 20% step but keeps its own history in lastVelocity
            // instead of reading back the text.
            float multipliedValue = Mathf.Lerp(lastVelocity, _globalTelemetryService.GetValue(TelemetryId.Velocity), 0.2f);
            _excavatorDescriptorElements.SpeedValueText.text = $"{multipliedValue:0.00}";
            lastVelocity = multipliedValue;

            // LoadLevel is treated as a 0–1 fraction and truncated to a whole percent: 0.456 shows
            // as "45 %".
            int load = (int)(100 * _globalTelemetryService.GetValue(TelemetryId.LoadLevel));
            _excavatorDescriptorElements.LoadValueText.text = $"{load.ToString() + " %"}";

            // The unloaded amount is truncated toward zero and shown in tonnes without scaling.
            int unload = (int)_globalTelemetryService.GetValue(TelemetryId.SandUnloaded);
            _excavatorDescriptorElements.UnloadValueText.text = $"{unload.ToString() + " t"}";

            // Only one attachment diagram is updated. The loading shovel takes priority if both
            // are flagged available.
            if(_excavatorDescriptorElements.loadingShovel.Available)
            {
                LoadingShovelTelemetry();
            }
            else if(_excavatorDescriptorElements.backhoe.Available)
            {
                BackhoeTelemetry();
            }

            

        }

        /// <summary>
        /// Draws the loading-shovel diagram. It turns the top-view image by the swing angle,
        /// rotates boom, arm and both buckets through MathUtils.Scale from 0–1 telemetry onto the
        /// descriptor's angle limits, moves the height and reach markers onto reference objects,
        /// and converts the markers' positions into centimetre labels.
        /// </summary>
        void LoadingShovelTelemetry()
        {
            // The swing position goes through MathUtils.GetDecimalPart with 2 as its second
            // argument. The result is treated as a signed fraction of a turn.
            float rotationValue = MathUtils.GetDecimalPart(_globalTelemetryService.GetValue(TelemetryId.BLSwingPosition), 2);
            // Negative fractions are wrapped into 0–360. For example, 0.25 gives 90 and -0.25
            // gives (1 - 0.25) × 360 = 270.
            float rotationDegreeValue = rotationValue >= 0 ? (360 * rotationValue) : (1 + rotationValue) * 360;
            int highViewRotationDegreeValueText = (int)rotationDegreeValue;
            // The label truncates the angle to an int, so 89.9 shows as "89 º".
            _excavatorDescriptorElements.loadingShovel.RotationDegreesValueText.text = $"{highViewRotationDegreeValueText.ToString() + " º"}";
            // The top-view image is rotated by the negated angle around the screen's z axis. A
            // positive swing therefore turns it clockwise on screen.
            _excavatorDescriptorElements.loadingShovel.HighViewRotationImage.rectTransform.localEulerAngles = Vector3.forward * (rotationDegreeValue * -1);

            //Plume rotation
            float boomRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLBoomPosition), 0f, 1f, _excavatorDescriptorElements.loadingShovel.BoomRotationMinValue, _excavatorDescriptorElements.loadingShovel.BoomRotationMaxValue);
            // Boom, arm and bucket each pass their 0–1 position to MathUtils.Scale with 0 and 1 as
            // the source range and the descriptor's min and max angles as the target range. The
            // result is applied as a z rotation.
            _excavatorDescriptorElements.loadingShovel.PlumeImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * boomRotationValue);

            //Arm rotation
            float armRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLStickPosition), 0f, 1f, _excavatorDescriptorElements.loadingShovel.ArmRotationMinValue, _excavatorDescriptorElements.loadingShovel.ArmRotationMaxValue);
            _excavatorDescriptorElements.loadingShovel.ArmImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * armRotationValue);

            //Buckets Rotation
            float bucketRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLBucketPosition), 0f, 1f, _excavatorDescriptorElements.loadingShovel.RearBucketRotationMinValue, _excavatorDescriptorElements.loadingShovel.RearBucketRotationMaxValue);
            _excavatorDescriptorElements.loadingShovel.RearBucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * bucketRotationValue);

            // The bucket opening fraction times 270 is truncated and labelled in cm. For example,
            // 0.5 shows "135 cm".
            int bucketOpeningDegreeValue = (int)(_globalTelemetryService.GetValue(TelemetryId.BucketOpening) * 270f);
            _excavatorDescriptorElements.loadingShovel.BucketOpeningValueText.text = $"{bucketOpeningDegreeValue.ToString() + " cm"}";
            // Setting the world rotation to identity keeps this label upright even though its
            // parent images are rotated.
            _excavatorDescriptorElements.loadingShovel.BucketOpeningValueText.rectTransform.rotation = Quaternion.identity;


            float frontBucketRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BucketOpening), 0f, 1f, _excavatorDescriptorElements.loadingShovel.BucketOpeningMinValue, _excavatorDescriptorElements.loadingShovel.BucketOpeningMaxValue);
            _excavatorDescriptorElements.loadingShovel.FrontBucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * frontBucketRotationValue);

            //Bucket lowest, highest and lenght indicators:

            Vector3 referencePos = Vector3.one;
            // The world position of the highest-point reference object. Its y feeds the
            // highest-point marker, and its x feeds the length marker.
            Vector3 yIndicatorPos = _excavatorDescriptorElements.loadingShovel.BucketHighestPointReference.position;

            RectTransform bHighestPointIndicator = _excavatorDescriptorElements.loadingShovel.BucketHighestPointIndicator.rectTransform;
            RectTransform bLowestPointIndicator = _excavatorDescriptorElements.loadingShovel.BucketLowestPointIndicator.rectTransform;
            RectTransform bLenghtIndicator = _excavatorDescriptorElements.loadingShovel.LengthIndicator.rectTransform;

            // One Vector3 is reused for all three markers. Each marker keeps its own coordinate on
            // one axis and takes the reference object's coordinate on the other.
            referencePos.x = bLowestPointIndicator.position.x;
            referencePos.y = _excavatorDescriptorElements.loadingShovel.BucketLowestPointReference.position.y;
            // z is set to 0 once here and stays 0 for the two later assignments, because they
            // change only x and y.
            referencePos.z = 0;
            bLowestPointIndicator.position = referencePos;

            // The highest-point marker keeps its x and jumps to the reference's y.
            referencePos.x = bHighestPointIndicator.position.x;
            referencePos.y = yIndicatorPos.y;
            bHighestPointIndicator.position = referencePos;

            // The length marker keeps its y and takes the reference's x, so its horizontal
            // position tracks the bucket reach.
            referencePos.x = yIndicatorPos.x;
            referencePos.y = bLenghtIndicator.position.y;
            bLenghtIndicator.position = referencePos;

            //Bucket height indicators display:
            float bucketHighestConvertedValue = MathUtils.Scale(bHighestPointIndicator.anchoredPosition.y, _excavatorDescriptorElements.loadingShovel.BucketHighestPointMinValue,
                _excavatorDescriptorElements.loadingShovel.BucketHighestPointMaxValue, _excavatorDescriptorElements.loadingShovel.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.loadingShovel.BucketHighestHeightInSpecifications);
            // Both height labels map the markers' anchored y from the highest-point min/max range
            // onto the specification heights, then clamp to that height range before truncating to
            // whole centimetres.
            bucketHighestConvertedValue = Mathf.Clamp(bucketHighestConvertedValue, _excavatorDescriptorElements.loadingShovel.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.loadingShovel.BucketHighestHeightInSpecifications);
            _excavatorDescriptorElements.loadingShovel.BucketHighestPointValueText.text = $"{(int)bucketHighestConvertedValue + " cm"}";

            float bucketLowestConvertedValue = MathUtils.Scale(bLowestPointIndicator.anchoredPosition.y, _excavatorDescriptorElements.loadingShovel.BucketHighestPointMinValue,
                _excavatorDescriptorElements.loadingShovel.BucketHighestPointMaxValue, _excavatorDescriptorElements.loadingShovel.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.loadingShovel.BucketHighestHeightInSpecifications);
            bucketLowestConvertedValue = Mathf.Clamp(bucketLowestConvertedValue, _excavatorDescriptorElements.loadingShovel.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.loadingShovel.BucketHighestHeightInSpecifications);
            _excavatorDescriptorElements.loadingShovel.BucketLowestPointValueText.text = $"{(int)bucketLowestConvertedValue + " cm"}";

            // The reach label maps anchored x from the length range onto 0 up to the maximum arm
            // length. It prints the float without rounding or a format string.
            float auxiliarLenghtValue = MathUtils.Scale(bLenghtIndicator.anchoredPosition.x, _excavatorDescriptorElements.loadingShovel.LengthMinValue, _excavatorDescriptorElements.loadingShovel.LengthMaxValue, 0,
                _excavatorDescriptorElements.loadingShovel.MaxArmLenghtInSpecifications);
            _excavatorDescriptorElements.loadingShovel.LengthValueText.text = $"{auxiliarLenghtValue + " cm"}";
        }

        /// <summary>
        /// Backhoe version of the loading-shovel diagram. It has the same swing wrap, joint
        /// rotations and marker placement, but a single bucket with no opening label. It also
        /// clamps the reach value before printing it.
        /// </summary>
        void BackhoeTelemetry()
        {
            // Same swing wrap as the loading shovel: -0.25 gives 270 degrees, and the image turns
            // by -270.
            float rotationValue = MathUtils.GetDecimalPart(_globalTelemetryService.GetValue(TelemetryId.BLSwingPosition), 2);
            float rotationDegreeValue = rotationValue >= 0 ? (360 * rotationValue) : (1 + rotationValue) * 360;
            int highViewRotationDegreeValueText = (int)rotationDegreeValue;
            _excavatorDescriptorElements.backhoe.RotationDegreesValueText.text = $"{highViewRotationDegreeValueText.ToString() + " º"}";
            _excavatorDescriptorElements.backhoe.HighViewRotationImage.rectTransform.localEulerAngles = Vector3.forward * (rotationDegreeValue * -1);

            //Plume rotation
            float boomRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLBoomPosition), 0f, 1f, _excavatorDescriptorElements.backhoe.BoomRotationMinValue, _excavatorDescriptorElements.backhoe.BoomRotationMaxValue);
            _excavatorDescriptorElements.backhoe.PlumeImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * boomRotationValue);

            //Arm rotation
            float armRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLStickPosition), 0f, 1f, _excavatorDescriptorElements.backhoe.ArmRotationMinValue, _excavatorDescriptorElements.backhoe.ArmRotationMaxValue);
            _excavatorDescriptorElements.backhoe.ArmImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * armRotationValue);

            //Buckets Rotation
            float bucketRotationValue = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLBucketPosition), 0f, 1f, _excavatorDescriptorElements.backhoe.BucketRotationMinValue, _excavatorDescriptorElements.backhoe.BucketRotationMaxValue);
            // The only bucket here is driven by BLBucketPosition, using the backhoe's own bucket
            // rotation limits.
            _excavatorDescriptorElements.backhoe.RearBucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * bucketRotationValue);

            //Bucket lowest, highest and lenght indicators:

            Vector3 referencePos = Vector3.one;
            // Marker placement below repeats the loading-shovel steps. The anchored positions read
            // afterwards already include these moves from the same frame.
            Vector3 yIndicatorPos = _excavatorDescriptorElements.backhoe.BucketHighestPointReference.position;

            RectTransform bHighestPointIndicator = _excavatorDescriptorElements.backhoe.BucketHighestPointIndicator.rectTransform;
            RectTransform bLowestPointIndicator = _excavatorDescriptorElements.backhoe.BucketLowestPointIndicator.rectTransform;
            RectTransform bLenghtIndicator = _excavatorDescriptorElements.backhoe.LengthIndicator.rectTransform;

            referencePos.x = bLowestPointIndicator.position.x;
            referencePos.y = _excavatorDescriptorElements.backhoe.BucketLowestPointReference.position.y;
            referencePos.z = 0;
            bLowestPointIndicator.position = referencePos;

            referencePos.x = bHighestPointIndicator.position.x;
            referencePos.y = yIndicatorPos.y;
            bHighestPointIndicator.position = referencePos;

            referencePos.x = yIndicatorPos.x;
            referencePos.y = bLenghtIndicator.position.y;
            bLenghtIndicator.position = referencePos;

            //Bucket height indicators display:
            float bucketHighestConvertedValue = MathUtils.Scale(bHighestPointIndicator.anchoredPosition.y, _excavatorDescriptorElements.backhoe.BucketHighestPointMinValue,
                _excavatorDescriptorElements.backhoe.BucketHighestPointMaxValue, _excavatorDescriptorElements.backhoe.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.backhoe.BucketHighestHeightInSpecifications);
            // Heights are clamped into the specification range, so markers pushed past their
            // layout limits still show only valid heights.
            bucketHighestConvertedValue = Mathf.Clamp(bucketHighestConvertedValue, _excavatorDescriptorElements.backhoe.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.backhoe.BucketHighestHeightInSpecifications);
            _excavatorDescriptorElements.backhoe.BucketHighestPointValueText.text = $"{(int)bucketHighestConvertedValue + " cm"}";

            float bucketLowestConvertedValue = MathUtils.Scale(bLowestPointIndicator.anchoredPosition.y, _excavatorDescriptorElements.backhoe.BucketHighestPointMinValue,
                _excavatorDescriptorElements.backhoe.BucketHighestPointMaxValue, _excavatorDescriptorElements.backhoe.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.backhoe.BucketHighestHeightInSpecifications);
            bucketLowestConvertedValue = Mathf.Clamp(bucketLowestConvertedValue, _excavatorDescriptorElements.backhoe.BucketLowestHeightInSpecifications, _excavatorDescriptorElements.backhoe.BucketHighestHeightInSpecifications);
            _excavatorDescriptorElements.backhoe.BucketLowestPointValueText.text = $"{(int)bucketLowestConvertedValue + " cm"}";
            
            float auxiliarLenghtValue = MathUtils.Scale(bLenghtIndicator.anchoredPosition.x, _excavatorDescriptorElements.backhoe.LengthMinValue, _excavatorDescriptorElements.backhoe.LengthMaxValue, 0,
                _excavatorDescriptorElements.backhoe.MaxArmLenghtInSpecifications);
            // The reach is clamped to 0 up to the maximum arm length before printing, so it never
            // shows a negative length.
            auxiliarLenghtValue = Mathf.Clamp(auxiliarLenghtValue, 0, _excavatorDescriptorElements.backhoe.MaxArmLenghtInSpecifications);
            _excavatorDescriptorElements.backhoe.LengthValueText.text = $"{auxiliarLenghtValue + " cm"}";
        }

        /// <summary>
        /// Dumper frame. It drives the state lamps, gear letter, RPM, speed and cargo figures, then
        /// rotates the side-view bucket from the dump position. Finally it moves the height markers
        /// and labels them in centimetres, using per-vehicle height limits from
        /// GetVehicleSpecifications.
        /// </summary>
        void LoadMaqSimDumperTelemetry()
        {
            // Read once and reused for the bucket-up lamp, the side-view rotation and the degree
            // label.
            float positionValue = _globalTelemetryService.GetValue(TelemetryId.DumpPosition);

            // The bucket-up lamp shows for any dump position other than exactly 0.
            telemetryDescriptor.MaqSimDumperPanel.BucketUpImage.CrossFadeAlpha((positionValue != 0) ? 1 : 0, 0, false);
            telemetryDescriptor.MaqSimDumperPanel.BeltImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.Belt) != 0) ? 0 : 1, 0, false);
            // These lamps use the raw telemetry value as alpha, so 0 hides them and 1 shows them
            // fully.
            telemetryDescriptor.MaqSimDumperPanel.ParkingBrakeImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.HandBrake)), 0, false);
            telemetryDescriptor.MaqSimDumperPanel.LoadingBrakeImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.LoadDumpBrake)), 0, false);
            telemetryDescriptor.MaqSimDumperPanel.GrillDryerImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.GrillsDrying)), 0, false);
            telemetryDescriptor.MaqSimDumperPanel.SpeedLimitImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.SpeedLimiter)), 0, false);
            // The float is cast to the controller's enum. Only Retarder and Cruise light a lamp,
            // and any other mode hides both.
            VPDieselElectricController.AutoSpeedMode speedMode = (VPDieselElectricController.AutoSpeedMode)_globalTelemetryService.GetValue(TelemetryId.AutoSpeedMode);
            telemetryDescriptor.MaqSimDumperPanel.AutoRetarderImage.CrossFadeAlpha((speedMode) == VPDieselElectricController.AutoSpeedMode.Retarder ? 1 : 0, 0, false);
            telemetryDescriptor.MaqSimDumperPanel.CruiseSpeedImage.CrossFadeAlpha((speedMode) == VPDieselElectricController.AutoSpeedMode.Cruise ? 1 : 0, 0, false);

            // The work-lights lamp combines two sources. It shows when either front work lights or
            // dipped lights read above zero.
            bool workLights = _globalTelemetryService.GetValue(TelemetryId.FrontWorkLights) > 0 || _globalTelemetryService.GetValue(TelemetryId.DipLights) > 0;
            telemetryDescriptor.MaqSimDumperPanel.WorkLightsImage.CrossFadeAlpha((workLights) ? 1 : 0, 0, false);
            telemetryDescriptor.MaqSimDumperPanel.WarningImage.CrossFadeAlpha((_globalTelemetryService.GetValue(TelemetryId.WarningLights)), 0, false);

            // GearText is written here without a null check, although LoadTelemetry treats it as
            // optional.
            int automaticGear = (int)_globalTelemetryService.GetValue(TelemetryId.AutomaticGear);
            // Automatic gear D is shown as "F"; every other value is shown by its
            // GearboxAutomaticGear name.
            telemetryDescriptor.GearText.text = (automaticGear == (int)GearboxAutomaticGear.D) ? "F" : ((GearboxAutomaticGear)automaticGear).ToString();

            if (_globalTelemetryService.TryGetValue(TelemetryId.RpmNormalized, out value))
            {
                telemetryDescriptor.MaqSimDumperPanel.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
            }

            if (_globalTelemetryService.TryGetValue(TelemetryId.MotorRotation, out value))
            {
                telemetryDescriptor.MaqSimDumperPanel.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";
            }

            telemetryDescriptor.MaqSimDumperPanel.SpeedSlider.value = _globalTelemetryService.GetValue(TelemetryId.VelocityNormalized);
            telemetryDescriptor.MaqSimDumperPanel.SpeedValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Velocity):0.00}";

            // Cargo in the vehicle is multiplied by 0.001 and truncated, then labelled in tonnes.
            // For example, 12500 shows "12 t".
            int cargoInVehicle = (int)(0.001 * _globalTelemetryService.GetValue(TelemetryId.CargoInVehicle));
            telemetryDescriptor.MaqSimDumperPanel.LoadValueText.text = $"{cargoInVehicle.ToString() + " t"}";

            // Unloaded cargo is truncated and labelled in tonnes without scaling, unlike the
            // in-vehicle figure above.
            int cargoUnloaded = (int)_globalTelemetryService.GetValue(TelemetryId.CargoUnloaded);
            telemetryDescriptor.MaqSimDumperPanel.UnloadValueText.text = $"{cargoUnloaded.ToString() + " t"}";

            // The dump position from 0 to 1 is passed through MathUtils.Scale onto the
            // descriptor's bucket rotation range, then applied as a z rotation of the side view.
            float rotationValue = MathUtils.Scale(positionValue, 0f, 1f, telemetryDescriptor.MaqSimDumperPanel.BucketRotationMinValue, telemetryDescriptor.MaqSimDumperPanel.BucketRotationMaxValue);
            telemetryDescriptor.MaqSimDumperPanel.BucketSideView.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * rotationValue);
            // The degree label multiplies the dump position by 51 and truncates it. For example,
            // 0.5 shows "25 º".
            int degreesValue = (int)(positionValue * (51));
            telemetryDescriptor.MaqSimDumperPanel.BucketRotationValueText.text = $"{degreesValue.ToString() + " º"}";

            //Bucket height indicators display
            GetVehicleSpecifications(out float minHeight, out float maxheight);
            // The maximum height label comes straight from the matched vehicle specification. It
            // shows "0 cm" when no specification matched.
            telemetryDescriptor.MaqSimDumperPanel.BucketMaxHeightIndicatorValueText.text = $"{((int)maxheight).ToString() + " cm"}";

            // Shared scratch vector. z is fixed at 0, and only x and y change for the two moves
            // below.
            Vector3 yPos = Vector3.one;
            yPos.z = 0;

            Vector3 yIndicatorPos = telemetryDescriptor.MaqSimDumperPanel.BucketHighestPointReference.position;

            RectTransform bHighestPointIndicator = telemetryDescriptor.MaqSimDumperPanel.BucketHighestPointIndicator.rectTransform;
            RectTransform bucketFront = telemetryDescriptor.MaqSimDumperPanel.BucketFront.rectTransform;

            // The highest-point marker and the bucket front both keep their own x and take the
            // reference object's world y.
            yPos.x = bHighestPointIndicator.position.x;
            yPos.y = yIndicatorPos.y;
            bHighestPointIndicator.position = yPos;

            // The bucket front image follows the same reference height as the marker.
            yPos.x = bucketFront.position.x;
            yPos.y = yIndicatorPos.y;
            bucketFront.position = yPos;

            // The marker's anchored y is mapped from the normalized height range onto the
            // vehicle's min and max heights, then truncated for display. Unlike the excavator
            // labels, it is not clamped.
            float convertedValue = MathUtils.Scale(bHighestPointIndicator.anchoredPosition.y, telemetryDescriptor.MaqSimDumperPanel.BucketHeightNormalizedMinValue, telemetryDescriptor.MaqSimDumperPanel.BucketHeightNormalizedMaxValue,
                minHeight, maxheight);

            telemetryDescriptor.MaqSimDumperPanel.BucketHeightIndicatorValueText.text = $"{((int)convertedValue).ToString() + " cm"}";
        }

        /// <summary>
        /// Finds the bucket height limits for the current exercise vehicle. It starts both outputs
        /// at 0, then scans the descriptor's specification list and stops at the first entry whose
        /// user vehicle id equals the context's VEHICLE_TYPE exercise parameter.
        /// </summary>
        void GetVehicleSpecifications(out float minHeight, out float maxheight)
        {
            minHeight = 0;
            maxheight = 0;

            foreach (HDES_PI_VehicleTelemetry.DumperIndicators.VehicleSpecifications element in telemetryDescriptor.MaqSimDumperPanel.DumperSpecifications)
            {
                // The dictionary indexer runs on every iteration, so a missing VEHICLE_TYPE key
                // fails at the first element. An empty list never reaches it.
                if (_contextService.OriginalExerciseParameteres["VEHICLE_TYPE"] == element.userVehicleId)
                {
                    minHeight = element.BucketHeightMinValue;
                    maxheight = element.BucketHeightMaxValue;
                    // The first match wins. Later duplicate ids are never read.
                    return;
                }
            }

            // Reached when nothing matched, including an empty list. The outputs stay at 0 and an
            // error is logged every frame this happens.
            Debug.LogError("En HDES_PI_VehicleTelemetry.DumperIndicators.VehicleSpecifications no existen valores asignados para este vehículo");
        }

        /// <summary>
        /// Forklift frame. It covers sliders and gear name, fork lift, tilt, side and forward shift
        /// readouts, steering-wheel angle, the moving fork diagram, the mast fill level, and a set
        /// of optional state lamps.
        /// </summary>
        void LoadLogSimTelemetry()
        {
            LoadMainSlidersTelemetry(telemetryDescriptor.LogSimPanel.MainSliders);

            // The automatic gear is shown by its enum name with no substitution, unlike the
            // dumper, which shows D as "F".
            int telemetryValue = (int)_globalTelemetryService.GetValue(TelemetryId.AutomaticGear);
            telemetryDescriptor.GearText.text = ((GearboxAutomaticGear)telemetryValue).ToString();

            // Lift and side shift are multiplied by 100 before being labelled in cm, so 0.25 shows
            // "25.0 cm". Tilt is shown unscaled in degrees.
            _forkElements.ForkLiftText.text = $"{_globalTelemetryService.GetValue(TelemetryId.ForkLift) * 100f:0.0} cm";
            _forkElements.ForkTiltText.text = $"{_globalTelemetryService.GetValue(TelemetryId.ForkTilt):0.0} º";
            _forkElements.SideShiftText.text = $"{_globalTelemetryService.GetValue(TelemetryId.ForkSideshift) * 100f:0.0} cm";

            // Both forward-shift texts use the same value. Only the side-view text's presence was
            // checked in Start.
            if (_isForwardShiftTextNotNull == true)
            {
                float forwardShiftResult = _globalTelemetryService.GetValue(TelemetryId.ForwardShift) * 100f;
                _forkElements.SideViewForwardShiftText.text = $"{forwardShiftResult:0.0} cm";
                _forkElements.TopViewForwardShiftText.text = $"{forwardShiftResult:0.0} cm";
            }

            if(_isMotionWheelAngleNotNull == true)
            {
                // C# % keeps the sign of the left operand, so -30 stays -30 here and 725 becomes
                // 5.
                float valueFixed = (_globalTelemetryService.GetValue(TelemetryId.MotionWheelCurrentAngle)) % (360f);
                // Negative remainders are moved into 0–360: -30 becomes 330.
                valueFixed = (valueFixed < 0) ? valueFixed + 360f : valueFixed;
                telemetryDescriptor.LogSimPanel.MotionWheelAngle.text = $"{valueFixed:0.0} º";

                if(telemetryDescriptor.LogSimPanel.MotionWheelImage != null)
                {
                    // The wheel image is optional. It rotates by the wrapped angle around z.
                    telemetryDescriptor.LogSimPanel.MotionWheelImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * valueFixed);
                }
            }

            // World rotation is reset each frame so the lift label and tilt-degree image stay
            // level while their parents rotate.
            _forkElements.ForkLiftText.rectTransform.rotation = Quaternion.identity;

            if (_forkElements.ForktiltDegreesImage != null)
            {
                _forkElements.ForktiltDegreesImage.rectTransform.rotation = Quaternion.identity;
            }

            _forkElements.LoadsMovedText.text = _globalTelemetryService.GetValue(TelemetryId.CargosMoved).ToString();

            // Tilt, lift and side shift are each passed to MathUtils.Scale, with the descriptor's
            // telemetry min/max as source range and its image min/max as target range.
            float forkAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.ForkTilt), _forkElements.MinForkTiltValue, _forkElements.MaxForkTiltValue, _forkElements.MinImageForkTiltValue, _forkElements.MaxImageForkTiltValue);
            float forkLift = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.ForkLift), _forkElements.MinForkLiftValue, _forkElements.MaxForkLiftValue, _forkElements.MinImageForkLiftValue, _forkElements.MaxImageForkLiftValue);
            float forkSideShift = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.ForkSideshift), _forkElements.MinForkSideShiftValue, _forkElements.MaxForkSideShiftValue, _forkElements.MinImageForkSideShiftValue, _forkElements.MaxImageForkSideShiftValue);

            // The side-view forward-shift image moves horizontally. Its minimum offset depends on
            // whether a steering-wheel angle display is present, as cached in Start.
            if (_forkElements.SideViewForwardshiftImage != null)
            {
                float sideMinImageValueToShift = _isMotionWheelAngleNotNull ? _forkElements.MinSideImageForkForwardShifttValue : _forkElements.MinSideImageForkForwardShifttValueNoMotionWheel;
                float forwardShift = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.ForwardShift), _forkElements.MinForkForwardShiftValue, _forkElements.MaxForkForwardShiftValue, sideMinImageValueToShift, _forkElements.MaxSideImageForkForwardShiftValue);
                // Only x is replaced. The y of the anchored position is kept.
                _forkElements.SideViewForwardshiftImage.rectTransform.anchoredPosition = new Vector2(forwardShift, _forkElements.SideViewForwardshiftImage.rectTransform.anchoredPosition.y);
            }
            
            if(_forkElements.TopViewForwardshiftImage != null)
            {
                float forwardShift = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.ForwardShift), _forkElements.MinForkForwardShiftValue, _forkElements.MaxForkForwardShiftValue, _forkElements.MinTopImageForkForwardShifttValue, _forkElements.MaxTopImageForkForwardShiftValue);
                // The top-view image moves along y instead, keeping its x.
                _forkElements.TopViewForwardshiftImage.rectTransform.anchoredPosition = new Vector2(_forkElements.TopViewForwardshiftImage.rectTransform.anchoredPosition.x, forwardShift);
            }

            // Side shift moves the fork horizontally and lift moves it vertically. Each keeps the
            // other axis of the image's anchored position.
            _forkElements.ForkSideShiftImage.rectTransform.anchoredPosition = new Vector2(forkSideShift, _forkElements.ForkSideShiftImage.rectTransform.anchoredPosition.y);
            _forkElements.ForkLiftImage.rectTransform.anchoredPosition = new Vector2(_forkElements.ForkLiftImage.rectTransform.anchoredPosition.x, forkLift);

            // Tilt is applied as a world z rotation on the tilt image.
            _forkElements.ForkTiltImage.rectTransform.rotation = Quaternion.Euler(Vector3.forward * forkAngle);

            // The mast fill fraction is (lift image local y + lift image height) / mast height.
            // For example, (50 + 20) / 200 gives 0.35. It uses the position set just above in this
            // frame.
            float mastFillAmountValue = (_forkElements.ForkLiftImage.rectTransform.localPosition.y + _forkElements.ForkLiftImage.rectTransform.sizeDelta.y) / _forkElements.MastImage.rectTransform.sizeDelta.y;
            // Raised to MinMastFillAmount when lower, so the mast never looks emptier than that
            // floor. There is no upper clamp here.
            float fill = (mastFillAmountValue < _forkElements.MinMastFillAmount) ? _forkElements.MinMastFillAmount : mastFillAmountValue;

            _forkElements.MastImage.fillAmount = fill;

            if(telemetryDescriptor.LogSimPanel.RotaryLightImage != null)
            {
                telemetryDescriptor.LogSimPanel.RotaryLightImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.RotaryLight) != 0 ? 1.0f : 0.0f, 0.0f, false);
            }

            if (telemetryDescriptor.LogSimPanel.TurtleModeImage != null)
            {
                telemetryDescriptor.LogSimPanel.TurtleModeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.TurtleMode) != 0 ? 1.0f : 0.0f, 0.0f, false);
            }

            if (telemetryDescriptor.LogSimPanel.FrontWorkLights != null)
            {
                telemetryDescriptor.LogSimPanel.FrontWorkLights.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.FrontWorkLights) != 0 ? 1.0f : 0.0f, 0.0f, false);
            }

            if (telemetryDescriptor.LogSimPanel.BackWorkLights != null)
            {
                telemetryDescriptor.LogSimPanel.BackWorkLights.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.RearWorkLights) != 0 ? 1.0f : 0.0f, 0.0f, false);
            }

            if(telemetryDescriptor.LogSimPanel.DeadManImage != null)
            {
                telemetryDescriptor.LogSimPanel.DeadManImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Deadman) != 0 ? 1.0f : 0.0f, 0.0f, false); 
            }

            if (telemetryDescriptor.LogSimPanel.Mode180Image != null)
            {
                // The 180 and 360 mode images are exclusive: WheelMode 1 lights the first, 2 the
                // second, and any other value hides both.
                telemetryDescriptor.LogSimPanel.Mode180Image.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.WheelMode) == 1? 1.0f : 0.0f, 0.0f, false);
            }

            if (telemetryDescriptor.LogSimPanel.Mode360Image != null)
            {
                telemetryDescriptor.LogSimPanel.Mode360Image.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.WheelMode) == 2 ? 1.0f : 0.0f, 0.0f, false);
            }

            if (telemetryDescriptor.LogSimPanel.MainIndicators.BeltImage != null)
            {
                // Same inverted belt rule as the other panels: the lamp is visible while Belt
                // reads 0.
                telemetryDescriptor.LogSimPanel.MainIndicators.BeltImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Belt) != 0 ? 0 : 1, 0.0f, false);
            }

            if (telemetryDescriptor.LogSimPanel.MainIndicators.BrakeImage != null)
            {
                telemetryDescriptor.LogSimPanel.MainIndicators.BrakeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.HandBrake) != 0 ? 1 : 0, 0.0f, false);
            }
        }

        /// <summary>
        /// Writes the steering angle in degrees to degreeText and returns the unmodified steer
        /// position, which the caller feeds to the rotation slider.
        /// </summary>
        float CalculateDegreeRotationValue(Text degreeText)
        {
            // Default lock-to-lock half range in degrees, used when the service has no vehicle
            // info. It is replaced by VehicleInfo.steeringWheel otherwise.
            int steeringWheel = 900;

            if (ObjectUtil.IsNotNull(_globalTelemetryService.VehicleInfo))
            {
                steeringWheel = _globalTelemetryService.VehicleInfo.steeringWheel;
            }

            float steerValue = _globalTelemetryService.GetValue(TelemetryId.SteerPosition);
            // Maps a steer position in -1..1 onto 0..1.
            steerValue = (steerValue + 1) / 2;
            // Maps back onto -steeringWheel..steeringWheel, which comes to steer × steeringWheel.
            // With 900 and a steer of 0.5: (0.5 + 1) / 2 = 0.75, then 1800 × 0.75 - 900 = 450.
            steerValue = steeringWheel * 2 * steerValue - steeringWheel;
            degreeText.text = $"{steerValue:0.00}" + "º";
            // The slider receives the raw steer value rather than the degrees computed above, so
            // its range has to match the telemetry range.
            return _globalTelemetryService.GetValue(TelemetryId.SteerPosition);
        }

        /// <summary>
        /// Event handler for the service becoming ready. Activation conditions are checked again
        /// here, since they may have failed during InitializeComponent.
        /// </summary>
        void OnTelemetryServiceReady()
        {
            CheckTelemetryActivation();
        }

        /// <summary>
        /// Leaving the simulation stops updates and dims the canvas, like OnDisable. It leaves the
        /// enabled state alone, so telemetry comes back only when a later activation check
        /// succeeds.
        /// </summary>
        void OnExitSimulation()
        {
            _telemetryEnable = false;

            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
            {
                telemetryDescriptor.RootCanvas.alpha = 0.5f;
                telemetryDescriptor.RootCanvas.blocksRaycasts = false;
                telemetryDescriptor.RootCanvas.interactable = false;
            }
        }
    }
}

/*
 * Drives a machinery HUD panel from live telemetry: once the injected telemetry service reports a
 * subscription, each frame it reads values by TelemetryId and turns them into indicator
 * visibility, slider positions, rotated or moved part images and formatted text.
 * InitializeComponent resets every indicator, caches the first vehicle sub-panel marked Available
 * (backhoe loader, excavator, bulldozer, wheel loader, motograder, in that order), and dims the
 * panel until CheckTelemetryActivation sets _telemetryEnable. LoadTelemetry tests the sub-panels
 * in the same order, so it always uses the cached field filled at initialization. OnExitSimulation
 * clears the flag and dims the panel again.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine.UI;
using TellaDor.SimulatorModes;
using TellaDor.Services.Replay;

namespace TellaDor.HUD
{
    /// <summary>
    /// HUD component whose state is the enable flag plus the cached descriptor pieces; polling
    /// happens only from Update while that flag is set.
    /// </summary>
    public class HCOM_PI_MachineryVehicleTelemetry : AbstractHComponent
    {
        private IContextService _contextService;
        /// <summary>
        /// Set only by CheckTelemetryActivation and cleared only by OnExitSimulation; Update polls
        /// telemetry only while it is true.
        /// </summary>
        private bool _telemetryEnable;
        /// <summary>
        /// Cast from the descriptor passed to InitializeComponent; it stays null until then, which
        /// CheckTelemetryActivation checks before using it.
        /// </summary>
        private HDES_PI_MachineryVehicleTelemetry telemetryDescriptor;
        private IGlobalTelemetryService _globalTelemetryService;
        private ISimulatorModes _simulatorModes;
        private GlobalOrchestratorFromList _globalOrchestrator;

        /// <summary>
        /// Only one of these five cached panels is filled, the first whose Available flag is set,
        /// checked in the order that LoadTelemetry repeats.
        /// </summary>
        private HDES_PI_MachineryVehicleTelemetry.BackhoeLoaderIndicators _backhoeLoaderDescriptorElements;
        private HDES_PI_MachineryVehicleTelemetry.MachineryExcavatorIndicators _excavatorDescriptorElements;
        private HDES_PI_MachineryVehicleTelemetry.BulldozerIndicators _bulldozerDescriptorElements;
        private HDES_PI_MachineryVehicleTelemetry.WheelLoaderIndicators _WheelLoaderDescriptorElements;
        private HDES_PI_MachineryVehicleTelemetry.MotograderIndicators _MotograderDescriptorElements;

        /// <summary>
        /// Shared out target for TryGetValue calls; every call overwrites it, so it only holds the
        /// result of the most recent read.
        /// </summary>
        private float value;

        /// <summary>
        /// Zenject method injection stores the services and subscribes the two events whose
        /// handlers re-check activation and shut the panel down.
        /// </summary>
        [Inject]
        private void Initialize(IContextService contextService,
                                ISimulatorModes simulatorModes,
                                IGlobalTelemetryService globalTelemetryService,
                                GlobalOrchestratorFromList globalOrchestrator)
        {
            _contextService = contextService;
            _simulatorModes = simulatorModes;
            _globalTelemetryService = globalTelemetryService;
            _globalOrchestrator = globalOrchestrator;

            // These handlers are registered here and are removed in OnDestroy.
            _globalTelemetryService.OnSceneTelemetryServiceReady += OnTelemetryServiceReady;
            _globalOrchestrator.OnBackFromSimulationEvent += this.OnExitSimulation;
        }

        /// <summary>
        /// The null checks cover a component destroyed before injection ran, when there is nothing
        /// to unsubscribe.
        /// </summary>
        private void OnDestroy()
        {
            if (_globalTelemetryService != null)
            {
                _globalTelemetryService.OnSceneTelemetryServiceReady -= OnTelemetryServiceReady;
            }
            if (_globalOrchestrator != null)
            {
                _globalOrchestrator.OnBackFromSimulationEvent -= this.OnExitSimulation;
            }
        }

        //IHComponent
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            telemetryDescriptor = (HDES_PI_MachineryVehicleTelemetry)descriptor;

            //Deshabilitar el panel de telemetría hasta que el GlobalTelemetpryService esté preparado.
            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
            {
                telemetryDescriptor.RootCanvas.alpha = 0.5f;
                telemetryDescriptor.RootCanvas.blocksRaycasts = false;
                telemetryDescriptor.RootCanvas.interactable = false;
            }
            InitializationIndicators();

            CheckTelemetryActivation();
        }

        /// <summary>
        /// Nothing to do on show; visibility is handled by CheckTelemetryActivation and
        /// OnExitSimulation.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
        }
        //--------------------------

        private void InitializationIndicators()
        {
            // Every shared indicator starts hidden so nothing shows a stale state before the first
            // telemetry read.
            SetIndicatorStatus(telemetryDescriptor.BeltImage, false);
            SetIndicatorStatus(telemetryDescriptor.TurtleModeImage, false);
            SetIndicatorStatus(telemetryDescriptor.RabbitImage, false);
            SetIndicatorStatus(telemetryDescriptor.WorkLightsBackImage, false);
            SetIndicatorStatus(telemetryDescriptor.WorkLightsFrontImage, false);
            SetIndicatorStatus(telemetryDescriptor.LowBeamImage, false);
            SetIndicatorStatus(telemetryDescriptor.HighBeamImage, false);
            SetIndicatorStatus(telemetryDescriptor.EmergencyLightsImage, false);
            SetIndicatorStatus(telemetryDescriptor.RotaryLightsImage, false);
            SetIndicatorStatus(telemetryDescriptor.FloatingDumpImage, false);
            SetIndicatorStatus(telemetryDescriptor.BucketLockedImage, false);
            SetIndicatorStatus(telemetryDescriptor.InputsBlockedImage, false);
            SetIndicatorStatus(telemetryDescriptor.SwingBlockedImage, false);
            SetIndicatorStatus(telemetryDescriptor.AguilonModeImage, false);

            // The else-if chain means a descriptor with several sub-panels marked Available only
            // gets the first one cached and reset.
            if (telemetryDescriptor.BackhoeLoaderPanel.Available)
            {
                _backhoeLoaderDescriptorElements = telemetryDescriptor.BackhoeLoaderPanel;

                SetIndicatorStatus(_backhoeLoaderDescriptorElements.WheelLoaderModeImage, false);
                SetIndicatorStatus(_backhoeLoaderDescriptorElements.BackhoeModeImage, false);
            }
            else if (telemetryDescriptor.MachineryExcavatorPanel.Available)
            {
                _excavatorDescriptorElements = telemetryDescriptor.MachineryExcavatorPanel;

                SetIndicatorStatus(_excavatorDescriptorElements.IdleModeImage, false);
                SetIndicatorStatus(_excavatorDescriptorElements.EcoModeImage, false);
                SetIndicatorStatus(_excavatorDescriptorElements.LowSwingVelocityImage, false);
                SetIndicatorStatus(_excavatorDescriptorElements.BoomPriorityImage, false);
                SetIndicatorStatus(_excavatorDescriptorElements.SwingPriorityImage, false);

            }
            else if (telemetryDescriptor.BulldozerPanel.Available)
            {
                // Bulldozer, wheel loader and motograder panels have no mode indicators to reset;
                // only the reference is cached for the per-frame view updates.
                _bulldozerDescriptorElements = telemetryDescriptor.BulldozerPanel;
            }
            else if (telemetryDescriptor.WheelLoaderPanel.Available)
            {
                _WheelLoaderDescriptorElements = telemetryDescriptor.WheelLoaderPanel;
            }
            else if (telemetryDescriptor.MotograderPanel.Available)
            {
                _MotograderDescriptorElements = telemetryDescriptor.MotograderPanel;
            }
        }

        //Por si el GTS hubiera sido encontrado después que los componentes.
        private void OnTelemetryServiceReady()
        {
            // Lets activation succeed when the service becomes ready after InitializeComponent; if
            // it fires earlier, the null descriptor check makes this a no-op and
            // InitializeComponent's own call does the work.
            CheckTelemetryActivation();
        }

        //Activa la lectura de datos de telemetría si es necesario.
        private void CheckTelemetryActivation()
        {
            // Reached from both InitializeComponent and the service-ready event, so whichever
            // comes second finds both the descriptor and the service in place.
            if (ObjectUtil.IsNotNull(telemetryDescriptor) && ObjectUtil.IsNotNull(_globalTelemetryService))
            {
                if (_globalTelemetryService.AmSubscribedToService() && this.enabled /*Sirve de filtro a los screens que ya no son usados*/)
                {
                    // In replay mode the file path comes from the context variable
                    // TelemetryFilePath; with no such file the method returns early, leaving the
                    // flag false and the panel dimmed.
                    if (_simulatorModes.Mode == Mode.Replay && !ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath")))
                    {
                        //En modo replay sin fichero, no se activan los componentes de telemetría
                        return;
                    }

                    // From here Update starts calling LoadTelemetry every frame.
                    _telemetryEnable = true;

                    //Si la telemetría está activa, hace visible el panel.
                    if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
                    {
                        // Full alpha plus raycast blocking and interactability reverse the dimmed
                        // state set in InitializeComponent and OnExitSimulation.
                        telemetryDescriptor.RootCanvas.alpha = 1.0f;
                        telemetryDescriptor.RootCanvas.blocksRaycasts = true;
                        telemetryDescriptor.RootCanvas.interactable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unity per-frame callback; nothing is read while the flag is false.
        /// </summary>
        void Update()
        {
            if (_telemetryEnable)
            {
                LoadTelemetry();
            }
        }

        private void LoadTelemetry()
        {
            // The null check and TryGetValue guard mean a missing image or value leaves the belt
            // indicator as it was; when read, 1 hides it and any other value shows it.
            if (telemetryDescriptor.BeltImage != null && _globalTelemetryService.TryGetValue(TelemetryId.Belt, out value))
            {
                //En ST2000 cuando entra marcha el cinturón está a 1, x lo q lo seteamos al revés.
                SetIndicatorStatus(telemetryDescriptor.BeltImage, value == 1 ? false : true);
            }
            // Each call shows its image only when the value is exactly 1, hides it for any other
            // value, and skips it when the image is null or the value is unavailable.
            UpdateIndicatorStatus(telemetryDescriptor.WorkLightsFrontImage, TelemetryId.FrontWorkLights);
            UpdateIndicatorStatus(telemetryDescriptor.WorkLightsBackImage, TelemetryId.RearWorkLights);
            UpdateIndicatorStatus(telemetryDescriptor.EmergencyLightsImage, TelemetryId.WarningLights);
            UpdateIndicatorStatus(telemetryDescriptor.LowBeamImage, TelemetryId.DipLights);
            UpdateIndicatorStatus(telemetryDescriptor.HighBeamImage, TelemetryId.HighBeam);
            UpdateIndicatorStatus(telemetryDescriptor.RotaryLightsImage, TelemetryId.RotaryLight);
            // The floating dump state comes in the FloatingMode value.
            UpdateIndicatorStatus(telemetryDescriptor.FloatingDumpImage, TelemetryId.FloatingMode);
            UpdateIndicatorStatus(telemetryDescriptor.BucketLockedImage, TelemetryId.BucketLocked);
            UpdateIndicatorStatus(telemetryDescriptor.InputsBlockedImage, TelemetryId.InputsBlocked);
            UpdateIndicatorStatus(telemetryDescriptor.SwingBlockedImage, TelemetryId.SwingBlocked);
            UpdateIndicatorStatus(telemetryDescriptor.AguilonModeImage, TelemetryId.AguilonMode);
            // With RabbitTurtle equal to 1 the rabbit image shows and the turtle hides; any other
            // value shows the turtle and hides the rabbit.
            UpdateSwitchIndicatorStatus(telemetryDescriptor.TurtleModeImage, telemetryDescriptor.RabbitImage, TelemetryId.RabbitTurtle);

            // The shared sliders and cargo text update for every vehicle type before the
            // vehicle-specific branch below.
            LoadMainSlidersTelemetry();

            UpdateCargoInfo();

            // Same test order as InitializationIndicators, so the branch taken here matches the
            // cached descriptor field that the chosen method reads.
            if (telemetryDescriptor.BackhoeLoaderPanel.Available)
            {
                LoadBackhoeLoaderTelemetry();
            }
            else if (telemetryDescriptor.MachineryExcavatorPanel.Available)
            {
                LoadMachineryExcavatorTelemetry();
            }
            else if (telemetryDescriptor.BulldozerPanel.Available)
            {
                LoadBulldozerTelemetry();
            }
            else if (telemetryDescriptor.WheelLoaderPanel.Available)
            {
                LoadWheelLoaderTelemetry();
            }
            else if (telemetryDescriptor.MotograderPanel.Available)
            {
                MotograderTelemetry();
            }
        }

        /// <summary>
        /// The motograder view is drawn only when its own Available flag is set, so a motograder
        /// panel without a view does nothing beyond the shared indicators.
        /// </summary>
        private void MotograderTelemetry()
        {
            if (_MotograderDescriptorElements.motograderView.Available)
            {
                MotograderViewsTelemetry();
            }
        }

        private void MotograderViewsTelemetry()
        {
            MotograderTopViewTelemetry();
            MotograderSideViewTelemetry();
        }

        private void MotograderTopViewTelemetry()
        {
            // Sets the sorting order of the moldboard top image's Canvas to 1 every frame, before
            // the geometry updates below.
            _MotograderDescriptorElements.motograderView.MoldboardTopImage.GetComponent<Canvas>().sortingOrder = 1;

            //WheelAngle
            var wheelAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.SteerPosition), -1f, 1f, telemetryDescriptor.MotograderPanel.motograderView.WheelRotationMin, telemetryDescriptor.MotograderPanel.motograderView.WheelRotationMax);
            // Both wheels get the same angle about the Z axis, the axis a UI image rotates on.
            _MotograderDescriptorElements.motograderView.LeftWheelImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * wheelAngle);
            _MotograderDescriptorElements.motograderView.RightWheelImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * wheelAngle);

            //ArticulationAngle
            var articulationAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.MotograderArticulationPosition), 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.ArticulationRotationMin, telemetryDescriptor.MotograderPanel.motograderView.ArticulationRotationMax);
            _MotograderDescriptorElements.motograderView.ArticulationImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * articulationAngle);

            //DrawbarShiftPosition
            var drawbarShiftPosition = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.MotograderDrawbarShiftPosition), 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.DrawbarShiftRotationMin, telemetryDescriptor.MotograderPanel.motograderView.DrawbarShiftRotationMax);
            // Drawbar shift is shown as a rotation, not a translation, of its image.
            _MotograderDescriptorElements.motograderView.DrawbarShiftImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * drawbarShiftPosition);

            //MoldboardSideShiftPosition
            var mouldBoardSideShiftPosition = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.MotograderMolboardSideShiftPosition), 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.MoldboardSideShiftPositionMin, telemetryDescriptor.MotograderPanel.motograderView.MoldboardSideShiftPositionMax);
            // Side shift moves the moldboard image vertically and keeps its current x, so any
            // horizontal placement from the layout is preserved.
            _MotograderDescriptorElements.motograderView.MoldboardTopImage.rectTransform.anchoredPosition = new Vector2(_MotograderDescriptorElements.motograderView.MoldboardTopImage.rectTransform.anchoredPosition.x, mouldBoardSideShiftPosition);

            //CirclePosition
            var circlePosition = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.MotograderCirclePosition), 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.CircleRotationMin, telemetryDescriptor.MotograderPanel.motograderView.CircleRotationMax);
            // The circle turns through a plain Transform pivot rather than an image, so everything
            // under that pivot turns with it.
            _MotograderDescriptorElements.motograderView.CircleRotationPivot.localRotation = Quaternion.Euler(Vector3.forward * circlePosition);
        }

        private void MotograderSideViewTelemetry()
        {
            //MoldboardTipPosition
            var moldTipPosition = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.MotograderMolboardTipPosition), 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.MoldboardTipRotationMin, telemetryDescriptor.MotograderPanel.motograderView.MoldboardTipRotationMax);
            // Tip position rotates the side-view moldboard image between the descriptor's tip
            // rotation limits.
            _MotograderDescriptorElements.motograderView.MoldboardTipRotationImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * moldTipPosition);

            // Ripper
            var ripperLift = _globalTelemetryService.GetValue(TelemetryId.RipperLift);
            // The single ripper lift reading drives both a vertical offset of the ripper image and
            // the rotation of its arms, so the two stay in step.
            var ripperPosition = MathUtils.Scale(ripperLift, 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.RipperPositionMinValue, telemetryDescriptor.MotograderPanel.motograderView.RipperPositionMaxValue);
            _MotograderDescriptorElements.motograderView.RipperImage.rectTransform.anchoredPosition = new Vector2(_MotograderDescriptorElements.motograderView.RipperImage.rectTransform.anchoredPosition.x, ripperPosition);

            var ripperRotation = MathUtils.Scale(ripperLift, 0, 1f, telemetryDescriptor.MotograderPanel.motograderView.RipperRotationMinValue, telemetryDescriptor.MotograderPanel.motograderView.RipperRotationMaxValue);
            _MotograderDescriptorElements.motograderView.RipperArm1Image.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * ripperRotation);
            // Both arms get the same rotation.
            _MotograderDescriptorElements.motograderView.RipperArm2Image.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * ripperRotation);

        }



        /// <summary>
        /// Like the motograder, the wheel loader view updates only when its Available flag is set.
        /// </summary>
        private void LoadWheelLoaderTelemetry()
        {
            if (_WheelLoaderDescriptorElements.wheelLoaderView.Available)
            {
                WheelLoaderViewsTelemetry();
            }
        }

        private void WheelLoaderViewsTelemetry()
        {
            //Boom angle.
            var angle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.WLBoomPosition), 0f, 1f, telemetryDescriptor.WheelLoaderPanel.wheelLoaderView.BoomRotationMinValue, telemetryDescriptor.WheelLoaderPanel.wheelLoaderView.BoomRotationMaxValue);
            _WheelLoaderDescriptorElements.wheelLoaderView.BoomImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * angle);

            //Bucket angle.
            var bucketAngleValue = _globalTelemetryService.GetValue(TelemetryId.WLBucketPosition);
            var bucketAngle = MathUtils.Scale(bucketAngleValue, 0f, 1f, telemetryDescriptor.WheelLoaderPanel.wheelLoaderView.BucketRotationMinValue, telemetryDescriptor.WheelLoaderPanel.wheelLoaderView.BucketRotationMaxValue);

            _WheelLoaderDescriptorElements.wheelLoaderView.BucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * bucketAngle);


            // The label angle is split at a raw bucket value of 0.2: at or below it the offset
            // covers rack-back, above it the dump range, and 0.2 itself falls on 0 in both
            // branches.
            float angleOffset;
            if (bucketAngleValue <= 0.2f)
            {
                // The input range is given reversed, 0.2 to 0, so a value of 0.2 gives 0 and a
                // value of 0 gives the full rackBackAngle.
                angleOffset = MathUtils.Scale(bucketAngleValue, 0.2f, 0f, 0, telemetryDescriptor.WheelLoaderPanel.wheelLoaderView.rackBackAngle);
            }
            else
            {
                // Above 0.2 the offset runs from 0 at 0.2 up to maxDumpAngle at 1.
                angleOffset = MathUtils.Scale(bucketAngleValue, 0.2f, 1f, 0, telemetryDescriptor.WheelLoaderPanel.wheelLoaderView.maxDumpAngle);
            }
            // F0 rounds to a whole number before the degree sign is appended.
            _WheelLoaderDescriptorElements.wheelLoaderView.bucketAngleText.text = angleOffset.ToString("F0") + "º";
            // Resetting the world rotation each frame keeps the label level whatever rotation its
            // parents carry.
            _WheelLoaderDescriptorElements.wheelLoaderView.bucketAngleText.rectTransform.eulerAngles = Vector3.zero;
        }

        private void LoadBackhoeLoaderTelemetry()
        {
            // With BackhoeMode equal to 1 the backhoe mode image shows and the wheel loader mode
            // image hides; any other value does the reverse.
            UpdateSwitchIndicatorStatus(_backhoeLoaderDescriptorElements.WheelLoaderModeImage, _backhoeLoaderDescriptorElements.BackhoeModeImage, TelemetryId.BackhoeMode);

            if (_backhoeLoaderDescriptorElements.backhoeLoaderView.Available)
            {
                BackhoeLoaderViewTelemetry();
            }
        }

        /// <summary>
        /// A backhoe loader has both a front loader (WL) and a rear backhoe (BL); each part gets
        /// its own telemetry value and rotation limits.
        /// </summary>
        private void BackhoeLoaderViewTelemetry()
        {
            //WLBoom angle.
            var angle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.WLBoomPosition), 0f, 1f, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.WLBoomRotationMinValue, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.WLBoomRotationMaxValue);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.WLBoomImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * angle);

            //WLBucket angle.
            var WLBucketAngleValue = _globalTelemetryService.GetValue(TelemetryId.WLBucketPosition);
            var WLBucketAngle = MathUtils.Scale(WLBucketAngleValue, 0f, 1f, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.WLBucketRotationMinValue, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.WLBucketRotationMaxValue);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.WLBucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * WLBucketAngle);

            //BLBoom angle.
            var BLBoomAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLBoomPosition), 0f, 1f, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLBoomRotationMinValue, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLBoomRotationMaxValue);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.BLBoomImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * BLBoomAngle);

            //BLArm angle.
            var BLArmAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLStickPosition), 0f, 1f, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLStickRotationMinValue, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLStickRotationMaxValue);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.BLStickImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * BLArmAngle);

            //BLBucket angle.
            var BLBucketAngleValue = _globalTelemetryService.GetValue(TelemetryId.BLBucketPosition);
            var BLBucketAngle = MathUtils.Scale(BLBucketAngleValue, 0f, 1f, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLBucketRotationMinValue, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLBucketRotationMaxValue);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.BLBucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * BLBucketAngle);

            // The output range is reversed, so a raw value of 0 shows WLDumpAngle and a raw value
            // of 1 shows 0.
            float WLBucketAngleOffset = MathUtils.Scale(WLBucketAngleValue, 0f, 1f, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.WLDumpAngle, 0);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.WLBucketAngleText.text = WLBucketAngleOffset.ToString("F0") + "º";
            _backhoeLoaderDescriptorElements.backhoeLoaderView.WLBucketAngleText.rectTransform.eulerAngles = Vector3.zero;

            // The rear bucket label runs the other way, from 0 at a raw value of 0 up to
            // BLBucketAngle at 1.
            float BLBucketAngleOffset = MathUtils.Scale(BLBucketAngleValue, 0f, 1f, 0, telemetryDescriptor.BackhoeLoaderPanel.backhoeLoaderView.BLBucketAngle);
            _backhoeLoaderDescriptorElements.backhoeLoaderView.BLBucketAngleText.text = BLBucketAngleOffset.ToString("F0") + "º";
            // Both labels get their world rotation zeroed every frame so the rotating bucket
            // images never tilt the text.
            _backhoeLoaderDescriptorElements.backhoeLoaderView.BLBucketAngleText.rectTransform.eulerAngles = Vector3.zero;
        }

        private void LoadMachineryExcavatorTelemetry()
        {
            // The eco mode image is driven by the PowerMode value; both show only when their value
            // is exactly 1.
            UpdateIndicatorStatus(_excavatorDescriptorElements.IdleModeImage, TelemetryId.IdleMode);
            UpdateIndicatorStatus(_excavatorDescriptorElements.EcoModeImage, TelemetryId.PowerMode);

            // The backhoe view is updated only when it is Available; otherwise only the two mode
            // indicators change.
            if (_excavatorDescriptorElements.excavatorBackhoeView.Available)
            {
                BackhoeViewsTelemetry();
            }
        }

        /// <summary>
        /// The bulldozer has no mode indicators here; everything shown comes from its view, when
        /// Available.
        /// </summary>
        private void LoadBulldozerTelemetry()
        {
            if (_bulldozerDescriptorElements.bulldozerView.Available)
            {
                BulldozerViewsTelemetry();
            }
        }

        private void BulldozerViewsTelemetry()
        {
            //Boom angle.
            var angle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BDZBoomPosition), 0f, 1f, telemetryDescriptor.BulldozerPanel.bulldozerView.BoomRotationMinValue, telemetryDescriptor.BulldozerPanel.bulldozerView.BoomRotationMaxValue);
            _bulldozerDescriptorElements.bulldozerView.BoomArmImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * angle);

            //Blade angle.
            var BladeAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BDZBucketPosition), 0f, 1f, telemetryDescriptor.BulldozerPanel.bulldozerView.BucketRotationMinValue, telemetryDescriptor.BulldozerPanel.bulldozerView.BucketRotationMaxValue);
            _bulldozerDescriptorElements.bulldozerView.BladeImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * BladeAngle);

            //RipperLiftAngle.
            var ripperLiftAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.RipperLift), 0f, 1f, telemetryDescriptor.BulldozerPanel.bulldozerView.RipperLiftRotationMinValue, telemetryDescriptor.BulldozerPanel.bulldozerView.RipperLiftRotationMaxValue);
            _bulldozerDescriptorElements.bulldozerView.RipperLiftImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * ripperLiftAngle);

            //RipperTiltAngle.
            var ripperTiltAngle = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.RipperTilt), 0f, 1f, telemetryDescriptor.BulldozerPanel.bulldozerView.RipperTiltRotationMinValue, telemetryDescriptor.BulldozerPanel.bulldozerView.RipperTiltRotationMaxValue);
            _bulldozerDescriptorElements.bulldozerView.RipperTiltImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * ripperTiltAngle);
        }

        private void LoadMainSlidersTelemetry()
        {
            //RPM
            if (_globalTelemetryService.TryGetValue(TelemetryId.RpmNormalized, out value))
            {
                if (telemetryDescriptor.RPMSlider != null)
                {
                    telemetryDescriptor.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
                }
            }

            if (_globalTelemetryService.TryGetValue(TelemetryId.MotorRotation, out value))
            {
                if (telemetryDescriptor.RPMValueText != null)
                {
                    // Motor rotation is shown with two decimals, for example 1450.5 becomes
                    // "1450.50".
                    telemetryDescriptor.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";
                }
            }

            //Velocity
            telemetryDescriptor.SpeedSlider.value = _globalTelemetryService.GetValue(TelemetryId.VelocityNormalized);
            if (telemetryDescriptor.SpeedValueText != null)
            {
                // Speed text also uses two decimals, for example 12.345 shows "12.35".
                telemetryDescriptor.SpeedValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Velocity):0.00}";
            }
        }

        private void UpdateCargoInfo()
        {
            // Load level is taken as a fraction and cast to int after multiplying by 100, which
            // truncates: 0.457 shows "45 %".
            if (_globalTelemetryService.TryGetValue(TelemetryId.LoadLevel, out var loadValue))
            {
                telemetryDescriptor.LoadValueText.text = string.Format("{0} %", (int)(loadValue * 100));
            }

            if (_globalTelemetryService.TryGetValue(TelemetryId.CargoUnloaded, out var unloadValue))
            {
                // Unloaded cargo keeps one decimal, for example 12.34 shows "12.3 t".
                telemetryDescriptor.UnloadValueText.text = $"{unloadValue:0.0} t";
            }
        }

        /// <summary>
        /// Besides rotating the excavator parts, this moves three marker images onto reference
        /// transforms and turns their resulting layout positions into centimetre readings.
        /// </summary>
        private void BackhoeViewsTelemetry()
        {
            //Swing angle
            float coefficient = MathUtils.GetDecimalPart(_globalTelemetryService.GetValue(TelemetryId.BLSwingPosition), 2);
            // A negative coefficient is wrapped into a positive angle: -0.25 gives (1 - 0.25) *
            // 360 = 270, the same as 0.75 gives in the other branch.
            float fAngle = coefficient >= 0 ? 360 * coefficient : (1 + coefficient) * 360;
            // The int cast truncates for the label, so 269.9 shows 269, while the image below uses
            // the unrounded angle.
            int angle = (int)fAngle;
            _excavatorDescriptorElements.excavatorBackhoeView.RotationDegreesValueText.text = string.Format("{0}", angle.ToString() + " º");
            // The top-view image rotates by the negated angle so a growing swing value turns it
            // the opposite way around Z.
            _excavatorDescriptorElements.excavatorBackhoeView.HighViewRotationImage.rectTransform.localEulerAngles = Vector3.forward * (-1 * fAngle);

            //Boom angle
            var angleBoom = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLBoomPosition), 0f, 1f, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BoomRotationMinValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BoomRotationMaxValue);
            _excavatorDescriptorElements.excavatorBackhoeView.BoomImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * angleBoom);

            //Arm angle
            var angleArm = MathUtils.Scale(_globalTelemetryService.GetValue(TelemetryId.BLStickPosition), 0f, 1f, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.ArmRotationMinValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.ArmRotationMaxValue);
            _excavatorDescriptorElements.excavatorBackhoeView.ArmImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * angleArm);

            //Bucket angle.
            var bucketValue = _globalTelemetryService.GetValue(TelemetryId.BLBucketPosition);
            var angleBucket = MathUtils.Scale(bucketValue, 0f, 1f, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketRotationMinValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketRotationMaxValue);
            _excavatorDescriptorElements.excavatorBackhoeView.RearBucketImage.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * angleBucket);
            //Dump angle offset
            var angleBucketOffset = MathUtils.Scale(bucketValue, 0f, 1f, 0, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketRotationAngle);
            _excavatorDescriptorElements.excavatorBackhoeView.BucketAngleText.text = angleBucketOffset.ToString("F0") + "º";
            // The label's world rotation is reset so it stays level while the bucket image
            // rotates.
            _excavatorDescriptorElements.excavatorBackhoeView.BucketAngleText.rectTransform.eulerAngles = Vector3.zero;

            //Bucket points position.
            Vector3 auxVector = Vector3.one;
            // The highest-point reference's world position is captured once and used both for the
            // highest marker's height and the length marker's x.
            var position = _excavatorDescriptorElements.excavatorBackhoeView.BucketHighestPointReference.position;
            var indicatorLowestPoint = _excavatorDescriptorElements.excavatorBackhoeView.BucketLowestPointIndicator.rectTransform;

            auxVector.x = indicatorLowestPoint.position.x;
            auxVector.y = _excavatorDescriptorElements.excavatorBackhoeView.BucketLowestPointReference.position.y;
            auxVector.z = 0;

            // The lowest marker keeps its own world x and takes the lowest reference's world y, so
            // it slides only vertically.
            indicatorLowestPoint.position = auxVector;
            var indicatorHighestPoint = _excavatorDescriptorElements.excavatorBackhoeView.BucketHighestPointIndicator.rectTransform;

            auxVector.x = indicatorHighestPoint.position.x;
            auxVector.y = position.y;
            // The highest marker likewise keeps its x and takes the highest reference's y.
            indicatorHighestPoint.position = auxVector;

            //Arm points position.
            var indicatorLength = _excavatorDescriptorElements.excavatorBackhoeView.LengthIndicator.rectTransform;
            auxVector.x = position.x;
            auxVector.y = indicatorLength.position.y;
            // The length marker keeps its y and takes the highest reference's x, so it tracks
            // horizontal reach.
            indicatorLength.position = auxVector;

            //Bucket position values
            var indicatorHighestPointPos = MathUtils.Scale(indicatorHighestPoint.anchoredPosition.y, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestPointMinValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestPointMaxValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketLowestHeightInSpecifications, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestHeightInSpecifications);
            // Clamping keeps the reading inside the specification heights when the marker moves
            // past the layout range.
            indicatorHighestPointPos = Mathf.Clamp(indicatorHighestPointPos, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketLowestHeightInSpecifications, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestHeightInSpecifications);
            // The int cast truncates to whole centimetres.
            _excavatorDescriptorElements.excavatorBackhoeView.BucketHighestPointValueText.text = string.Format("{0}", ((int)indicatorHighestPointPos).ToString() + " cm");


            // The lowest marker is converted with the same layout and specification ranges as the
            // highest one.
            var indicatorLowestPointPos = MathUtils.Scale(indicatorLowestPoint.anchoredPosition.y, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestPointMinValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestPointMaxValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketLowestHeightInSpecifications, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestHeightInSpecifications);
            indicatorLowestPointPos = Mathf.Clamp(indicatorLowestPointPos, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketLowestHeightInSpecifications, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.BucketHighestHeightInSpecifications);
            _excavatorDescriptorElements.excavatorBackhoeView.BucketLowestPointValueText.text = string.Format("{0}", ((int)indicatorLowestPointPos).ToString() + " cm");


            // Reach is read from the length marker's anchored x and mapped from the descriptor's
            // length range to 0 through the maximum arm length.
            var indicatorLengthValue = MathUtils.Scale(indicatorLength.anchoredPosition.x, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.LengthMinValue, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.LengthMaxValue, 0, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.MaxArmLenghtInSpecifications);
            indicatorLengthValue = Mathf.Clamp(indicatorLengthValue, 0, telemetryDescriptor.MachineryExcavatorPanel.excavatorBackhoeView.MaxArmLenghtInSpecifications);
            // Unlike the heights, this value is not cast to int, so the label uses the float's
            // default ToString.
            _excavatorDescriptorElements.excavatorBackhoeView.LengthValueText.text = string.Format("{0}", indicatorLengthValue.ToString() + " cm");
        }

        /// <summary>
        /// Drives a pair of images as a two-way switch: exactly 1 shows the second and hides the
        /// first, any other value does the reverse, and nothing changes if either image is null or
        /// the value is unavailable.
        /// </summary>
        private void UpdateSwitchIndicatorStatus(Image switchIndicator0, Image switchIndicator1, TelemetryId telemetryId)
        {
            if (switchIndicator0 != null && switchIndicator1 != null && _globalTelemetryService.TryGetValue(telemetryId, out value))
            {
                SetIndicatorStatus(switchIndicator0, value == 1 ? false : true);
                SetIndicatorStatus(switchIndicator1, value == 1 ? true : false);
            }
        }

        /// <summary>
        /// Shows the image only for a value of exactly 1 and hides it otherwise; the float
        /// comparison is exact, so 0.999 hides it.
        /// </summary>
        private void UpdateIndicatorStatus(Image indicator, TelemetryId indicatorId)
        {
            if (indicator != null && _globalTelemetryService.TryGetValue(indicatorId, out value))
            {
                SetIndicatorStatus(indicator, value == 1 ? true : false);
            }
        }

        /// <summary>
        /// The call is skipped when the image is null, so callers can pass images the descriptor
        /// leaves unset.
        /// </summary>
        private void SetIndicatorStatus(Image indicator, bool enable)
        {
            if (indicator != null)
            {
                // A zero duration applies the change at once; the target alpha is 255 to show and
                // 0 to hide.
                indicator.CrossFadeAlpha(enable ? 255 : 0, 0, false);
            }
        }

        /// <summary>
        /// Handles the orchestrator's back-from-simulation event; polling stays off until
        /// CheckTelemetryActivation runs again from initialization or the service-ready event.
        /// </summary>
        private void OnExitSimulation()
        {
            // Clearing the flag first stops Update from calling LoadTelemetry from the next frame
            // on.
            _telemetryEnable = false;

            //Deshabilitar el panel de telemetría.
            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootCanvas))
            {
                // Same dimmed, non-interactive state that InitializeComponent sets before
                // activation.
                telemetryDescriptor.RootCanvas.alpha = 0.5f;
                telemetryDescriptor.RootCanvas.blocksRaycasts = false;
                telemetryDescriptor.RootCanvas.interactable = false;
            }
        }
    }
}

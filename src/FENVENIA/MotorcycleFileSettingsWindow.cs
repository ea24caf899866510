/*
 * Provides a runtime tuning window for the player motorcycle's steering, lean, engine, gearbox,
 * brake and fall-off settings, and saves or loads those settings as JSON files. DoStart finds the
 * motorcycle once and caches the components the window edits, and every later GUI pass writes the
 * edited values straight back into them. Both curve editors wrap the lean controller's curves and
 * are rebuilt after each load. Saving copies the live values into a MotorcycleFileSettings object.
 * Loading hands the cached components to MotorcycleFileSettingsUtils.LoadFromJSON. File paths come
 * from the text-box names through the manager's FilenameExtension.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

namespace FENVENIA
{
    namespace PerformanceDebugger
    {
        namespace Windows
        {
            public class MotorcycleFileSettingsWindow : BaseWindow
            {
                /// <summary>
                /// Each open flag is flipped by PrintOpenSymbol and decides whether its section's
                /// fields are drawn on the current pass.
                /// </summary>
                private bool openTurningParameters;
                private bool openHandleBarCurveParameters;
                private bool openInclinationCurveParameters;
                private bool openEngineParameters;
                private bool openBrakeParameters;
                private bool openFallOffParameters;
                private bool enableAllFallOff;
                private bool openPanelParameters;
                private bool lastFallOffValue;

                /// <summary>
                /// Kept between passes because GUILayout.BeginScrollView takes the old position and
                /// returns the scrolled one.
                /// </summary>
                private Vector2 scroll = Vector2.zero;

                /// <summary>
                /// These hold the contents of the save and load text boxes, and GetFullPath turns
                /// them into paths.
                /// </summary>
                private string saveName;
                private string loadName;

                /// <summary>
                /// Holds the last "Saved at" or "Loaded from" message. PrintLog shows it, and it
                /// has no value until a file button has been pressed.
                /// </summary>
                private string log;

                private Vector2 size = new Vector2(1000f, 800f);

                /// <summary>
                /// These component references are looked up once in DoStart and used by every
                /// section, by saving and by loading.
                /// </summary>
                private MotorcycleLeanWorkarround leanController;
                private VPTwoWheelController vp;

                /// <summary>
                /// Both editors are built on the lean controller's current curves, at start and
                /// again after each load.
                /// </summary>
                private RuntimeCurveEditor handleBarCurveEditor;
                private RuntimeCurveEditor inclinationCurveEditor;
                private BodyLeanHandler visualInclination;
                private FallOffGenerator fallOffGenerator;
                private MotorcycleFileSettingsManager fileSettingsManager;
                private FilenameExtension filenameExtension;

                protected override Vector2 WindowSize()
                {
                    return size;
                }

                /// <summary>
                /// Requires a TellaDor UserVehicleMotorcycle in the scene with a
                /// MotorcycleFileSettingsManager among its children. Without them the lookups below
                /// throw before the curve editors exist.
                /// </summary>
                protected override void DoStart()
                {
                    var mc = GameObject.FindObjectOfType<TellaDor.Vehicles.UserVehicleMotorcycle>();
                    vp = mc.GetComponentInChildren<VPTwoWheelController>();
                    leanController = mc.GetComponentInChildren<MotorcycleLeanWorkarround>();
                    visualInclination = mc.GetComponentInVehicle<BodyLeanHandler>();
                    fallOffGenerator = mc.GetComponentInChildren<FallOffGenerator>();

                    fileSettingsManager = mc.GetComponentInChildren<MotorcycleFileSettingsManager>();
                    // The filename extension object handles name generation and full-path building
                    // for both file operations.
                    filenameExtension = fileSettingsManager.filenameExtension;

                    // The save box starts with GenerateNextFileName's result. The load box starts
                    // with the current Filename, the same name that "Override default
                    // configuration" writes to.
                    saveName = filenameExtension.GenerateNextFileName();
                    loadName = filenameExtension.Filename;

                    // Must run after leanController is assigned, because the editors are built
                    // from its curves.
                    CreateCurveEditor();
                }

                /// <summary>
                /// Each editor is built from the curve object the lean controller holds at call
                /// time and then initialised. Calling this again replaces both editors.
                /// </summary>
                private void CreateCurveEditor()
                {
                    handleBarCurveEditor = new RuntimeCurveEditor(leanController.handlebarCurve);
                    handleBarCurveEditor.Init();

                    inclinationCurveEditor = new RuntimeCurveEditor(leanController.inclinationCurve);
                    inclinationCurveEditor.Init();
                }

                /// <summary>
                /// Draws the collapsible sections inside a scroll view, then the file controls and
                /// log outside it, so those stay in view however far the sections are scrolled.
                /// </summary>
                protected override void PrintWindow()
                {
                    // Set on every pass from whether the two-wheel controller reference is
                    // missing.
                    OpenIsDirty = vp == null;
                    scroll = GUILayout.BeginScrollView(scroll);
                    PrintTurningParameters();
                    PrintSpace();

                    PrintHandlebarParameters();
                    PrintSpace();

                    PrintInclinationParameters();
                    PrintSpace();

                    PrintEngineParameters();
                    PrintSpace();

                    PrintBrakesParameters();
                    PrintSpace();

                    PrintFallOffParameters();
                    PrintSpace();
                    GUILayout.EndScrollView();

                    PrintFileOptions();
                    PrintLog();
                }

                /// <summary>
                /// Each field pairs a 150-wide label with a float box whose return value is
                /// assigned straight back to the component on every pass while the section is open,
                /// so edits take effect immediately.
                /// </summary>
                private void PrintTurningParameters()
                {
                    PrintOpenSymbol(ref openTurningParameters, "Turning Parameters");
                    if (openTurningParameters)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Max Steer Angle: ", GUILayout.Width(150));
                        vp.maxSteerAngle = PrintFloat(vp.maxSteerAngle, 150);

                        GUILayout.Label("Max Steer Front Angle For Inclination: ", GUILayout.Width(150));
                        leanController.maxSteerFrontAngleForInclinationHelp = PrintFloat(leanController.maxSteerFrontAngleForInclinationHelp, 150);

                        GUILayout.Label("Max Steer Back Angle: ", GUILayout.Width(150));
                        leanController.maxSteerBackAngle = PrintFloat(leanController.maxSteerBackAngle, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Angular Drag: ", GUILayout.Width(150));
                        leanController.angularDrag = PrintFloat(leanController.angularDrag, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Max Visual Inclination: ", GUILayout.Width(150));
                        visualInclination.maxLean = PrintFloat(visualInclination.maxLean, 150);

                        GUILayout.Label("Max Speed for turning: ", GUILayout.Width(150));
                        leanController.MaxSpeed = PrintFloat(leanController.MaxSpeed, 150);

                        GUILayout.Label("Inclination Deadzone: ", GUILayout.Width(150));
                        leanController.inclinationDeadzone = PrintFloat(leanController.inclinationDeadzone, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Body Inclination Multiplier: ", GUILayout.Width(150));
                        leanController.bodyInclinationMultiplier = PrintFloat(leanController.bodyInclinationMultiplier, 150);

                        GUILayout.Label("Head Turning Inclination Multiplier: ", GUILayout.Width(150));
                        leanController.headInclinationMultiplier = PrintFloat(leanController.headInclinationMultiplier, 150);

                        GUILayout.Label("Head Pitch Deadzone: ", GUILayout.Width(150));
                        leanController.headPitchDeadzone = PrintFloat(leanController.headPitchDeadzone, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        // The toggle's return overwrites counterSteering directly, so clicking it
                        // switches the behaviour at once.
                        leanController.counterSteering = PrintToogle("Activate Counter Steering", leanController.counterSteering, 150);

                        GUILayout.Label("Seat sensors inclination factor: ", GUILayout.Width(150));
                        leanController.seatSensorLeanFactor = PrintFloat(leanController.seatSensorLeanFactor, 150);

                        GUILayout.Label("VR stick inclinometer inclination factor: ", GUILayout.Width(150));
                        leanController.inclinometerLeanFactor = PrintFloat(leanController.inclinometerLeanFactor, 150);
                        GUILayout.EndHorizontal();
                    }
                }

                private void PrintHandlebarParameters()
                {
                    PrintOpenSymbol(ref openHandleBarCurveParameters, "Handle Bar Curve Parameters");
                    if (openHandleBarCurveParameters)
                    {
                        GUILayout.Label("Handle Bar Curve: ", GUILayout.Width(150));

                        // While this section is open, the editor's ModifyCurve result replaces the
                        // lean controller's handlebar curve on every pass.
                        leanController.handlebarCurve = handleBarCurveEditor.ModifyCurve();
                    }
                }

                private void PrintInclinationParameters()
                {
                    PrintOpenSymbol(ref openInclinationCurveParameters, "Inclination Curve Parameters");
                    if (openInclinationCurveParameters)
                    {
                        GUILayout.Label("Inclination Curve: ", GUILayout.Width(150));

                        // Same pattern as the handlebar curve: the editor's result is written back
                        // to inclinationCurve on each pass while the section is open.
                        leanController.inclinationCurve = inclinationCurveEditor.ModifyCurve();
                    }
                }

                private void PrintEngineParameters()
                {
                    PrintOpenSymbol(ref openEngineParameters, "Engine Parameters");
                    if (openEngineParameters)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Idle RPM: ", GUILayout.Width(150));
                        vp.engine.idleRpm = PrintFloat(vp.engine.idleRpm, 150);

                        GUILayout.Label("Peak RPM: ", GUILayout.Width(150));
                        vp.engine.peakRpm = PrintFloat(vp.engine.peakRpm, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Idle RPM Torque: ", GUILayout.Width(150));
                        vp.engine.idleRpmTorque = PrintFloat(vp.engine.idleRpmTorque, 150);

                        GUILayout.Label("Peak RPM Torque: ", GUILayout.Width(150));
                        vp.engine.peakRpmTorque = PrintFloat(vp.engine.peakRpmTorque, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.Label(" ");

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Max RPM: ", GUILayout.Width(150));
                        vp.engine.maxRpm = PrintFloat(vp.engine.maxRpm, 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Gear 1 ratio : ", GUILayout.Width(150));
                        // Indexes 0 to 4 are read directly, so forwardGearRatios needs at least
                        // five entries or opening this section throws. Any further gears are not
                        // shown.
                        vp.gearbox.forwardGearRatios[0] = PrintFloat(vp.gearbox.forwardGearRatios[0], 150);

                        GUILayout.Label("Gear 2 ratio : ", GUILayout.Width(150));
                        vp.gearbox.forwardGearRatios[1] = PrintFloat(vp.gearbox.forwardGearRatios[1], 150);

                        GUILayout.Label("Gear 3 ratio : ", GUILayout.Width(150));
                        vp.gearbox.forwardGearRatios[2] = PrintFloat(vp.gearbox.forwardGearRatios[2], 150);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Gear 4 ratio : ", GUILayout.Width(150));
                        vp.gearbox.forwardGearRatios[3] = PrintFloat(vp.gearbox.forwardGearRatios[3], 150);

                        GUILayout.Label("Gear 5 ratio : ", GUILayout.Width(150));
                        vp.gearbox.forwardGearRatios[4] = PrintFloat(vp.gearbox.forwardGearRatios[4], 150);
                        GUILayout.EndHorizontal();
                    }
                }

                private void PrintBrakesParameters()
                {
                    PrintOpenSymbol(ref openBrakeParameters, "Brakes Parameters");
                    if (openBrakeParameters)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Front Brakes: ", GUILayout.Width(150));
                        // "Front Brakes" edits maxBrakeTorque and "Rear Brakes" edits
                        // handbrakeTorque. WriteToJSON saves them as frontBrakes and rearBrakes
                        // under the same pairing.
                        vp.brakes.maxBrakeTorque = PrintFloat(vp.brakes.maxBrakeTorque, 150);

                        GUILayout.Label("Rear Brakes: ", GUILayout.Width(150));
                        vp.brakes.handbrakeTorque = PrintFloat(vp.brakes.handbrakeTorque, 150);
                        GUILayout.EndHorizontal();
                    }
                }

                private void PrintFallOffParameters()
                {
                    PrintOpenSymbol(ref openFallOffParameters, "Fall Off Parameters");
                    if (openFallOffParameters)
                    {
                        GUILayout.BeginHorizontal();
                        // The fall-off toggles use a 250 width, wider than the 150 used in the
                        // other sections.
                        fallOffGenerator.checkBrakesWithLowGrip = PrintToogle("If Brakes Have Low Grip", fallOffGenerator.checkBrakesWithLowGrip, 250);
                        fallOffGenerator.checkCollision = PrintToogle("If Collision", fallOffGenerator.checkCollision, 250);
                        fallOffGenerator.checkFrontBrake = PrintToogle("If Wrong Braking", fallOffGenerator.checkFrontBrake, 250);
                        // The rear-brake check has no toggle of its own and is copied from the
                        // front-brake toggle on every pass, so both always match while this
                        // section is drawn.
                        fallOffGenerator.checkRearBrake = fallOffGenerator.checkFrontBrake;
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        fallOffGenerator.checkLean = PrintToogle("Because Lean", fallOffGenerator.checkLean, 250);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        fallOffGenerator.checkHandlebar = PrintToogle("Because Handlebar", fallOffGenerator.checkHandlebar, 250);
                        // The speed and deadzone fields are drawn only while the handlebar check
                        // is on. Their values are kept, and still saved, when it is off.
                        if (fallOffGenerator.checkHandlebar)
                        {
                            GUILayout.Label("From speed: ", GUILayout.Width(250));
                            // The two handlebar fields are only 50 wide, next to 250-wide labels.
                            fallOffGenerator.startingSpeedForHandlerbarFallOff = PrintFloat(fallOffGenerator.startingSpeedForHandlerbarFallOff, 50);

                            GUILayout.Label("Handlerbar Steer Deadzone: ", GUILayout.Width(250));
                            fallOffGenerator.handlerbarDeadZoneFallOff = PrintFloat(fallOffGenerator.handlerbarDeadZoneFallOff, 50);
                        }
                        GUILayout.EndHorizontal();
                    }
                }

                /// <summary>
                /// Draws the save row and the load row. Each button acts on the text-box value from
                /// the previous pass, because the text fields are drawn after the buttons.
                /// </summary>
                private void PrintFileOptions()
                {
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("Override default configuration"))
                    {
                        // Replaces the save box contents with the current Filename, so the box
                        // keeps that name after the override and a later "Write To File" writes
                        // the same file unless it is edited.
                        saveName = filenameExtension.Filename;
                        string savePath = GetSavePath();
                        log = ("Saved at: " + savePath);
                        // The log message is set before the write.
                        WriteToJSON(savePath);
                    }
                    if (GUILayout.Button("Write To File"))
                    {
                        string savePath = GetSavePath();
                        log = ("Saved at: " + savePath);
                        WriteToJSON(savePath);
                    }

                    saveName = GUILayout.TextField(saveName, GUILayout.Width(150));
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("Load From File"))
                    {
                        string loadPath = GetLoadPath();
                        log = ("Loaded from: " + loadPath);
                        LoadFromJSON(loadPath);
                        // The editors are rebuilt after loading so they wrap the curves the lean
                        // controller holds after the load, not the ones captured at start.
                        // Otherwise the next open curve section would write the editor's curve
                        // back over the loaded one.
                        CreateCurveEditor();
                    }
                    loadName = GUILayout.TextField(loadName, GUILayout.Width(150));
                    GUILayout.EndHorizontal();
                }

                private void PrintLog()
                {
                    // Shows the message as a text field, not a label.
                    GUILayout.TextField(log);
                }

                private void LoadFromJSON(string fullpath)
                {
                    // The load writes into the same component instances this window edits, so the
                    // loaded values appear in the fields on the next pass.
                    MotorcycleFileSettingsUtils.LoadFromJSON(fullpath, vp, leanController, visualInclination, fallOffGenerator);
                }

                private void PrintSpace()
                {
                    GUILayout.Label(" ", GUILayout.Height(30));
                }

                /// <summary>
                /// Draws a 25-wide arrow button followed by the section label. A click negates the
                /// referenced flag, and the arrow shows "▼" when the section is open and "▶" when
                /// it is closed.
                /// </summary>
                private void PrintOpenSymbol(ref bool openValue, string label)
                {
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button((openValue ? "▼" : "▶"), GUILayout.Width(25)))
                    {
                        openValue = !openValue;
                    }
                    GUILayout.Label(label);
                    GUILayout.EndHorizontal();
                }

                /// <summary>
                /// Delegates to GUIFloatFieldHelper and returns its result. Callers assign that
                /// result back to the edited field.
                /// </summary>
                private float PrintFloat(float value, float width)
                {
                    return GUIFloatFieldHelper.FloatField(value, width);
                }

                private bool PrintToogle(string label, bool value, float width)
                {
                    // GUILayout.Toggle takes the value first and the label second, the opposite
                    // order from this helper's parameters.
                    return GUILayout.Toggle(value, label, GUILayout.Width(width));
                }

                /// <summary>
                /// Copies every value the sections edit into a fresh settings object and serialises
                /// it to the given path. The rear-brake check is not stored separately, because the
                /// window keeps it equal to the front-brake check.
                /// </summary>
                private void WriteToJSON(string fullpath)
                {
                    MotorcycleFileSettingsUtils.MotorcycleFileSettings saveData = new MotorcycleFileSettingsUtils.MotorcycleFileSettings();

                    // Set Default Values
                    saveData.maxSteerAngle = vp.maxSteerAngle;

                    saveData.maxSteerFrontAngleForInclination = leanController.maxSteerFrontAngleForInclinationHelp;
                    saveData.maxSteerBackAngle = leanController.maxSteerBackAngle;

                    saveData.maxVisualInclination = visualInclination.maxLean;
                    saveData.maxSpeedForTurning = leanController.MaxSpeed;
                    saveData.inclinationDeadzone = leanController.inclinationDeadzone;

                    saveData.bodyInclinationMultiplier = leanController.bodyInclinationMultiplier;
                    saveData.headInclinationMultiplier = leanController.headInclinationMultiplier;
                    saveData.headPitchDeadzone = leanController.headPitchDeadzone;

                    saveData.seatSensorsLeanFactor = leanController.seatSensorLeanFactor;
                    saveData.inclinometerLeanFactor = leanController.inclinometerLeanFactor;

                    saveData.counterSteering = leanController.counterSteering;

                    saveData.angularDrag = leanController.angularDrag;

                    // Set Fall Off
                    saveData.brakesFallOff = fallOffGenerator.checkFrontBrake;
                    // The low-grip, collision, handlebar and lean checks map one to one onto the
                    // saved fields, along with the handlebar speed and deadzone values.
                    saveData.brakesLowGripFallOff = fallOffGenerator.checkBrakesWithLowGrip;
                    saveData.collisionFallOff = fallOffGenerator.checkCollision;
                    saveData.handlebarFallOff = fallOffGenerator.checkHandlebar;
                    saveData.leanFallOff = fallOffGenerator.checkLean;
                    saveData.startingSpeedForHandlerbarFallOff = fallOffGenerator.startingSpeedForHandlerbarFallOff;
                    saveData.handlerbarDeadZoneFallOff = fallOffGenerator.handlerbarDeadZoneFallOff;

                    // Set Curves
                    saveData.handlebarCurve = leanController.handlebarCurve;
                    // The curves saved are the lean controller's current ones, which include any
                    // curve-editor changes made while a curve section was open.
                    saveData.inclinationCurve = leanController.inclinationCurve;

                    // Set Engine
                    saveData.idleRPM = vp.engine.idleRpm;
                    saveData.idleRPMTorque = vp.engine.idleRpmTorque;

                    saveData.peakRPM = vp.engine.peakRpm;
                    saveData.peakRPMTorque = vp.engine.peakRpmTorque;

                    saveData.maxRPM = vp.engine.maxRpm;

                    // Set Brakes
                    saveData.frontBrakes = vp.brakes.maxBrakeTorque;
                    saveData.rearBrakes = vp.brakes.handbrakeTorque;

                    // Set Gear Ratios
                    saveData.gearRatios = vp.gearbox.forwardGearRatios;

                    // The directory is created first because File.CreateText needs the target
                    // directory to exist.
                    string directoryPath = WriteTempFileUtils.ExtractDirectory(fullpath);
                    WriteTempFileUtils.CreateDirectory(directoryPath);
                    // CreateText replaces any existing file at this path, so writing reuses a name
                    // by overwriting it.
                    System.IO.StreamWriter file = System.IO.File.CreateText(fullpath);

                    // Passing true makes JsonUtility produce indented, human-readable JSON.
                    string JSON_Content = JsonUtility.ToJson(saveData, true);
                    file.WriteLine(JSON_Content);

                    file.Close();
                }

                private string GetSavePath()
                {
                    return GetFullPath(saveName);
                }

                private string GetLoadPath()
                {
                    return GetFullPath(loadName);
                }

                /// <summary>
                /// Save and load paths are both built by the same FilenameExtension.GetFullPath, so
                /// an unchanged name writes and reads the same file.
                /// </summary>
                private string GetFullPath(string filename)
                {
                    return filenameExtension.GetFullPath(filename);
                }
            }
        }
    }
}

/*
 * Gives live control over the force feedback, rumble and effect settings of the main vehicle's
 * wheel device input, drawn with Unity's immediate-mode GUI, and saves or loads those settings as
 * JSON files. DoStart looks up the wheel input component and the file settings component once,
 * then fills the save and load name fields. On every GUI pass PrintWindow draws the parameter
 * sections inside a scroll view. Each slider, toggle and float field writes its value straight
 * back into the live component. The buttons below the scroll view build a full path through the
 * shared FilenameExtension, then either write a JSON copy of the settings or load a file into the
 * component.
 */
using System.IO;

using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Hooks into its BaseWindow by overriding WindowSize, DoStart and PrintWindow. All editing
    /// state lives in this instance's fields, so it carries over from one GUI pass to the next.
    /// </summary>
    public class SimucubeFileSettingsWindow : BaseWindow
    {
        /// <summary>
        /// Filled by Zenject field injection. DoStart reads MainVehicle from it, so injection must
        /// be done before DoStart runs.
        /// </summary>
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        /// <summary>
        /// Foldout states for the three collapsible sections. They start false, so every section
        /// opens collapsed. PrintOpenSymbol flips them by ref.
        /// </summary>
        bool openForceFeedbackParameters;
        bool openRumbleParameters;
        bool openJALTALOREffectsParameters;

        /// <summary>
        /// Bound to the two text fields in PrintFileOptions and read only when a button is pressed,
        /// so whatever the user last typed is the name that gets used.
        /// </summary>
        private string saveName;
        private string loadName;

        /// <summary>
        /// Last save or load message shown by PrintLog. It stays null until a file button is
        /// pressed for the first time.
        /// </summary>
        private string log;

        /// <summary>
        /// Kept as a field because BeginScrollView returns the new position, which has to be passed
        /// back in on the next pass.
        /// </summary>
        Vector2 scroll = Vector2.zero; //La posición del scroll.
        /// <summary>
        /// Returned as-is by WindowSize, so the window is 1000 by 800 unless this field is changed.
        /// </summary>
        Vector2 size = new Vector2(1000, 800);

        /// <summary>
        /// The live component that every control in the window reads and writes. PrintWindow flags
        /// OpenIsDirty when it is null.
        /// </summary>
        VehiclePhysics.JALTALOR_VPWheelDeviceInput vpWheelDeviceInput;
        /// <summary>
        /// Read only in DoStart, to get hold of its FilenameExtension.
        /// </summary>
        VehicleDynamics.SimucubeFileSettingsComponent fileSettingsManager;

        /// <summary>
        /// Shared source of default file names and full paths for both saving and loading.
        /// </summary>
        FilenameExtension filenameExtension;

        /// <summary>
        /// Holds the GUI color in effect before PrintStaticParams tints its labels, so the color
        /// can be put back afterwards.
        /// </summary>
        Color _guiColor;

        protected override Vector2 WindowSize()
        {
            return size;
        }


        /// <summary>
        /// Steps run in a set order: fileSettingsManager has to be resolved before its
        /// FilenameExtension is read, and filenameExtension has to be set before the two names are
        /// generated from it.
        /// </summary>
        protected override void DoStart()
        {
            vpWheelDeviceInput = _vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.JALTALOR_VPWheelDeviceInput>();

            fileSettingsManager = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.SimucubeFileSettingsComponent>();

            filenameExtension = fileSettingsManager.FilenameExtension;

            // The save field starts with whatever GenerateNextFileName returns, while the load
            // field starts with the extension's current Filename. That Filename is also the name
            // the "Override default configuration" button writes to.
            saveName = filenameExtension.GenerateNextFileName();
            loadName = filenameExtension.Filename;
        }

        protected override void PrintWindow()
        {
            // Sets the base window's OpenIsDirty flag to true whenever no wheel device input was
            // found on the vehicle, and clears it otherwise. This is recomputed on every pass.
            OpenIsDirty = (vpWheelDeviceInput == null);

            // Only the parameter sections scroll. The file buttons and the log come after
            // EndScrollView, so they stay fixed below the scrolled area.
            scroll = GUILayout.BeginScrollView(scroll);
            {
                PrintBaseParams();
                PrintSpace();

                PrintForceFeedbackParams();
                PrintSpace();

                PrintRumbleParams();
                PrintSpace();

                PrintJALTALOREffectsParams();

                // The live readouts come last and have no foldout, so they are always shown under
                // the effects section without a spacer before them.
                PrintStaticParams();
            }
            GUILayout.EndScrollView();

            // Drawn after the scroll view closes, so the save and load controls remain reachable
            // however long the expanded sections get.
            PrintFileOptions();
            PrintLog();
        }

        /// <summary>
        /// Draws a boxed group with the device index as a read-only label and the wheel range as a
        /// slider from 180 to 1800. The slider writes its result straight into
        /// configuredWheelRange.
        /// </summary>
        void PrintBaseParams()
        {
            GUILayout.BeginVertical(GUI.skin.box);
            {
                GUILayout.Label($"Device Index: {vpWheelDeviceInput.deviceIndex}");
                RuntimeOnGUIUtils.PrintSlider("Configured Wheel Range", vpWheelDeviceInput.configuredWheelRange, 180, 1800, out vpWheelDeviceInput.configuredWheelRange);
            }
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Shows three read-only values from the wheel input on every pass. Force and damper labels
        /// turn red when the value is above 1.
        /// </summary>
        void PrintStaticParams()
        {
            // Captured at each call rather than once, so the restore at the end always returns to
            // whatever color was active when this method started.
            _guiColor = GUI.color;

            GUILayout.BeginVertical(GUI.skin.box);
            {
                GUILayout.Label($"CurrentSteerInput: {vpWheelDeviceInput.currentSteerInput} (% de entrada que se está recibiendo desde el volante, [-1, +1])");
                // Only values above 1 trigger the tint. For example, a factor of 1.2 shows red,
                // while 0.8 or -1.5 keeps the saved color. Each line sets the color anew, so one
                // red label does not carry over to the next.
                GUI.color = (vpWheelDeviceInput.currentForceFactor > 1) ? Color.red : _guiColor;
                GUILayout.Label($"CurrentForceFactor: {vpWheelDeviceInput.currentForceFactor} (% de fuerza que se le está mandando al motor,  [-1, +1])");
                GUI.color = (vpWheelDeviceInput.currentDamperFactor > 1) ? Color.red : _guiColor;
                GUILayout.Label($"CurrentDamperFactor: {vpWheelDeviceInput.currentDamperFactor} (% de resistencia que se le manda al motor, [0, 1])");
            }
            GUILayout.EndVertical();
            // Restores the color after the box closes, so PrintFileOptions and PrintLog, drawn
            // later in the same pass, are not tinted red.
            GUI.color = _guiColor;
        }

        /// <summary>
        /// Toggle header, then, while the section is open, the force feedback settings. Logical
        /// tire width uses a free float field with no bounds. Every other setting is a slider
        /// clamped to the range given in its call, such as 0 to 2 for the two intensities and 0 to
        /// 10 for friction max speed.
        /// </summary>
        void PrintForceFeedbackParams()
        {
            PrintOpenSymbol(ref openForceFeedbackParameters, "Force Feedback Parameters");
            if (openForceFeedbackParameters)
            {
                GUILayout.BeginVertical();
                {
                    GUILayout.Label("Logical Tire Width: ");
                    // The float field's return value is assigned back on every pass, so an
                    // unchanged field simply rewrites the same value.
                    vpWheelDeviceInput.logicalTireWidth = PrintFloat(vpWheelDeviceInput.logicalTireWidth, 150f);

                    RuntimeOnGUIUtils.PrintSlider("Force Intensity", vpWheelDeviceInput.forceIntensity, 0, 2, out vpWheelDeviceInput.forceIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Weight Intensity", vpWheelDeviceInput.weightIntensity, 0, 2, out vpWheelDeviceInput.weightIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Non Linear Bias", vpWheelDeviceInput.nonLinearBias, 0, 1, out vpWheelDeviceInput.nonLinearBias);

                    RuntimeOnGUIUtils.PrintSlider("Reverse Multiplier", vpWheelDeviceInput.reverseMultiplier, 0, 1, out vpWheelDeviceInput.reverseMultiplier);

                    RuntimeOnGUIUtils.PrintSlider("Friction Intensity", vpWheelDeviceInput.frictionIntensity, 0, 1, out vpWheelDeviceInput.frictionIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Damper Effect", vpWheelDeviceInput.damperEffect, 0, 1, out vpWheelDeviceInput.damperEffect);

                    RuntimeOnGUIUtils.PrintSlider("Friction Effect", vpWheelDeviceInput.frictionEffect, 0, 1, out vpWheelDeviceInput.frictionEffect);

                    RuntimeOnGUIUtils.PrintSlider("Friction Max Speed", vpWheelDeviceInput.frictionMaxSpeed, 0, 10, out vpWheelDeviceInput.frictionMaxSpeed);
                }
                GUILayout.EndVertical();
            }
        }

        /// <summary>
        /// Same foldout pattern as the force feedback section. Intensities and ratios use 0 to 1
        /// sliders, frequencies use 1 to 50, and the three speed values are free float fields.
        /// </summary>
        void PrintRumbleParams()
        {
            PrintOpenSymbol(ref openRumbleParameters, "Rumble Parameters");
            if (openRumbleParameters)
            {
                GUILayout.BeginVertical();
                {
                    RuntimeOnGUIUtils.PrintBool("Enable Rumble", vpWheelDeviceInput.enableRumble, out vpWheelDeviceInput.enableRumble);

                    RuntimeOnGUIUtils.PrintSlider("Rumble Idle Intensity", vpWheelDeviceInput.rumbleIdleIntensity, 0, 1, out vpWheelDeviceInput.rumbleIdleIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Rumble Min Intensity", vpWheelDeviceInput.rumbleMinIntensity, 0, 1, out vpWheelDeviceInput.rumbleMinIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Rumble Max Intensity", vpWheelDeviceInput.rumbleMaxIntensity, 0, 1, out vpWheelDeviceInput.rumbleMaxIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Rumble Min Frequency", vpWheelDeviceInput.rumbleMinFrequency, 1, 50, out vpWheelDeviceInput.rumbleMinFrequency);

                    RuntimeOnGUIUtils.PrintSlider("Rumble Max Frequency", vpWheelDeviceInput.rumbleMaxFrequency, 1, 50, out vpWheelDeviceInput.rumbleMaxFrequency);

                    GUILayout.Label("Rumble Max Vehicle Speed: ");
                    vpWheelDeviceInput.rumbleMaxVehicleSpeed = PrintFloat(vpWheelDeviceInput.rumbleMaxVehicleSpeed, 150f);

                    RuntimeOnGUIUtils.PrintSlider("Rumble Suspension Gain", vpWheelDeviceInput.rumbleSuspensionGain, 0, 1, out vpWheelDeviceInput.rumbleSuspensionGain);

                    GUILayout.Label("Rumble Suspension Cut Speed: ");
                    vpWheelDeviceInput.rumbleSuspensionCutSpeed = PrintFloat(vpWheelDeviceInput.rumbleSuspensionCutSpeed, 150f);

                    GUILayout.Label("Rumble Suspension Max Speed: ");
                    vpWheelDeviceInput.rumbleSuspensionMaxSpeed = PrintFloat(vpWheelDeviceInput.rumbleSuspensionMaxSpeed, 150f);

                    RuntimeOnGUIUtils.PrintBool("Stall Rumble Effect", vpWheelDeviceInput.stallRumbleEffect, out vpWheelDeviceInput.stallRumbleEffect);

                    RuntimeOnGUIUtils.PrintSlider("Stall Max Intensity", vpWheelDeviceInput.stallMaxIntensity, 0, 1, out vpWheelDeviceInput.stallMaxIntensity);

                    RuntimeOnGUIUtils.PrintSlider("Stall Intensity Rpm Ratio", vpWheelDeviceInput.stallIntensityRpmRatio, 0, 1, out vpWheelDeviceInput.stallIntensityRpmRatio);

                    RuntimeOnGUIUtils.PrintSlider("Stall Frequency Rpm Ratio", vpWheelDeviceInput.stallFrequencyRpmRatio, 0, 1, out vpWheelDeviceInput.stallFrequencyRpmRatio);
                }
                GUILayout.EndVertical();
            }
        }

        /// <summary>
        /// Foldout for the test effect settings. Each effect has an enable toggle, a derived value
        /// shown read-only, and Summand and Factor sliders that write back to the component. After
        /// these come titled groups of sliders for the steering, tire, misalignment and engine
        /// effect values.
        /// </summary>
        void PrintJALTALOREffectsParams()
        {
            PrintOpenSymbol(ref openJALTALOREffectsParameters, "JALTALOR Effects Parameters");
            if (openJALTALOREffectsParameters)
            {
                GUILayout.BeginVertical();
                {
                    RuntimeOnGUIUtils.PrintBool("Enable Test Effects", vpWheelDeviceInput.enableTestEffects, out vpWheelDeviceInput.enableTestEffects);

                    RuntimeOnGUIUtils.PrintBool("Enable Force", vpWheelDeviceInput.enableForce, out vpWheelDeviceInput.enableForce);

                    RuntimeOnGUIUtils.PrintSlider("Force", vpWheelDeviceInput.force, -100, 100, out vpWheelDeviceInput.force, "0");

                    RuntimeOnGUIUtils.PrintBool("Enable Spring", vpWheelDeviceInput.enableSpring, out vpWheelDeviceInput.enableSpring);

                    // PrintVariable only displays the interpolated text and is not given an out
                    // target, so Spring Center and the other derived values cannot be edited here.
                    RuntimeOnGUIUtils.PrintVariable($"Spring Center: {vpWheelDeviceInput.springCenter}", default);

                    RuntimeOnGUIUtils.PrintVariable($"Spring Slope: {vpWheelDeviceInput.springSlope}", default);

                    RuntimeOnGUIUtils.PrintSlider("Spring Slope Summand", vpWheelDeviceInput.springSlopeSummand, 0, 100, out vpWheelDeviceInput.springSlopeSummand, "0");

                    RuntimeOnGUIUtils.PrintSlider("Spring Slope Factor", vpWheelDeviceInput.springSlopeFactor, -100, 100, out vpWheelDeviceInput.springSlopeFactor, "0");

                    RuntimeOnGUIUtils.PrintVariable($"Spring Saturation: {vpWheelDeviceInput.springSaturation}", default);

                    RuntimeOnGUIUtils.PrintSlider("Spring Saturation Summand", vpWheelDeviceInput.springSaturationSummand, 0, 100, out vpWheelDeviceInput.springSaturationSummand, "0");

                    RuntimeOnGUIUtils.PrintSlider("Spring Saturation Factor", vpWheelDeviceInput.springSaturationFactor, 0, 100, out vpWheelDeviceInput.springSaturationFactor, "0");

                    RuntimeOnGUIUtils.PrintBool("Enable Damper", vpWheelDeviceInput.enableDamper, out vpWheelDeviceInput.enableDamper);

                    RuntimeOnGUIUtils.PrintVariable($"Damper Coefficient: {vpWheelDeviceInput.damperCoefficient}", default);

                    RuntimeOnGUIUtils.PrintSlider("Damper Coefficient Summand", vpWheelDeviceInput.damperCoefficientSummand, 0, 100, out vpWheelDeviceInput.damperCoefficientSummand, "0");

                    RuntimeOnGUIUtils.PrintSlider("Damper Coefficient Factor", vpWheelDeviceInput.damperCoefficientFactor, -100, 100, out vpWheelDeviceInput.damperCoefficientFactor, "0");

                    RuntimeOnGUIUtils.PrintBool("Enable Friction", vpWheelDeviceInput.enableFriction, out vpWheelDeviceInput.enableFriction);

                    RuntimeOnGUIUtils.PrintVariable($"Friction Coefficient: {vpWheelDeviceInput.frictionCoefficient}", default);

                    RuntimeOnGUIUtils.PrintSlider("Friction Coefficient Summand", vpWheelDeviceInput.frictionCoefficientSummand, 0, 100, out vpWheelDeviceInput.frictionCoefficientSummand, "0");

                    RuntimeOnGUIUtils.PrintSlider("Friction Coefficient Factor", vpWheelDeviceInput.frictionCoefficientFactor, -100, 100, out vpWheelDeviceInput.frictionCoefficientFactor, "0");

                    RuntimeOnGUIUtils.PrintBool("Enable Inertia", vpWheelDeviceInput.enableInertia, out vpWheelDeviceInput.enableInertia);

                    RuntimeOnGUIUtils.PrintVariable($"Inertia Coefficient: {vpWheelDeviceInput.inertiaCoefficient}", default);

                    RuntimeOnGUIUtils.PrintSlider("Inertia Coefficient Summand", vpWheelDeviceInput.inertiaCoefficientSummand, 0, 100, out vpWheelDeviceInput.inertiaCoefficientSummand, "0");

                    RuntimeOnGUIUtils.PrintSlider("Inertia Coefficient Factor", vpWheelDeviceInput.inertiaCoefficientFactor, -100, 100, out vpWheelDeviceInput.inertiaCoefficientFactor, "0");

                    RuntimeOnGUIUtils.PrintBool("Enable Sine", vpWheelDeviceInput.enableSine, out vpWheelDeviceInput.enableSine);

                    RuntimeOnGUIUtils.PrintVariable($"Sine Magnitude: {vpWheelDeviceInput.sineMagnitude}", default);

                    RuntimeOnGUIUtils.PrintSlider("Sine Magnitude Summand", vpWheelDeviceInput.sineMagnitudeSummand, 0, 100, out vpWheelDeviceInput.sineMagnitudeSummand, "0");

                    RuntimeOnGUIUtils.PrintSlider("Sine Magnitude Factor", vpWheelDeviceInput.sineMagnitudeFactor, 0, 100, out vpWheelDeviceInput.sineMagnitudeFactor, "0");

                    // Shown read-only, like the other derived coefficients, while the two sliders
                    // below are the editable inputs.
                    RuntimeOnGUIUtils.PrintVariable($"Sine Frequency: {(int)vpWheelDeviceInput.sineFrequency*1000/1000}", default);

                    RuntimeOnGUIUtils.PrintSlider("Sine Frequency Summand", vpWheelDeviceInput.sineFrequencySummand, 0, 100, out vpWheelDeviceInput.sineFrequencySummand, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Sine Frequency Factor", vpWheelDeviceInput.sineFrequencyFactor, 1, 50, out vpWheelDeviceInput.sineFrequencyFactor, "0.00");

                    RuntimeOnGUIUtils.PrintBool("Enable New Sine RPM Calculating Formula (TEST)", vpWheelDeviceInput.newSineFormula, out vpWheelDeviceInput.newSineFormula);

                    RuntimeOnGUIUtils.PrintBool("Enable New Steer Broken (TEST)", vpWheelDeviceInput.newSteerBroken, out vpWheelDeviceInput.newSteerBroken);
                    // From here on, PrintTitle headings split the remaining sliders into named
                    // groups inside the same vertical block.
                    RuntimeOnGUIUtils.PrintTitle("Steering Broken Effects");

                    RuntimeOnGUIUtils.PrintSlider("Spring Slope", vpWheelDeviceInput.steeringBrokenSpringSlope, 0, 100, out vpWheelDeviceInput.steeringBrokenSpringSlope, "0");

                    RuntimeOnGUIUtils.PrintSlider("Spring Saturation", vpWheelDeviceInput.steeringBrokenSpringSaturation, 0, 100, out vpWheelDeviceInput.steeringBrokenSpringSaturation, "0");

                    RuntimeOnGUIUtils.PrintSlider("Damper", vpWheelDeviceInput.steeringBrokenDamper, 0, 100, out vpWheelDeviceInput.steeringBrokenDamper, "0");

                    RuntimeOnGUIUtils.PrintSlider("Friction", vpWheelDeviceInput.steeringBrokenFriction, 0, 100, out vpWheelDeviceInput.steeringBrokenFriction, "0");

                    RuntimeOnGUIUtils.PrintSlider("Inertia", vpWheelDeviceInput.steeringBrokenInertia, 0, 100, out vpWheelDeviceInput.steeringBrokenInertia, "0");

                    RuntimeOnGUIUtils.PrintTitle("Left Tire Burst Effects");

                    // Labels such as "Sine Magnitude" and "Force" repeat across the groups. Only
                    // the heading above tells them apart, and each one writes to its own field.
                    RuntimeOnGUIUtils.PrintSlider("Sine Magnitude", vpWheelDeviceInput.burstSineMagnitude, 0, 100, out vpWheelDeviceInput.burstSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Sine Frequency", vpWheelDeviceInput.burstSineFrequency, 1, 50, out vpWheelDeviceInput.burstSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Force", vpWheelDeviceInput.burstForce, -100, 100, out vpWheelDeviceInput.burstForce, "0");

                    RuntimeOnGUIUtils.PrintTitle("Puncture Effects");

                    RuntimeOnGUIUtils.PrintSlider("Sine Magnitude", vpWheelDeviceInput.punctureSineMagnitude, 0, 100, out vpWheelDeviceInput.punctureSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Sine Frequency", vpWheelDeviceInput.punctureSineFrequency, 1, 50, out vpWheelDeviceInput.punctureSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Force", vpWheelDeviceInput.punctureForce, -100, 100, out vpWheelDeviceInput.punctureForce, "0");

                    RuntimeOnGUIUtils.PrintTitle("Wheel Misalignment Effects");

                    RuntimeOnGUIUtils.PrintSlider("Force", vpWheelDeviceInput.wheelMisalignedForce, -100, 100, out vpWheelDeviceInput.wheelMisalignedForce, "0");

                    RuntimeOnGUIUtils.PrintSlider("Sine Magnitude", vpWheelDeviceInput.wheelMisalignedSineMagnitude, 0, 100, out vpWheelDeviceInput.wheelMisalignedSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Sine Frequency", vpWheelDeviceInput.wheelMisalignedSineFrequency, 1, 50, out vpWheelDeviceInput.wheelMisalignedSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintTitle("Engine Starting Effects");

                    RuntimeOnGUIUtils.PrintSlider("Min Sine Magnitude", vpWheelDeviceInput.minOnEngineSineMagnitude, 0, 100, out vpWheelDeviceInput.minOnEngineSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Max Sine Magnitude", vpWheelDeviceInput.maxOnEngineSineMagnitude, 0, 100, out vpWheelDeviceInput.maxOnEngineSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Min Sine Frequency", vpWheelDeviceInput.minOnEngineSineFrequency, 1, 50, out vpWheelDeviceInput.minOnEngineSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Max Sine Frequency", vpWheelDeviceInput.maxOnEngineSineFrequency, 1, 50, out vpWheelDeviceInput.maxOnEngineSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintTitle("Engine Shutdown Effects");

                    RuntimeOnGUIUtils.PrintSlider("Min Sine Magnitude", vpWheelDeviceInput.minOffEngineSineMagnitude, 0, 100, out vpWheelDeviceInput.minOffEngineSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Max Sine Magnitude", vpWheelDeviceInput.maxOffEngineSineMagnitude, 0, 100, out vpWheelDeviceInput.maxOffEngineSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Min Sine Frequency", vpWheelDeviceInput.minOffEngineSineFrequency, 1, 50, out vpWheelDeviceInput.minOffEngineSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Max Sine Frequency", vpWheelDeviceInput.maxOffEngineSineFrequency, 1, 50, out vpWheelDeviceInput.maxOffEngineSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintTitle("Engine Stall Effects");

                    RuntimeOnGUIUtils.PrintSlider("Min Sine Magnitude", vpWheelDeviceInput.minStallEngineSineMagnitude, 0, 100, out vpWheelDeviceInput.minStallEngineSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Max Sine Magnitude", vpWheelDeviceInput.maxStallEngineSineMagnitude, 0, 100, out vpWheelDeviceInput.maxStallEngineSineMagnitude, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Min Sine Frequency", vpWheelDeviceInput.minStallEngineSineFrequency, 1, 50, out vpWheelDeviceInput.minStallEngineSineFrequency, "0.00");

                    RuntimeOnGUIUtils.PrintSlider("Max Sine Frequency", vpWheelDeviceInput.maxStallEngineSineFrequency, 1, 50, out vpWheelDeviceInput.maxStallEngineSineFrequency, "0.00");
                }
                GUILayout.EndVertical();
            }
        }

        /// <summary>
        /// Vertical gap made from a 30-pixel-high label holding one space, placed between the
        /// collapsible sections.
        /// </summary>
        void PrintSpace()
        {
            GUILayout.Label(" ", GUILayout.Height(30f));
        }

        /// <summary>
        /// Two horizontal rows: the first holds two save buttons and the save name field, the
        /// second holds the load button and the load name field. Each button sets log to the chosen
        /// path, then performs the file operation.
        /// </summary>
        void PrintFileOptions()
        {
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("Override default configuration"))
                {
                    // Overwrites saveName with the extension's default Filename before building
                    // the path. The save field therefore shows that name from then on, and the
                    // file written is the same one DoStart preselected for loading.
                    saveName = filenameExtension.Filename;
                    string fullpath = GetSavePath();
                    log = $"Saved at: {fullpath}";
                    WriteToJSON(fullpath);
                }

                if (GUILayout.Button("Write To File"))
                {
                    // Saves under whatever name is currently in the save field, with the path
                    // built by GetSavePath.
                    string fullpath = GetSavePath();
                    log = $"Saved at: {fullpath}";
                    WriteToJSON(fullpath);
                }

                // Assigned back on every pass so typed text persists. It is drawn after the
                // buttons, so a press in this pass uses the name from the previous pass.
                saveName = GUILayout.TextField(saveName, GUILayout.Width(150));
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("Load From File"))
                {
                    // Loads from whatever name is currently in the load field, resolved to a full
                    // path through the same FilenameExtension used for saving.
                    string fullpath = GetLoadPath();
                    log = $"Loaded from: {fullpath}";
                    LoadFromJSON(fullpath);
                }

                loadName = GUILayout.TextField(loadName, GUILayout.Width(150));
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Both getters read their name field at call time, so they reflect the latest text field
        /// edits.
        /// </summary>
        string GetSavePath() { return GetFullPath(saveName); }
        string GetLoadPath() { return GetFullPath(loadName); }

        /// <summary>
        /// Every path goes through FilenameExtension.GetFullPath, so the save and load locations
        /// are decided in one place.
        /// </summary>
        string GetFullPath(string filename)
        {
            return filenameExtension.GetFullPath(filename);
        }

        /// <summary>
        /// Builds a fresh SimucubeFileSettings by copying the listed fields one by one from the
        /// live component, then serializes that copy. Only fields with a copy line below end up in
        /// the file.
        /// </summary>
        void WriteToJSON(string fullpath)
        {
            SimucubeFileSettingsUtils.SimucubeFileSettings vpWheelDeviceInputCopy = new SimucubeFileSettingsUtils.SimucubeFileSettings();

            vpWheelDeviceInputCopy.configuredWheelRange = vpWheelDeviceInput.configuredWheelRange;
            vpWheelDeviceInputCopy.logicalTireWidth = vpWheelDeviceInput.logicalTireWidth;
            vpWheelDeviceInputCopy.forceIntensity = vpWheelDeviceInput.forceIntensity;
            vpWheelDeviceInputCopy.weightIntensity = vpWheelDeviceInput.weightIntensity;
            vpWheelDeviceInputCopy.nonLinearBias = vpWheelDeviceInput.nonLinearBias;
            vpWheelDeviceInputCopy.reverseMultiplier = vpWheelDeviceInput.reverseMultiplier;
            vpWheelDeviceInputCopy.frictionIntensity = vpWheelDeviceInput.frictionIntensity;
            vpWheelDeviceInputCopy.damperEffect = vpWheelDeviceInput.damperEffect;
            vpWheelDeviceInputCopy.frictionEffect = vpWheelDeviceInput.frictionEffect;
            vpWheelDeviceInputCopy.frictionMaxSpeed = vpWheelDeviceInput.frictionMaxSpeed;

            vpWheelDeviceInputCopy.enableRumble = vpWheelDeviceInput.enableRumble;
            vpWheelDeviceInputCopy.rumbleIdleIntensity = vpWheelDeviceInput.rumbleIdleIntensity;
            vpWheelDeviceInputCopy.rumbleMinIntensity = vpWheelDeviceInput.rumbleMinIntensity;
            vpWheelDeviceInputCopy.rumbleMaxIntensity = vpWheelDeviceInput.rumbleMaxIntensity;
            vpWheelDeviceInputCopy.rumbleMinFrequency = vpWheelDeviceInput.rumbleMinFrequency;
            vpWheelDeviceInputCopy.rumbleMaxFrequency = vpWheelDeviceInput.rumbleMaxFrequency;
            vpWheelDeviceInputCopy.rumbleMaxVehicleSpeed = vpWheelDeviceInput.rumbleMaxVehicleSpeed;
            vpWheelDeviceInputCopy.rumbleSuspensionGain = vpWheelDeviceInput.rumbleSuspensionGain;
            vpWheelDeviceInputCopy.rumbleSuspensionCutSpeed = vpWheelDeviceInput.rumbleSuspensionCutSpeed;
            vpWheelDeviceInputCopy.rumbleSuspensionMaxSpeed = vpWheelDeviceInput.rumbleSuspensionMaxSpeed;
            vpWheelDeviceInputCopy.stallRumbleEffect = vpWheelDeviceInput.stallRumbleEffect;
            vpWheelDeviceInputCopy.stallMaxIntensity = vpWheelDeviceInput.stallMaxIntensity;
            vpWheelDeviceInputCopy.stallIntensityRpmRatio = vpWheelDeviceInput.stallIntensityRpmRatio;
            vpWheelDeviceInputCopy.stallFrequencyRpmRatio = vpWheelDeviceInput.stallFrequencyRpmRatio;

            vpWheelDeviceInputCopy.enableTestEffects = vpWheelDeviceInput.enableTestEffects;
            vpWheelDeviceInputCopy.enableForce = vpWheelDeviceInput.enableForce;
            vpWheelDeviceInputCopy.force = vpWheelDeviceInput.force;

            vpWheelDeviceInputCopy.enableSpring = vpWheelDeviceInput.enableSpring;
            vpWheelDeviceInputCopy.springSlopeSummand = vpWheelDeviceInput.springSlopeSummand;
            vpWheelDeviceInputCopy.springSlopeFactor = vpWheelDeviceInput.springSlopeFactor;
            vpWheelDeviceInputCopy.springSaturationSummand = vpWheelDeviceInput.springSaturationSummand;
            vpWheelDeviceInputCopy.springSaturationFactor = vpWheelDeviceInput.springSaturationFactor;

            vpWheelDeviceInputCopy.enableDamper = vpWheelDeviceInput.enableDamper;
            vpWheelDeviceInputCopy.damperCoefficientSummand = vpWheelDeviceInput.damperCoefficientSummand;
            vpWheelDeviceInputCopy.damperCoefficientFactor = vpWheelDeviceInput.damperCoefficientFactor;
            vpWheelDeviceInputCopy.enableFriction = vpWheelDeviceInput.enableFriction;

            vpWheelDeviceInputCopy.frictionCoefficientSummand = vpWheelDeviceInput.frictionCoefficientSummand;
            vpWheelDeviceInputCopy.frictionCoefficientFactor = vpWheelDeviceInput.frictionCoefficientFactor;

            vpWheelDeviceInputCopy.enableInertia = vpWheelDeviceInput.enableInertia;
            vpWheelDeviceInputCopy.inertiaCoefficientSummand = vpWheelDeviceInput.inertiaCoefficientSummand;
            vpWheelDeviceInputCopy.inertiaCoefficientFactor = vpWheelDeviceInput.inertiaCoefficientFactor;

            vpWheelDeviceInputCopy.enableSine = vpWheelDeviceInput.enableSine;
            vpWheelDeviceInputCopy.sineMagnitudeSummand = vpWheelDeviceInput.sineMagnitudeSummand;
            vpWheelDeviceInputCopy.sineMagnitudeFactor = vpWheelDeviceInput.sineMagnitudeFactor;
            vpWheelDeviceInputCopy.sineFrequencySummand = vpWheelDeviceInput.sineFrequencySummand;
            vpWheelDeviceInputCopy.sineFrequencyFactor = vpWheelDeviceInput.sineFrequencyFactor;

            // Creates the target's parent directory first, because File.CreateText cannot create a
            // file in a directory that does not exist.
            WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fullpath));
            // File.CreateText creates the file or truncates an existing one, so saving to an
            // existing name replaces its contents.
            StreamWriter writer = File.CreateText(fullpath);

            // The true argument asks JsonUtility for indented, human-readable output.
            string json = JsonUtility.ToJson(vpWheelDeviceInputCopy, true);

            writer.WriteLine(json);
            writer.Close();
        }

        /// <summary>
        /// Hands the live component to the shared loader as its target, so what the loader reads is
        /// applied to the same object the sliders edit.
        /// </summary>
        void LoadFromJSON(string fullpath)
        {
            SimucubeFileSettingsUtils.LoadFromJSON(fullpath, vpWheelDeviceInput);
        }

        /// <summary>
        /// The text field's return value is discarded, so the log can be seen and selected, but
        /// edits are lost on the next pass.
        /// </summary>
        void PrintLog()
        {
            GUILayout.TextField(log);
        }

        /// <summary>
        /// Draws a 25-pixel arrow button and a label on one row. The ref flag is flipped on click,
        /// and its value picks the arrow: "▼" when open and "▶" when closed.
        /// </summary>
        void PrintOpenSymbol(ref bool openValue, string label)
        {
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(openValue ? "▼" : "▶", GUILayout.Width(25f)))
                {
                    openValue = !openValue;
                }

                GUILayout.Label(label);
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Thin wrapper over GUIFloatFieldHelper.FloatField, which takes the current value and a
        /// width and returns the possibly edited value.
        /// </summary>
        float PrintFloat(float value, float width)
        {
            return GUIFloatFieldHelper.FloatField(value, width);
        }

        /// <summary>
        /// The int argument is widened to float for the same helper, so the result comes back as a
        /// float.
        /// </summary>
        float PrintInt(int value, float width)
        {
            return GUIFloatFieldHelper.FloatField(value, width);
        }
    }
}

/*
 * Runtime debug window for tuning the main vehicle's excavator motion. The user types times in
 * seconds, but the control component stores rates, so every value passes through a reciprocal in
 * both directions. DoStart finds the excavator and its control, turns parameter editing on and
 * fills the text fields from the current rates; DoEnd turns editing off and drops both references.
 * Each PrintWindow pass parses every visible text field and writes the reciprocal straight into
 * the control through a ref, keeping the last parse failure in ERROR, which blocks writing to
 * file. Load and reset change the control outside the fields, so both re-read the rates into the
 * text afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Zenject;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class ExcavatorDynamicsWindow : BaseWindow
    {
        /// <summary>
        /// Scroll position carried between passes for the scroll view in PrintWindow.
        /// </summary>
        private Vector2 scroll = Vector2.zero;
        /// <summary>
        /// Window size in pixels, returned by WindowSize and used as the base for every layout
        /// width below, which are fractions of its x.
        /// </summary>
        private Vector2 size = new Vector2(600, 600);

        private string saveName = "excavatorSettings";
        private string loadName = "excavatorSettings";
        
        /// <summary>
        /// With the default 600 px width, labels get 168 px, value boxes 60 px, horizontal gaps 30
        /// px and vertical gaps 18 px.
        /// </summary>
        public float parameterFieldSize = 0.28f;
        public float valueFieldSize = 0.1f;
        public float horizontalSpaceSize = 0.05f;
        public float verticalSpaceSize = 0.03f;
        public Color sumaryColor = new Color(1f, 0.72f, 0.27f, 1);
        /// <summary>
        /// Share of the width for the legend, the error label and the reset button: 570 px at the
        /// default width.
        /// </summary>
        public float sumaryHorizontalSize = 0.95f;

        /// <summary>
        /// Last parse error of the current pass; it is cleared at the start of each PrintWindow, so
        /// it only reflects fields drawn in that pass.
        /// </summary>
        private string ERROR;

        /// <summary>
        /// Root, name and extension of the settings file; set in GetFileNameAndRoot and rebuilt
        /// with the typed name before each write or load.
        /// </summary>
        private FilenameExtension filenameExtension; 
        private const string defaultFileRoot = "configuration/ExcavatorDynamicsSettings/";
        private const string defaultFileExtension = "txt";

        /// <summary>
        /// Raw text of each field, kept between passes so partly typed or invalid input stays
        /// visible. Values are seconds, the reciprocal of the matching control rate, even where the
        /// name says speed.
        /// </summary>
        private string swingRevolutionTime;
        private string swingAccelerationTime;
        private string swingDecelerationTime;
        private string boomContractSpeed;
        private string boomExtendSpeed;
        private string boomAccelerationTime;
        private string boomDecelerationTime;
        private string armContractSpeed;
        private string armExtendSpeed;
        private string armAcceleration;
        private string armDeceleration;
        private string autoLevelSpeed;
        private string bucketContractSpeed;
        private string bucketExtendSpeed;
        private string bucketAcceleration;
        private string bucketDeceleration;
        private string openBucketSpeed;
        private string closeBucketSpeed;
        private string openingBucketAcceleration;
        private string openingBucketDeceleration;
        
        [Inject]
        private IVehicleService vehicleService;
        private IExcavator excavator;
        /// <summary>
        /// The rate fields of this component are edited in place through refs; the excavator
        /// supplies the shovel type and the editing switch.
        /// </summary>
        private ExcavatorLoaderControl excavatorControl;
        
        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            // Both lookups must come before UpdateExcavatorValues at the end, which reads from
            // both.
            excavator = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavator>();
            excavatorControl = vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform.GetComponentInChildren<ExcavatorLoaderControl>();
            // Paired with the call passing false in DoEnd.
            excavator.EnableParametersEditing(true);
            
            GetFileNameAndRoot();
            // Fills the text before the first pass; otherwise the null strings would fail to parse
            // and set ERROR.
            UpdateExcavatorValues();
        }

        protected override void DoEnd()
        {
            excavator.EnableParametersEditing(false);
            // Clearing the control reference is what CheckIfMustRemainOpened tests.
            excavator = null;
            excavatorControl = null;
        }

        protected override void PrintWindow()
        {
            CheckIfMustRemainOpened();
            
            // Reset every pass; any field below that fails to parse sets it again.
            ERROR = "";
            scroll = GUILayout.BeginScrollView(scroll);
            // Restores white because the previous pass ended with the red error colour.
            GUI.contentColor = Color.white;
            
            // Every pass this overwrites the rate with the reciprocal of the text, even when
            // unchanged; since the text holds three decimals, a rate of 3 shows as 0.333 and is
            // written back as about 3.003.
            ShowParameterInSeconds("Swing revolution time ¹", ref swingRevolutionTime, ref excavatorControl.swingRate);
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Swing acceleration time ⁴", ref swingAccelerationTime, ref excavatorControl.swingInputSensitivity);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Swing deceleration time ⁵", ref swingDecelerationTime, ref excavatorControl.swingInputGravity);
            GUILayout.EndHorizontal();
            
            GUILayout.Space(size.x * verticalSpaceSize);
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Boom contract time ²", ref boomContractSpeed, ref excavatorControl.boomContractRate);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Boom extend time ³", ref boomExtendSpeed, ref excavatorControl.boomExtendRate);
            GUILayout.EndHorizontal();

            // With auto leveling, one shared time replaces the separate boom acceleration and arm
            // rows; rows not drawn are not parsed and keep their rates.
            if (excavatorControl.autoLeveling)
            {
                GUILayout.Space(size.x * verticalSpaceSize);
                AutoLevelValues();
            }
            else
            {
                DetachedBoomAndArmValues();
            }
            
            GUILayout.Space(size.x * verticalSpaceSize);

            // FaceShovel draws rear and front bucket rows, Backhoe only front bucket rows, and any
            // other type draws none.
            if (excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel)
            {
                ShowLoaderBucketValues();
            }
            else if (excavator.ExcavatorType() == Excavator.ShovelType.Backhoe)
            {
                ShowBackhoeBucketValues();
            }
            
            GUILayout.Space(size.x * verticalSpaceSize);

            GUILayout.BeginHorizontal();
            // True when a field failed to parse this pass: the button turns red and a click on it
            // does nothing. The button call comes first in the condition, so it is still drawn.
            bool buttonInteractable = ERROR != "";
            GUI.color = buttonInteractable ? Color.red : Color.white;
            if (GUILayout.Button($"Write To File") && !buttonInteractable)
            {
                UpdateFileName(ref filenameExtension, saveName);
                // Writes from the control and excavator, not from the text, so the file holds the
                // rates last applied.
                ExcavatorSettingsFileUtils.WriteToJSON(filenameExtension.FullPath, excavatorControl, excavator);
            }
            GUI.color = Color.white;
            saveName = GUILayout.TextField(saveName, GUILayout.Width(150f));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Load From File"))
            {
                UpdateFileName(ref filenameExtension, loadName);
                ExcavatorSettingsFileUtils.LoadFromJSON(filenameExtension.FullPath, excavatorControl, excavator);
                // Without this re-read, the next pass would parse the stale text and overwrite the
                // loaded rates.
                UpdateExcavatorValues();
            }
            loadName = GUILayout.TextField(loadName, GUILayout.Width(150f));
            GUILayout.EndHorizontal();

            if (GUILayout.Button($"Reset To Default Values", GUILayout.Width(size.x * sumaryHorizontalSize)))
            {
                // Defaults are applied only when a settings file manager is in the scene, but the
                // text is re-read either way, discarding any invalid or unapplied input.
                ResetVehicleToDefaultvalues();
                UpdateExcavatorValues();
            }
            
            // Pushes the legend and error label to the bottom of the scroll view.
            GUILayout.FlexibleSpace();
            
            GUI.contentColor = sumaryColor;
            
            GUILayout.Label($"¹: Time(s) the swing takes to complete a revolution at max speed", GUILayout.Width(size.x * sumaryHorizontalSize));
            GUILayout.Label($"²: Time(s) the joint takes to contract completely from max extension at max speed", GUILayout.Width(size.x * sumaryHorizontalSize));
            GUILayout.Label($"³: Time(s) the joint takes to extend completely from max contraction at max speed", GUILayout.Width(size.x * sumaryHorizontalSize));
            GUILayout.Label($"⁴: Time(s) the joint takes to reach the max velocity from zero", GUILayout.Width(size.x * sumaryHorizontalSize));
            GUILayout.Label($"⁵: Time(s) the joint takes to stop completely from max speed", GUILayout.Width(size.x * sumaryHorizontalSize));

            GUILayout.Space(size.x * verticalSpaceSize);

            GUI.contentColor = Color.red;
            // Shows an empty label when every drawn field parsed.
            GUILayout.Label(ERROR, GUILayout.Width(size.x * sumaryHorizontalSize));

            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Takes the file location from an ExcavatorSettingsFromFileManager in the scene when it
        /// has one; otherwise it builds a default under Application.dataPath with the current save
        /// name and a txt extension.
        /// </summary>
        private void GetFileNameAndRoot()
        {
            var fileManager = Object.FindObjectOfType<ExcavatorSettingsFromFileManager>();
            if (fileManager != null)
            {
                filenameExtension = fileManager.FilenameExtension;
            }

            if (filenameExtension == null)
            {
                string root = Path.Combine(Application.dataPath, defaultFileRoot);
                filenameExtension = new FilenameExtension(root, saveName, defaultFileExtension);
            }

            // Both name boxes start with the same file name.
            saveName = loadName = filenameExtension.Filename;
        }

        private void ResetVehicleToDefaultvalues()
        {
            var fileManager = Object.FindObjectOfType<ExcavatorSettingsFromFileManager>();
            if (fileManager != null)
            {
                ExcavatorSettingsFileUtils.SetSettingsInVehicle(fileManager.defaultSettings, excavatorControl, excavator);
            }
        }

        /// <summary>
        /// The ref parameter shadows the field of the same name; callers pass that field, which is
        /// replaced by a new instance that keeps root and extension and takes the new name.
        /// </summary>
        private void UpdateFileName(ref FilenameExtension filenameExtension, string newName)
        {
            filenameExtension = new FilenameExtension(filenameExtension.Root, newName, filenameExtension.Extension);
        }

        /// <summary>
        /// Converts each rate to seconds with three decimals in the current culture, the same
        /// culture TryParse uses, so the text parses back; a swingRate of 0.05 gives "20.000".
        /// Bucket strings follow the mapping of the Show methods: FaceShovel reads the rear bucket,
        /// other types read the front bucket with contract and extend swapped. Open and close
        /// strings always read the front bucket, even when they are not drawn.
        /// </summary>
        private void UpdateExcavatorValues()
        {
            swingRevolutionTime = InvertValue(excavatorControl.swingRate).ToString("0.000");
            swingAccelerationTime = InvertValue(excavatorControl.swingInputSensitivity).ToString("0.000");
            swingDecelerationTime = InvertValue(excavatorControl.swingInputGravity).ToString("0.000");

            boomContractSpeed = InvertValue(excavatorControl.boomContractRate).ToString("0.000");
            boomExtendSpeed = InvertValue(excavatorControl.boomExtendRate).ToString("0.000");
            boomAccelerationTime = InvertValue(excavatorControl.boomInputSensitivity).ToString("0.000");
            boomDecelerationTime = InvertValue(excavatorControl.boomInputGravity).ToString("0.000");

            armContractSpeed = InvertValue(excavatorControl.armContractRate).ToString("0.000");
            armExtendSpeed = InvertValue(excavatorControl.armExtendRate).ToString("0.000");
            armAcceleration = InvertValue(excavatorControl.armInputSensitivity).ToString("0.000");
            armDeceleration = InvertValue(excavatorControl.armInputGravity).ToString("0.000");

            autoLevelSpeed = InvertValue(excavatorControl.autoLeveledMotionRate).ToString("0.000");

            bucketContractSpeed = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel
                ? InvertValue(excavatorControl.rearBucketContractRate).ToString("0.000")
                : InvertValue(excavatorControl.frontBucketExtendRate).ToString("0.000");
            bucketExtendSpeed = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel
                ? InvertValue(excavatorControl.rearBucketExtendRate).ToString("0.000")
                : InvertValue(excavatorControl.frontBucketContractRate).ToString("0.000");
            bucketAcceleration = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel
                ? InvertValue(excavatorControl.rearBucketInputSensitivity).ToString("0.000")
                : InvertValue(excavatorControl.frontBucketInputSensitivity).ToString("0.000");
            bucketDeceleration = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel
                ? InvertValue(excavatorControl.rearBucketInputGravity).ToString("0.000")
                : InvertValue(excavatorControl.frontBucketInputGravity).ToString("0.000");

            openBucketSpeed = InvertValue(excavatorControl.frontBucketExtendRate).ToString("0.000");
            closeBucketSpeed = InvertValue(excavatorControl.frontBucketContractRate).ToString("0.000");
            openingBucketAcceleration = InvertValue(excavatorControl.frontBucketInputSensitivity).ToString("0.000");
            openingBucketDeceleration = InvertValue(excavatorControl.frontBucketInputGravity).ToString("0.000");
        }

        /// <summary>
        /// Drawn only without auto leveling; PrintWindow draws the boom contract and extend rows in
        /// both modes.
        /// </summary>
        private void DetachedBoomAndArmValues()
        {
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Boom acceleration time ⁴", ref boomAccelerationTime, ref excavatorControl.boomInputSensitivity);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Boom deceleration time ⁵", ref boomDecelerationTime, ref excavatorControl.boomInputGravity);
            GUILayout.EndHorizontal();

            GUILayout.Space(size.x * verticalSpaceSize);
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Arm contract time ²", ref armContractSpeed, ref excavatorControl.armContractRate);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Arm extend time ³", ref armExtendSpeed, ref excavatorControl.armExtendRate);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Arm acceleration time ⁴", ref armAcceleration, ref excavatorControl.armInputSensitivity);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Arm deceleration time ⁵", ref armDeceleration, ref excavatorControl.armInputGravity);
            GUILayout.EndHorizontal();
        }

        private void AutoLevelValues()
        {
            // One time drives autoLeveledMotionRate, marked in the legend as both contract and
            // extend time.
            ShowParameterInSeconds("Auto level moving time ² ³", ref autoLevelSpeed, ref excavatorControl.autoLeveledMotionRate);
        }

        /// <summary>
        /// Face shovel: the bucket rows edit rear bucket rates, and the open and close rows edit
        /// front bucket rates.
        /// </summary>
        private void ShowLoaderBucketValues()
        {
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Bucket contract time ²", ref bucketContractSpeed, ref excavatorControl.rearBucketContractRate);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Bucket extend time ³", ref bucketExtendSpeed, ref excavatorControl.rearBucketExtendRate);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Bucket acceleration time ⁴", ref bucketAcceleration, ref excavatorControl.rearBucketInputSensitivity);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Bucket deceleration time ⁵", ref bucketDeceleration, ref excavatorControl.rearBucketInputGravity);
            GUILayout.EndHorizontal();
            
            GUILayout.Space(size.x * verticalSpaceSize);
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Close Bucket time ²", ref closeBucketSpeed, ref excavatorControl.frontBucketContractRate);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Open Bucket time ³", ref openBucketSpeed, ref excavatorControl.frontBucketExtendRate);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Opening Bucket accel time ⁴", ref openingBucketAcceleration, ref excavatorControl.frontBucketInputSensitivity);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Opening Bucket decel time ⁵", ref openingBucketDeceleration, ref excavatorControl.frontBucketInputGravity);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Backhoe: bucket contract time edits frontBucketExtendRate and extend time edits
        /// frontBucketContractRate; UpdateExcavatorValues mirrors this swap, so the text matches
        /// what is edited.
        /// </summary>
        private void ShowBackhoeBucketValues()
        {
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Bucket contract time ²", ref bucketContractSpeed, ref excavatorControl.frontBucketExtendRate);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Bucket extend time ³", ref bucketExtendSpeed, ref excavatorControl.frontBucketContractRate);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            ShowParameterInSeconds("Bucket acceleration time ⁴", ref bucketAcceleration, ref excavatorControl.frontBucketInputSensitivity);
            GUILayout.Space(size.x * horizontalSpaceSize);
            ShowParameterInSeconds("Bucket deceleration time ⁵", ref bucketDeceleration, ref excavatorControl.frontBucketInputGravity);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Draws the label and value box side by side; sValue keeps the raw text for the next pass.
        /// Text "4" writes a rate of 0.25, and "0" or a negative number writes 10000 through
        /// InvertValue's clamp. On failure the rate keeps its previous value and ERROR quotes the
        /// text.
        /// </summary>
        private void ShowParameterInSeconds(string _parameterName, ref string sValue, ref float _physicsParameter)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(_parameterName, GUILayout.Width(size.x * parameterFieldSize));
            sValue = GUILayout.TextField(sValue, GUILayout.Width(size.x * valueFieldSize));
            
            if (TryParse(sValue, out float value))
            {
                _physicsParameter = InvertValue(value);
            }
            else
            {
                ERROR = $"Unable to convert {sValue} to numeric value";
            }
            
            GUILayout.EndHorizontal();
        }

        private void CheckIfMustRemainOpened()
        {
            // Sets the base-class flag OpenIsDirty whenever the control reference is null, as it
            // is after DoEnd.
            OpenIsDirty = excavatorControl == null;
        }

        /// <summary>
        /// Same reciprocal for both directions, rate to seconds and seconds to rate. Zero or
        /// negative input is clamped first, so 0 and -2 both give 10000 instead of infinity or a
        /// negative value.
        /// </summary>
        private float InvertValue(float accel)
        {
            if (accel <= 0)
            {
                accel = 0.0001f; // 10 thousand seconds
            }
            
            return 1 / accel;
        }

        /// <summary>
        /// Parsing follows the current culture without group separators, so where the decimal
        /// mark is a comma, text such as "2.5" is rejected rather than read as 25.
        /// </summary>
        private bool TryParse(string s, out float result)
        {
            result = 0;
            return Single.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out result);
        }
    }
}

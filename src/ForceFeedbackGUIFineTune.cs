/*
 * Provides immediate-mode GUI panels for tuning the force-feedback sensor parameters of the main
 * vehicle at run time, writing slider values straight back into the sensor objects. Zenject
 * injects the input service and calls Init, which subscribes to vehicle readiness. OnVehicleReady
 * then caches the SensorController and reads its private accelerometer, self-alignment, vibration
 * and rotation objects by reflection. Start finds the hardware connection on this object or a
 * parent, and Update flips the draw flag on a button press. Each panel draws a Show toggle,
 * returns early when hidden, and otherwise edits values and prints raw and normalized readings.
 */
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;
using UnityEngine;
using TellaDor.Services;

public class ForceFeedbackGUIFineTune : MonoBehaviour
{
    public bool drawAcceleration = true;
    public bool drawSelfAlignment = true;
    public bool drawVibration = true;
    public bool drawRotation = true;
    /// <summary>
    /// Starts hidden and is flipped by Update when the button with id 98 goes down.
    /// </summary>
    public bool draw = false;
    /// <summary>
    /// Screen area in pixels as x 100, y 300, width 850, height 500.
    /// </summary>
    public Rect screenRect = new Rect(100, 300, 850, 500);

    /// <summary>
    /// Only this field is injected by attribute; vehicleService is set through the injected Init
    /// method instead.
    /// </summary>
    [Inject]
    IInputService inputService;
    IVehicleService vehicleService;
    /// <summary>
    /// Found in Start; DrawVibration reads and writes its ground vibration boundary, so it must be
    /// found before that panel is shown.
    /// </summary>
    ForcefeedbackHardwareConnection hardwareConnection = null;
    SensorController sensorController;
    /// <summary>
    /// These four sensor parts stay null until OnVehicleReady fills them, so the panels that use
    /// them depend on the vehicle being ready first.
    /// </summary>
    Accelerometer accelerometer;
    SelftAlignmentTorque selftAlignmentTorque;
    Vibration vibration;
    Rotation rotation;
    public GUIStyle titleStyle;
    public GUIStyle controlStyle;

    // Use this for initialization
    void Start()
    {

        hardwareConnection = GetComponent<ForcefeedbackHardwareConnection>();

        // Falls back to a parent so this component can sit on a child of the object that holds the
        // hardware connection.
        if (hardwareConnection == null)
            hardwareConnection = GetComponentInParent<ForcefeedbackHardwareConnection>();
    }

    // Update is called once per frame
    void Update()
    {
        if (inputService.GetButtonDown(98))
        {
            draw = !draw;
        }
    }

    void DrawAccelerationParams()
    {
        GUILayout.Label("Acceleration", titleStyle);
        drawAcceleration = GUILayout.Toggle(drawAcceleration, "Show");

        // Returning here skips the settings and readings but keeps the toggle drawn, so the
        // section can be shown again.
        if (!drawAcceleration)
            return;

        accelerometer.doFilterNoise = GUILayout.Toggle(accelerometer.doFilterNoise, "Filter Noise");


        // Filter tuning is offered only while noise filtering is on.
        if (accelerometer.doFilterNoise)
        {
            accelerometer.noiseFilter.smoothingFactor = DrawValueWithButtons("Smoothing Factor", accelerometer.noiseFilter.smoothingFactor, 0f, 1f, 0.01f);
            accelerometer.noiseFilter.trendSmoothingFactor = DrawValueWithButtons("Trend Smoothing Factor", accelerometer.noiseFilter.trendSmoothingFactor, 0f, 1f, 0.01f);
            // Uses a 0.001 step and f4 format because the range is only 0 to 0.1; with F2 a value
            // such as 0.0035 would show as 0.00.
            accelerometer.deadzoneThreshold = DrawValueWithButtons("Deadzone threshold", accelerometer.deadzoneThreshold, 0f, 0.1f, 0.001f, "f4");
        }


        Vector3 accelerationRaw = sensorController.LocalAcceleration;
        // The label is left-aligned in 24 characters and each axis right-aligned in 9 with four
        // decimals, so the raw and normalized rows line up.
        GUILayout.TextArea(string.Format("{0,-24}: {1,9:F4}, {2,9:F4}, {3,9:F4}", "Acceleration Raw", accelerationRaw.x, accelerationRaw.y, accelerationRaw.z));

        accelerationRaw = sensorController.LocalAccelerationForPlatform;
        GUILayout.TextArea(string.Format("{0,-24}: {1,9:F4}, {2,9:F4}, {3,9:F4}", "Acceleration Normalized", accelerationRaw.x, accelerationRaw.y, accelerationRaw.z));
    }

    void DrawSelfAlignmentParams()
    {
        GUILayout.Label("SelfAlignment", titleStyle);
        drawSelfAlignment = GUILayout.Toggle(drawSelfAlignment, "Show");

        if (!drawSelfAlignment)
            return;

        selftAlignmentTorque.logicalTireWidth = DrawValue("Logical Tire Width", selftAlignmentTorque.logicalTireWidth, 0f, 3f);
        selftAlignmentTorque.weightIntensity = DrawValue("Weight Intensity", selftAlignmentTorque.weightIntensity, 0f, 2f);
        selftAlignmentTorque.nonLinearBias = DrawValue("Non Linear Bias", selftAlignmentTorque.nonLinearBias, 0f, 1f);
        selftAlignmentTorque.forceIntensity = DrawValue("Force Intensity", selftAlignmentTorque.forceIntensity, 0f, 3f);
        GUILayout.TextArea("SelfAligment Raw: " + selftAlignmentTorque.rawSelfAlignment.ToString("F2"));
        GUILayout.TextArea("SelfAligment Normalized: " + selftAlignmentTorque.normalizedSelfAlignment.ToString("F2"));
    }

    void DrawVibration()
    {
        GUILayout.Label("Vibration", titleStyle);
        drawVibration = GUILayout.Toggle(drawVibration, "Show");

        if (!drawVibration)
            return;


        // Ground counts as selected when its normalized value exceeds the boundary, e.g. 0.6
        // against 0.5; the boundary used is the one from before this frame's slider edit.
        bool groundVibration = sensorController.GroundVibrationNormalized > hardwareConnection.groundVibrationMinBoundary;
        string selected = groundVibration ? "Ground" : "Engine";
        hardwareConnection.groundVibrationMinBoundary = DrawValue("Ground Vibration Min Boundary", hardwareConnection.groundVibrationMinBoundary, 0f, 1f);
        GUILayout.TextArea("Selected: " + selected);


        // The selected source is tinted green and the other white; the ground block below gets the
        // opposite tint.
        GUI.color = groundVibration ? Color.white : Color.green;
        vibration.engineVibration.intesityModifier = DrawValue("Engine Vibration Intensity Modifier", vibration.engineVibration.intesityModifier, 0f, 2f);
        vibration.engineVibration.intesityNonLinearBias = DrawValue("Engine Vibration Bias Lerp", vibration.engineVibration.intesityNonLinearBias, 0f, 1f);
        GUILayout.TextArea("Engine Vibration Raw: " + sensorController.EngineVibrationRaw.ToString("f2"));
        GUILayout.TextArea("Engine Vibration Normalized: " + sensorController.EngineVibrationNormalized.ToString("f2"));


        GUI.color = groundVibration ? Color.green : Color.white;
        vibration.groundVibration.intensityModifier = DrawValue("Ground Vibration Intensity Modifier", vibration.groundVibration.intensityModifier, 0f, 2f);
        vibration.groundVibration.intesityNonLinearBias = DrawValue("Ground Vibration Bias Lerp", vibration.groundVibration.intesityNonLinearBias, 0f, 1f);
        GUILayout.TextArea("Ground Vibration Normalized " + sensorController.GroundVibrationNormalized.ToString("f2"));
        // Restores GUI.color from the control style's text colour so later GUI drawing is not left
        // tinted.
        GUI.color = controlStyle.normal.textColor;
    }

    void DrawRotation()
    {
        GUILayout.Label("Rotation", titleStyle);
        drawRotation = GUILayout.Toggle(drawRotation, "Show");

        if (!drawRotation)
            return;

        // Vector3 is a value type, so the components are edited on these copies and then assigned
        // back whole.
        Vector3 maxAngles = rotation.maxAngles;
        Vector3 bias = rotation.nonLinearBias;

        maxAngles.x = DrawValue("Max Angles X", maxAngles.x, 0f, 30f);
        maxAngles.y = DrawValue("Max Angles Y", maxAngles.y, 0f, 180f);
        maxAngles.z = DrawValue("Max Angles Z", maxAngles.z, 0f, 30f);

        bias.x = DrawValue("Bias X", bias.x, 0f, 1f);
        bias.y = DrawValue("Bias Y", bias.y, 0f, 1f);
        bias.z = DrawValue("Bias Z", bias.z, 0f, 1f);

        rotation.maxAngles = maxAngles;
        rotation.nonLinearBias = bias;

        GUILayout.TextArea("Rotation Raw: " + sensorController.RotationRaw.ToString());
        GUILayout.TextArea("Rotation Normalized: " + sensorController.RotationNormalized.ToString());
    }

    /// <summary>
    /// Draws the name with the value at two decimals and a slider on one row; callers must assign
    /// the returned slider value back.
    /// </summary>
    float DrawValue(string fieldName, float value, float min, float max)
    {
        GUILayout.BeginHorizontal();

        GUILayout.Label(fieldName + " : " + value.ToString("F2"), controlStyle);
        value = GUILayout.HorizontalSlider(value, min, max);

        GUILayout.EndHorizontal();
        return value;
    }

    /// <summary>
    /// Adds minus and plus buttons that step by inc and clamp to min and max, e.g. 0.995 with inc
    /// 0.01 and max 1 becomes 1 on plus; a button press replaces the slider result for that frame.
    /// </summary>
    float DrawValueWithButtons(string fieldName, float value, float min, float max, float inc, string format = "F2")
    {
        GUILayout.BeginHorizontal();

        GUILayout.Label(fieldName + " : " + value.ToString(format), controlStyle);
        value = GUILayout.HorizontalSlider(value, min, max);

        if (GUILayout.Button("-"))
        {
            value = Mathf.Max(min, value - inc);
        }

        if (GUILayout.Button("+"))
        {
            value = Mathf.Min(max, value + inc);
        }

        GUILayout.EndHorizontal();
        return value;
    }

    /// <summary>
    /// Method injection supplies the vehicle service and registers OnVehicleReady, so the sensor
    /// references appear only once the main vehicle exists.
    /// </summary>
    [Inject]
    void Init(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        // The reflected field names below must match private fields of the object returned here,
        // which is cast to the concrete SensorController.
        sensorController = (SensorController)vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
        accelerometer = ReflectionUtils.GetPrivateField<Accelerometer>("accelerometer", sensorController);
        selftAlignmentTorque = ReflectionUtils.GetPrivateField<SelftAlignmentTorque>("selftAlignmentTorque", sensorController);
        vibration = ReflectionUtils.GetPrivateField<Vibration>("vibration", sensorController);
        rotation = ReflectionUtils.GetPrivateField<Rotation>("rotation", sensorController);
    }
}

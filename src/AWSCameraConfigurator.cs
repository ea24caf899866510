/*
 * Builds a runtime camera-tuning panel. Once the camera service on the same GameObject is ready,
 * it reads the main camera's local pose, loads it into six sliders, and wires each slider to write
 * one axis of local position or local Euler rotation back to the camera. The rotation sliders are
 * limited to plus or minus MAX_ROTATION_ANGLE degrees. Activate and Deactivate show or hide the
 * first child canvas, pause or resume LogicCamera behaviour updates, and switch the EventSystem
 * from BabelInputModule to a StandaloneInputModule and back. The reset-all button restores the
 * pose captured at configuration time, and the save button writes the displayed values to a text
 * file.
 */
using TellaDor.Services;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Zenject;

using System;
using System.IO;


public class AWSCameraConfigurator : MonoBehaviour
{
    /// <summary>
    /// In degrees, so the rotation sliders run from -15 to 15.
    /// </summary>
    const float MAX_ROTATION_ANGLE = 15;

    IAWSCameraService _cameraService;
    GameObject _configuratorCanvas;

    //buttons
    public Button resetAll;
    public Button resetTransformX;
    public Button resetTransformY;
    public Button resetTransformZ;
    public Button resetRotationX;
    public Button resetRotationY;
    public Button resetRotationZ;

    public Button saveButton;

    //sliders
    public Slider sliderTransformX;
    public Slider sliderTransformY;
    public Slider sliderTransformZ;
    public Slider sliderRotationX;
    public Slider sliderRotationY;
    public Slider sliderRotationZ;

    //text fields
    public Text textTransformX;
    public Text textTransformY;
    public Text textTransformZ;
    public Text textRotationX;
    public Text textRotationY;
    public Text textRotationZ;

    public Text textInfo;

    /// <summary>
    /// Captured once in ConfigureGUI; RestoreValues returns the camera to this pose.
    /// </summary>
    Vector3 _initialPosition;
    Vector3 _initialRotation;
    LogicCamera _logicCamera;

    /// <summary>
    /// The service is taken from this GameObject with GetComponent, not from the container.
    /// ConfigureGUI adds listeners, so it has to run exactly once: directly when the service is
    /// already ready, otherwise from the ready handler, which unsubscribes itself first.
    /// </summary>
    [Inject]
    private void Resolve()
    {
        _cameraService = GetComponent<IAWSCameraService>();

        if (_cameraService.IsServiceReady)
        {
            ConfigureGUI();
        }
        else
        {
            _cameraService.OnServiceReady += HandleOnCameraServiceReady;
        }
    }

    private void HandleOnCameraServiceReady(IService service)
    {
        _cameraService.OnServiceReady -= HandleOnCameraServiceReady;

        ConfigureGUI();
    }

    /// <summary>
    /// Must run after the service is ready, because it reads MainCamera and its LogicCamera
    /// component; Activate and RestoreValues depend on the fields it sets.
    /// </summary>
    void ConfigureGUI()
    {
        _logicCamera = _cameraService.MainCamera.GetComponent<LogicCamera>();

        _initialPosition = _cameraService.MainCamera.localPosition;
        _initialRotation = _cameraService.MainCamera.localEulerAngles;

        Vector3 initialT = _cameraService.MainCamera.localPosition;
        Vector3 initialR = _cameraService.MainCamera.localEulerAngles;

        // The sliders are filled before any listener is attached, so loading them here does not
        // write back to the camera.
        SetValues(initialT, initialR);

        resetAll.onClick.AddListener(RestoreValues);

        saveButton.onClick.AddListener(SaveValues);

        sliderTransformX.onValueChanged.AddListener((float v) =>
        {
            var t = textTransformX;
            UpdateTransformValues(v, t, _cameraService.MainCamera, Vector3.right);
        });

        sliderTransformY.onValueChanged.AddListener((float v) =>
        {
            var t = textTransformY;
            UpdateTransformValues(v, t, _cameraService.MainCamera, Vector3.up);
        });

        sliderTransformZ.onValueChanged.AddListener((float v) =>
        {
            var t = textTransformZ;
            UpdateTransformValues(v, t, _cameraService.MainCamera, Vector3.forward);
        });

        sliderRotationX.maxValue = MAX_ROTATION_ANGLE;
        sliderRotationX.minValue = -MAX_ROTATION_ANGLE;
        sliderRotationX.onValueChanged.AddListener((float v) =>
        {
            var t = textRotationX;
            UpdateRotationValues(v, t, _cameraService.MainCamera, Vector3.right);
        });

        sliderRotationY.maxValue = MAX_ROTATION_ANGLE;
        sliderRotationY.minValue = -MAX_ROTATION_ANGLE;
        sliderRotationY.onValueChanged.AddListener((float v) =>
        {
            var t = textRotationY;
            UpdateRotationValues(v, t, _cameraService.MainCamera, Vector3.up);
        });

        sliderRotationZ.maxValue = MAX_ROTATION_ANGLE;
        sliderRotationZ.minValue = -MAX_ROTATION_ANGLE;
        sliderRotationZ.onValueChanged.AddListener((float v) =>
        {
            var t = textRotationZ;
            UpdateRotationValues(v, t, _cameraService.MainCamera, Vector3.forward);
        });
    }

    /// <summary>
    /// Only the component whose axis in which is nonzero is replaced. For example, with which =
    /// Vector3.up, a current position of (1, 2, 3) and val 5, the result is (1, 5, 3) and the label
    /// shows "5.000".
    /// </summary>
    void UpdateTransformValues(float val, Text textgo, Transform trans, Vector3 which)
    {
        var v3Current = trans.localPosition;
        trans.localPosition = new Vector3(which.x == 0 ? v3Current.x : val, which.y == 0 ? v3Current.y : val, which.z == 0 ? v3Current.z : val);

        textgo.text = string.Format("{0:#0.000}", val);
    }

    /// <summary>
    /// Same per-axis replacement on localEulerAngles, which Unity reports in the range 0..360,
    /// while these sliders span -15..15.
    /// </summary>
    void UpdateRotationValues(float val, Text textgo, Transform trans, Vector3 which)
    {
        var v3Current = trans.localEulerAngles;
        trans.localEulerAngles = new Vector3(which.x == 0 ? v3Current.x : val, which.y == 0 ? v3Current.y : val, which.z == 0 ? v3Current.z : val);

        textgo.text = string.Format("{0:#0.000}", val);
    }

    /// <summary>
    /// Requires Awake, which sets the canvas, and ConfigureGUI, which sets _logicCamera. The
    /// StandaloneInputModule is added on first use and re-enabled after that, so the panel's
    /// sliders get ordinary pointer input while BabelInputModule is off.
    /// </summary>
    public void Activate()
    {
        _configuratorCanvas.SetActive(true);

        _logicCamera.EnableBehaviourUpdates = false;

        EventSystem.current.gameObject.GetComponent<BabelInputModule>().enabled = false;

        if (EventSystem.current.gameObject.GetComponent<StandaloneInputModule>() == null)
        {
            EventSystem.current.gameObject.AddComponent<StandaloneInputModule>();
        }
        else
        {
            EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().enabled = true;
        }
    }

    /// <summary>
    /// Reverses Activate, and relies on Activate having put a StandaloneInputModule on the
    /// EventSystem.
    /// </summary>
    public void Deactivate()
    {
        EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().enabled = false;
        EventSystem.current.gameObject.GetComponent<BabelInputModule>().enabled = true;
        _configuratorCanvas.SetActive(false);

        _logicCamera.EnableBehaviourUpdates = true;
    }

    public void RestoreValues()
    {
        // Moving the sliders also fires their listeners, which write the slider values (clamped
        // to their range) to the camera, so the initial pose is written after them.
        SetValues(_initialPosition, _initialRotation);

        _cameraService.MainCamera.localPosition = _initialPosition;
        _cameraService.MainCamera.localEulerAngles = _initialRotation;
    }

    /// <summary>
    /// Assigning Slider.value clamps it to the slider's range and fires onValueChanged when the
    /// value changes. The labels are then set from the unclamped inputs with three decimals, so 1.5
    /// shows as "1.500" and -2 as "-2.000".
    /// </summary>
    void SetValues(Vector3 t, Vector3 r)
    {
        sliderTransformX.value = t.x;
        sliderTransformY.value = t.y;
        sliderTransformZ.value = t.z;

        sliderRotationX.value = r.x;
        sliderRotationY.value = r.y;
        sliderRotationZ.value = r.z;

        textTransformX.text = string.Format("{0:#0.000}", t.x);
        textTransformY.text = string.Format("{0:#0.000}", t.y);
        textTransformZ.text = string.Format("{0:#0.000}", t.z);
        textRotationX.text = string.Format("{0:#0.000}", r.x);
        textRotationY.text = string.Format("{0:#0.000}", r.y);
        textRotationZ.text = string.Format("{0:#0.000}", r.z);
    }

    void SaveValues()
    {
        // The file goes in the directory named by the Temp environment variable and is overwritten
        // on every save.
        string filePath = Environment.GetEnvironmentVariable("Temp") + "/awscamera_values.txt";
        StreamWriter sw = new StreamWriter(filePath);
        // Writes the label texts rather than the camera values, so the saved numbers carry the
        // three-decimal rounding, e.g. "Position [1.500,0.250,-2.000]".
        sw.WriteLine(string.Format("Position [{0},{1},{2}]", textTransformX.text, textTransformY.text, textTransformZ.text));
        sw.WriteLine(string.Format("Rotation [{0},{1},{2}]", textRotationX.text, textRotationY.text, textRotationZ.text));
        sw.Flush();
        sw.Close();

        textInfo.text = string.Format("Configuration saved in {0}", filePath);

        Debug.Log(textInfo.text);
    }

    private void Awake()
    {
        // The panel canvas is taken as the first child; Activate and Deactivate toggle it.
        _configuratorCanvas = transform.GetChild(0).gameObject;
    }

    private void OnDestroy()
    {
        // Unhooks the two button listeners added in ConfigureGUI.
        resetAll.onClick.RemoveListener(RestoreValues);
        saveButton.onClick.RemoveListener(SaveValues);
    }
}

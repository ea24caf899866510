/*
 * Holds serializable camera data types and ScriptableObjects, plus a UI listener that shows the id
 * of the current external camera pivot. The listener subscribes to the camera service's
 * pivot-changed event on injection and unsubscribes on destroy. For its own camera type it shows a
 * localized pivot id and the number panel on external pivots, and clears and hides them otherwise.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Zenject;


[Serializable]
public class CameraVehicleData : ScriptableObject
{
    /// <summary>
    /// Returns the first entry whose index matches; LINQ First throws InvalidOperationException
    /// when none does.
    /// </summary>
    public CameraData GetData(int index)
    {
        return this.vehicleCameraDatas.First(data => data.index == index);
    }

    [SerializeField]
    public List<CameraData> vehicleCameraDatas = new List<CameraData>();
}


[Serializable]
public class LogicCameraLayerCullDistanceScriptable : ScriptableObject
{
    [SerializeField]
    public float[] cullDistances;
}

[Serializable]
public class LogicCameraLayerCullDistances
{
    public float[] cullDistances;
}

[Serializable]
public class CameraData
{
    [SerializeField]
    public int index;

    [SerializeField]
    public Vector3 position;

    [SerializeField]
    public Vector3 orientation;

    [SerializeField]
    public float fieldOfView;
}


public class CameraPivotListener : MonoBehaviour
{
    /// <summary>
    /// Events for other camera types are ignored, except that a null pivot still clears the label.
    /// </summary>
    public LOGIC_CAMERAS LogicCameraType;
    public Text labelCameraId;

    public GameObject camNumberPanel;

    IAWSCameraService _cameraService;
    ILocalizationService _localizationService;

    /// <summary>
    /// Subscribes at injection time; OnDestroy removes the handler.
    /// </summary>
    [Inject]
    private void Resolve(IAWSCameraService cameraService, ILocalizationService localizationService)
    {
        _cameraService = cameraService;
        _localizationService = localizationService;
        _cameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
    }

    private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type)
    {
        // A null pivot clears the label for any camera type but leaves the panel's visibility
        // unchanged.
        if (pivot == null)
        {
            labelCameraId.text = string.Empty;
            return;
        }

        if (LogicCameraType == logicCamera.Setting.CameraType)
        {
            if (type == PIVOT_TYPE.EXTERNAL && pivot != null)
            {
                // The id is trimmed before lookup, so surrounding whitespace does not change the
                // localization key.
                labelCameraId.text = _localizationService.Get(pivot.Id.Trim());
                camNumberPanel.SetActive(true);
            }
            else
            {
                labelCameraId.text = string.Empty;
                camNumberPanel.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        if (ObjectUtil.IsNotNull(_cameraService))
            _cameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
    }
}

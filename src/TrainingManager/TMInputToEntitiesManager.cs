/*
 * Turns left clicks in the editor into world positions. Once the camera service is ready, Update
 * polls the left-click action, and TryToNotify casts a ray from the mouse into the scene and
 * raises OnClick with the hit point, a null GameObject and the action id. Clicks outside the
 * screen, over UI or hitting nothing raise nothing. When the vehicle service is ready, the
 * colliders of the main vehicle are disabled, except those on the P_UserVehicle layer.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using TrainingManager;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using UnityEngine.EventSystems;
using System.Linq;

namespace TrainingManager
{
public class TMInputToEntitiesManager : MonoBehaviour, IInitializable
{
    /// <summary>
    /// The editor's mouse buttons, as ids of <see cref="RewiredActions"/>.
    /// </summary>
    private static class KeyboardKey
    {
        public const int Mouse0 = RewiredActions.Training_Manager_Editor_LeftClick;
    }

    public ClickOnEditor             OnClick;

    [Inject] private IInputService inputService;
    [Inject] private IAWSCameraService cameraService;
    [Inject] private IVehicleService vehicleService;
    [Inject] private TrainingManagerEditorFreeRouteManager _frManager;

    /// <summary>
    /// With infinite range, any collider along the ray can be hit.
    /// </summary>
    private readonly float          maxDistance = float.PositiveInfinity;

    private bool                    isPerformingOperations;
    private bool                    isInitialized;
    private bool                    serviceReady;
    private Camera                  _camera;

    public void Initialize()
    {
        cameraService.OnServiceReady += HandleOnCameraServiceReady;
        vehicleService.OnServiceReady += HandleOnVehicleServiceReady;
    }

    private void HandleOnCameraServiceReady(IService service)
    {
        // Clicks are ignored until the camera is set here, because Update returns while
        // serviceReady is false.
        _camera = cameraService.MainCamera.GetComponent<Camera>();
        serviceReady = true;
    }

    private void HandleOnVehicleServiceReady(IService service)
    {
        EnableUserVehiclePerceptionColliders(false);
    }

    private void TryToNotify(int key)
    {
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        // Skips mouse positions outside the game window.
        if (!rect.Contains(Input.mousePosition))
            return;

        // Clicks over UI handled by the EventSystem are not passed to the scene.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // Stays true during the raycast and notification, and Update skips input while it is set
        // and the component is enabled.
        isPerformingOperations = true;

        Vector3 pos = Vector3.zero;

        if (RaycastFromMousePosition(ref pos))
        {
            NotifyEvent(pos, null, key);
        }

        isPerformingOperations = false;
    }

	public bool RaycastFromMousePosition(ref Vector3 mouseWorldPosition, int mask = -1)
	{
		var ray = _camera.ScreenPointToRay(Input.mousePosition);
		// Trigger colliders are ignored, and the default mask -1 includes every layer.
		QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Ignore;

		if (Physics.Raycast(ray, out RaycastHit hit, maxDistance, mask, queryTriggerInteraction))
		{
			mouseWorldPosition = hit.point;
			return true;
		}

		return false;
	}

    private void EnableUserVehiclePerceptionColliders(bool enable)
    {
        var colliders = vehicleService.MainVehicle.GetComponentsInVehicle<Collider>();

        foreach (var item in colliders)
        {
            // Colliders on the P_UserVehicle layer keep their state; every other collider in the
            // vehicle gets the given enabled value.
            if (LayerMask.LayerToName(item.gameObject.layer) != "P_UserVehicle")
                item.enabled = enable;
        }
    }

    private bool IsTagged(Collider collider, Tags tag)
    {
        var multiTag = collider.gameObject.GetComponent<MultiTag>();

        // False when the collider's object has no MultiTag component.
        return multiTag != null && multiTag.ContainsTag(tag);
    }

    void Update()
    {
        if (!serviceReady) return;

        if (isInitialized && isPerformingOperations)
            return;

        if (inputService.GetButtonDown(KeyboardKey.Mouse0))
        {
            TryToNotify(KeyboardKey.Mouse0);
            return;
        }
    }

    private void NotifyEvent(Vector3 point, GameObject go, int key)
    {
        if (OnClick != null)
            OnClick(point, go, key);
    }

    void OnEnable()
    {
        isInitialized = true;
    }

    void OnDisable()
    {
        isInitialized = false;
    }

	private void OnDestroy()
	{
        cameraService.OnServiceReady -= HandleOnCameraServiceReady;
        vehicleService.OnServiceReady -= HandleOnVehicleServiceReady;
    }
}
}

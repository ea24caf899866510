/*
 * Swaps the behaviour and setting of a PI or PO logic camera when that camera moves onto this
 * object's pivot with a type listed in Pivots. Injection does its work only in instructor mode: it
 * stores the services, finds the vehicle's PI camera pivot object either now or once the vehicle
 * service reports ready, and subscribes to the PIPO camera service's pivot changes. OnDestroy
 * removes that subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.AWSCamera
{
	[RequireComponent(typeof(Pivot))]
	public class OverridePivotInPI : MonoBehaviour
	{
		private const string logTag = "OverridePivotInPI";

		[HideInInspector]
		public List<OverridePivotInPIType> Pivots = new List<OverridePivotInPIType>();

		private IAWSPIPOCameraService _pipoCameraService;
		private IAWSCameraSystem _cameraSystem;
		private IVehicleService _vehicleService;

		private GameObject vehicleGO;

		private Pivot localPivot;

		private void Awake()
		{
			localPivot = GetComponent<Pivot>();
		}

		[Inject]
		private void Resolve([InjectOptional] IAWSPIPOCameraService pipoCameraService, IVehicleService vehicleService, [InjectOptional] IAWSCameraSystem cameraSystem, ISimulatorModes simMode)
		{
			// Outside instructor mode the fields stay null and no events are subscribed, so the
			// override never runs.
			if (!simMode.IsInstructorMode())
			{
				return;
			}

			_pipoCameraService = pipoCameraService;
			_cameraSystem = cameraSystem;
			_vehicleService = vehicleService;
			if (_vehicleService.IsServiceReady)
			{
				// Takes the first child of the object that holds the vehicle's
				// PICameraPivotDescritor.
				vehicleGO = _vehicleService.MainVehicle.GetComponentInVehicle<PICameraPivotDescritor>().transform.GetChild(0).gameObject;
			}
			else
			{
				_vehicleService.OnServiceReady += HandleOnServiceReady;
			}

			if (_pipoCameraService != null)
			{
				_pipoCameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
			}
		}

		private void HandleOnServiceReady(IService service)
		{
			// The handler removes itself first, so it runs only once.
			_vehicleService.OnServiceReady -= HandleOnServiceReady;
			vehicleGO = _vehicleService.MainVehicle.GetComponentInVehicle<PICameraPivotDescritor>().transform.GetChild(0).gameObject;
		}

		private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type)
		{
			//Si el pivot es nulo o el local es nulo o son diferentes ignoramos el evento
			if (pivot == null || localPivot == null || pivot.Id != localPivot.Id)
			{
				return;
			}

			// The first entry whose type matches wins; with no match, both branches below do
			// nothing.
			var overridePivotInPIType = GetOverridePivotTypeInfo(type);

			if (logicCamera.Setting.CameraType == LOGIC_CAMERAS.PI || logicCamera.Setting.CameraType == LOGIC_CAMERAS.PI_EXTERNAL)
			{
				if (overridePivotInPIType != null)
				{
					Debug.Log($"Apply using [{overridePivotInPIType.OverridePICameraSetting}] in pivot [{pivot.Id}-{type}] in PI");
					// PI and PI_EXTERNAL cameras take the PI setting and PO and PO_EXTERNAL
					// cameras take the PO setting, with the same behaviour in both cases.
					_cameraSystem.ApplyUsing(logicCamera, pivot, overridePivotInPIType.OverrideCameraBehaviour, pivot.gameObject, overridePivotInPIType.OverridePICameraSetting);
				}
			}

			if (logicCamera.Setting.CameraType == LOGIC_CAMERAS.PO || logicCamera.Setting.CameraType == LOGIC_CAMERAS.PO_EXTERNAL)
			{
				if (overridePivotInPIType != null)
				{
					Debug.Log($"Apply using [{overridePivotInPIType.OverridePOCameraSetting}] in pivot [{pivot.Id}-{type}] in PO");
					_cameraSystem.ApplyUsing(logicCamera, pivot, overridePivotInPIType.OverrideCameraBehaviour, pivot.gameObject, overridePivotInPIType.OverridePOCameraSetting);
				}
			}
		}

		private OverridePivotInPIType GetOverridePivotTypeInfo(PIVOT_TYPE ptype)
		{
			for (int i = 0; i < Pivots.Count; i++)
			{
				if (Pivots[i].pivotType == ptype)
				{
					return Pivots[i];
				}
			}
			return null;
		}

		private void OnDestroy()
		{
			if (_pipoCameraService != null)
			{
				_pipoCameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
			}
		}
	}
}

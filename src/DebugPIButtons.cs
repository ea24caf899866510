/*
 * Draws an on-screen debug panel whose buttons send camera commands for the PI or PO view to the
 * camera service field. The injected vehicle service supplies the main vehicle model, read at once
 * if the service is ready or else on its ready event. That model is the target for the free-camera
 * buttons. A toggle at the top redirects every command to the cloned-in-PO target.
 */
using UnityEngine;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

public class DebugPIButtons:MonoBehaviour
{
	public IAWSPIPOCameraService POCameraService = null;
	private IVehicleService _vehicleService = null;
	private GameObject vehicleGO = null;

	/// <summary>
	/// When true, every button targets PI_CLONED_IN_PO instead of PI or PO; the top button flips it
	/// and shows its state.
	/// </summary>
	private bool clone = false;
	
	[Inject]
	private void ResolveDependencies(IVehicleService vehicleService)
	{
		_vehicleService = vehicleService;
		if (_vehicleService.IsServiceReady)
		{
			vehicleGO = _vehicleService.MainVehicle.Model3D;
		}
		else
		{
			_vehicleService.OnServiceReady += HandleOnServiceReady;
		}
	}

	private void HandleOnServiceReady(IService service)
	{
		// Unsubscribing first means the handler runs only once.
		_vehicleService.OnServiceReady -= HandleOnServiceReady;
		vehicleGO = _vehicleService.MainVehicle.Model3D;
	}

	void OnGUI()
	{
		// Buttons sit in a 200-pixel-wide column of 32-pixel-high buttons, and the student driving
		// buttons sit in a second column.
		if (GUI.Button(new Rect(0, 0, 200, 32),clone?"Clone in PO":"None"))
		{
			clone = !clone;
		}

		if (GUI.Button(new Rect(0, 32, 200, 32), "Instructor PI"))
		{
			POCameraService.NextLocalExternalCamera(clone?APPLY_ON_CAMERA.PI_CLONED_IN_PO : APPLY_ON_CAMERA.PI);
		}
		if (GUI.Button(new Rect(0, 64, 200, 32), "Student PI"))
		{
			POCameraService.NextRemoteExternalCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO : APPLY_ON_CAMERA.PI);
		}
		if (GUI.Button(new Rect(0, 96, 200, 32), "Driving PI"))
		{
			POCameraService.ChangeToLocalDrivingCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO : APPLY_ON_CAMERA.PI);
		}
		if (GUI.Button(new Rect(200, 96, 200, 32), "Driving Student PI"))
		{
			POCameraService.ChangeToRemoteDrivingCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO : APPLY_ON_CAMERA.PI);
		}
		if (GUI.Button(new Rect(0, 128, 200, 32), "FreeCam PI"))
		{
			// The free-camera buttons do nothing until the vehicle model has been found.
			if(vehicleGO != null)
				POCameraService.ActivateFreeCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO : APPLY_ON_CAMERA.PI, vehicleGO);
		}
		if (GUI.Button(new Rect(0, 160, 200, 32), "Instructor PO"))
		{
			// With clone off, the PO buttons make the same calls as the PI buttons but target PO.
			POCameraService.NextLocalExternalCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO : APPLY_ON_CAMERA.PO);
		}
		if (GUI.Button(new Rect(0, 192, 200, 32), "Student PO"))
		{
			POCameraService.NextRemoteExternalCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO :  APPLY_ON_CAMERA.PO);
		}
		if (GUI.Button(new Rect(0, 218, 200, 32), "Driving PO"))
		{
			POCameraService.ChangeToLocalDrivingCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO :  APPLY_ON_CAMERA.PO);
		}if (GUI.Button(new Rect(200, 218, 200, 32), "Driving Student PO"))
		{
			POCameraService.ChangeToRemoteDrivingCamera(clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO :  APPLY_ON_CAMERA.PO);
		}
		if (GUI.Button(new Rect(0, 240, 200, 32), "FreeCam PO"))
		{
			if(vehicleGO != null)
				POCameraService.ActivateFreeCamera( clone? APPLY_ON_CAMERA.PI_CLONED_IN_PO :  APPLY_ON_CAMERA.PO, vehicleGO);
		}
	}
}

/*
 * Creates a driving camera from the first injected camera setting as soon as injection runs. It
 * then offers buttons to step to the next scene pivot and to switch to smooth follow of the target
 * object.
 */
using UnityEngine;
using Zenject;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;

public class TestFacadeClient : MonoBehaviour
{
	private IAWSCameraService cameraService = null;
	private LogicCameraSetting[] camsettings = null;
	public GameObject target = null;

	[Inject]
	private void Resolve( IAWSCameraService fac,
						  LogicCameraSetting[] camset,
						  IExerciseConfiguration exercise)
	{
		cameraService = fac;
		// The cast needs the injected service to be an AWSCameraService, and the settings array
		// needs at least one entry.
		camsettings = camset;
		
		((AWSCameraService)cameraService).CreateDrivingCamera(camsettings[0],new CamParams(exercise));
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 128, 32), "Next Scene Camera"))
		{
			cameraService.NextPivot(PIVOT_TYPE.SCENE);
		}

		if (GUI.Button(new Rect(0, 35, 128, 32), "Smooth follow"))
		{
			cameraService.ChangeBehaviour(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW,target,null);
		}
	}
}

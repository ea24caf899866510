/*
 * Declares a camera service that exposes two camera pairs, each as a Transform and an
 * ILogicCamera, plus a CloneView flag whose changes are announced through OnCloneViewChanged. The
 * camera-switching calls take an APPLY_ON_CAMERA value that selects which camera they act on.
 */
using UnityEngine;

namespace TellaDor.Services
{
	public interface IAWSPIPOCameraService : IAWSCameraService, ISceneService, IService
	{
		Transform PICamera { get; }
		ILogicCamera PILogicCamera { get; }
		Transform POCamera { get; }
		ILogicCamera POLogicCamera { get; }
		event CloneViewChanged OnCloneViewChanged;
		bool CloneView { get; set; }

		void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOnCamera);
		void NextLocalExternalCamera(APPLY_ON_CAMERA applyOnCamera);
        void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOnCamera);
		void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera);
		void ActivateFreeCamera(APPLY_ON_CAMERA applyOnCamera, GameObject target);
		void ChangePOViewToPI();
		void UpdateCameras(CAMERA_TYPES optionSelected, APPLY_ON_CAMERA ac, bool showStudentCamera);
    }
}

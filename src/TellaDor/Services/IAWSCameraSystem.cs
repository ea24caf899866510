/*
 * Declares the contract for configuring logic cameras. A camera is built from a setting plus
 * CamParams, then given a pivot and a behaviour through one of three ApplyUsing overloads, and
 * each of its behaviour, pivot and render mode can later be changed on its own.
 */
namespace TellaDor.Services
{
	public interface IAWSCameraSystem
	{
		void ApplyUsing(ILogicCamera camera, AWSCamera.Pivot pivot, CAMERA_BEHAVIOUR cameraBehaviour, UnityEngine.GameObject cameraBehaviourTarget, LogicCameraSetting setting);
		void ApplyUsing(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.ICameraBehaviourData behaviour, LogicCameraSetting setting);
        /// <summary>
        /// Unlike the other overloads, this one takes a plain GameObject rather than an
        /// ILogicCamera.
        /// </summary>
        void ApplyUsing(UnityEngine.GameObject camera, AWSCamera.Pivot pivot, AWSCamera.ICameraBehaviourData behaviour, LogicCameraSetting setting);
		void ChangeBehaviour(ILogicCamera camera, AWSCamera.ICameraBehaviourData behaviour);
		void ChangePivot(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type);
		void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting);
		ILogicCamera CreateCamera(LogicCameraSetting setting, CamParams camParams);
	}
}

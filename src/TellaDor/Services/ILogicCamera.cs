/*
 * Declares a logic camera built around one GameObject, with arrays of environment and global
 * cameras, a current behaviour and a perception controller. Its behaviour and pivot can be
 * changed, while ChangeRenderMode reports completion through a callback that receives the camera.
 * Breathalyzer and tiredness levels are either applied directly or stepped with a bool.
 */
using Perception;
using System;
using UnityEngine;

namespace TellaDor.Services
{
	public interface ILogicCamera
	{
		GameObject CameraGameObject { get; }
		LogicCameraSetting Setting {get;}
		Camera[] EnvironmentCameras { get; }
		Camera[] GlobalCameras { get; }
		AWSCamera.ICameraBehaviourData CurrentBehaviour { get; }
		bool EnableFreeCameraInputEvents { get; set; }
		bool EnableBehaviourUpdates { get; set; }
		ICameraPerceptionController PerceptionController { get; }

		void ChangeBehaviour(AWSCamera.ICameraBehaviourData behaviour);
		void ChangePivot(AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type);
		void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction);
		void EnableInstancedCameras(bool enable);
		void ApplyBreathalyerLevel(BreathalyzerLevel level);
		void ApplyTirednessLevel(TirednessLevel level);
		void ApplyNextBreathalyerLevel(bool nextLevel);
		void ApplyNextTirednessLevel(bool nextLevel);
	}
}

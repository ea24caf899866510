/*
 * Enables or disables the scene's cameras through the injected camera service, following
 * enableCamera. Finish is called only when that service is present; otherwise the action stays
 * running.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("Camera")]
	[Tooltip("Enable instanced cameras in scene")]
	public class EnableCamerasAction : FsmStateAction
	{
		public FsmBool enableCamera;
		private IAWSCameraService awsCamera;
		private ISimulatorModes simulatorMode;

		[Inject]
		public void Init(IAWSCameraService pawsCamera, ISimulatorModes simulatorMode)
		{
			awsCamera = pawsCamera;
			this.simulatorMode = simulatorMode;
		}

		public override void OnEnter()
		{
			if (ObjectUtil.IsNotNull(awsCamera))
			{
				awsCamera.EnableCameras(enableCamera.Value);
				Finish();
			}
		}
	}
}

/*
 * Enables or disables, through the injected camera service, the cameras matched by the layer name
 * in layerString, following enableCamera. Finish is called only when the service is present, so
 * without it the action remains active.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{

	[ActionCategory("Camera")]
	[Tooltip("Enable instanced cameras with layer into cullingMask in scene")]
	public class EnableCamerasWithLayerAction : FsmStateAction
	{
		public FsmBool enableCamera;
		public FsmString layerString;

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
				awsCamera.EnableCamerasWithLayer(enableCamera.Value, layerString.Value);
				Finish();
			}
		}
	}
}

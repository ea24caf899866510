/*
 * Binds the AWS camera system for a test scene, together with a logic camera factory and the
 * inspector-assigned camera settings, behaviour data and layer list.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;

public class TestAWSCameraInstaller : MonoInstaller
{
	public LogicCameraSetting[] CameraSettings = null;
	public SmoothFollowCameraBehaviourData smoothFollowCameraBehaviourData = null;
	public OrbitBehaviourData orbitBehaviourData = null;
	public FreeBehaviourData freeBehaviourData = null;

	public GameObject logicCameraTemplate = null;
	
	public LogicCameraLayer[] TestChangeLayers = null;
	
	public override void InstallBindings()
	{
		Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();

		// The template object is handed only to the logic camera factory, which builds each camera
		// from a setting and CamParams.
		Container.BindInstance(logicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
		
		Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();
		
		Container.BindInstance(CameraSettings);
		Container.Bind<PivotHandler>().AsSingle();
		Container.Bind<AWSCameraSystem>().AsSingle();

		Container.BindInstance(smoothFollowCameraBehaviourData);
		Container.BindInstance(orbitBehaviourData);
		Container.BindInstance(freeBehaviourData);
		
		Container.BindInstance(TestChangeLayers);
	}
}

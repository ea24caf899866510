/*
 * Only in training-manager mode, binds the logic camera factory with its template and one
 * training-manager editor camera service.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class TrainingManagerCameraInstaller : JALTALORMonoInstaller
{
	public GameObject LogicCameraTemplate = null;

	public override void InstallBindings()
	{
		if (!SimMode.IsTrainingManagerMode())
			return;
		
		Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();
		
		Container.BindInstance(LogicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
			
		// Listing all four types in one binding with AsSingle shares a single instance across all
		// four contracts.
		Container.Bind(typeof(TrainingManagerEditorCameraService), typeof(IAWSCameraService),typeof(ISceneService),typeof(System.IDisposable)).To<TrainingManagerEditorCameraService>().AsSingle();
	}
}

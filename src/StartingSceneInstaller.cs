/*
 * Binds the scenery service, built from the SceneryService resource prefab, as the starting
 * scene's only service.
 */
using UnityEngine;
using TellaDor.Services;

public class StartingSceneInstaller : JALTALORMonoInstaller
{
	public override void InstallBindings()
	{
        Debug.Log("StartingSceneInstaller Installing StartingSceneInstaller");
        Container.BindInterfacesTo<GlobalSceneryService>().FromComponentInNewPrefabResource("SceneryService").AsSingle();
    }
}

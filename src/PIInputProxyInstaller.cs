/*
 * Registers the instructor input proxies with the Zenject container. Seven proxies are always
 * bound as singletons through their interfaces. The cargo proxy is added only when the exercise's
 * SCENARIO parameter names a known scenario flagged with loadable dumpers. The user-behaviour
 * proxy is added only when the configuration reports a breathalyzer or tiredness level.
 */
using Zenject;

using TellaDor.Services;
using TellaDor.Services.scene.TrainingManager;
using TellaDor.Services.scene.Input;
using System.Linq;
using TellaDor.Configuration;

public class PIInputProxyInstaller : JALTALORMonoInstaller
{
	[Inject]
	private IContextService _contextService;

	public override void InstallBindings()
	{
		Container.BindInterfacesTo<TrafficInput>().AsSingle();
		Container.BindInterfacesTo<EnvironmentInput>().AsSingle();
		Container.BindInterfacesTo<SpawnInput>().AsSingle();
		Container.BindInterfacesTo<MapSystemInput>().AsSingle();
		Container.BindInterfacesTo<LocalWindInput>().AsSingle();
		Container.BindInterfacesTo<CameraInput>().AsSingle();
		Container.BindInterfacesTo<TrainingManagerInput>().AsSingle();

		string scene = string.Empty;
	  if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene)) {
        // FirstOrDefault yields the default when no entry's Value equals the scene name, and the
        // IsNotNull check then skips the binding; only a flag equal to "1" enables it.
        var currentScene = Configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.FirstOrDefault(x => x.Value.Equals(scene));
        if (ObjectUtil.IsNotNull(currentScene) && currentScene.HasLoadableDumpers.Equals("1")) {
          Container.BindInterfacesTo<SceneryCargoManagerInput>().AsSingle();
        }
	  }

    bool hasBreathalyzerComponent;
    bool hasTirednessComponents;
    Configuration.TryGetValue("Product_Has_BreathalyzerLevel", out hasBreathalyzerComponent);
    Configuration.TryGetValue("Product_Has_TirednessLevel", out hasTirednessComponents);
    if (hasBreathalyzerComponent || hasTirednessComponents) {
      Container.BindInterfacesTo<UserBehaviorInput>().AsSingle();
    }
  }
}

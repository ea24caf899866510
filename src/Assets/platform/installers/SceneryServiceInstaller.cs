/*
 * Binds SceneryService under its interfaces and hands it one of two ScenesDataSetting assets,
 * chosen by whether VR is active.
 */
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using Zenject;

namespace Assets.platform.installers
{
    public class SceneryServiceInstaller : TellaDor.Services.JALTALORMonoInstaller
    {
        [Inject] private IGlobalVRService _globalVrService;

        public ScenesDataSetting ScenesData;
        public ScenesDataSetting ScenesDataVR;

        public override void InstallBindings()
        {
            Container.BindInterfacesTo<SceneryService>().AsSingle();

            // _globalVrService is injected into the installer itself, so it has to be bound in an
            // earlier or parent context before InstallBindings runs.
            if (_globalVrService.IsVR())
            {
                Container.BindInstance<ScenesDataSetting>(ScenesDataVR).WhenInjectedInto<ISceneryService>();
            }
            else
            {
                Container.BindInstance<ScenesDataSetting>(ScenesData).WhenInjectedInto<ISceneryService>();
            }
        }
    }
}

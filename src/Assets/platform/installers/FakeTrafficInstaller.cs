/*
 * Binds ITrafficService to a single FakeTrafficService instance, with no prefab or settings.
 */
using TellaDor.Services;
using Zenject;

namespace Assets.platform.installers
{
    public class FakeTrafficInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ITrafficService>().To<FakeTrafficService>().AsSingle();
        }
    }
}

/*
 * Binds one NetworkPhysicsManager on a new GameObject and also exposes it as IInitializable so
 * Zenject calls its initialization.
 */
using Zenject;

public class DefaultProductInstaller : ProductInstaller
{
    public override void InstallBindings()
    {
        InstallNetPhysicsManager();
    }

    private void InstallNetPhysicsManager()
    {
        Container.Bind<NetworkPhysicsManager>().FromNewComponentOnNewGameObject().AsSingle();

        // FromResolve reuses the single instance above instead of creating a second manager.
        Container.Bind<IInitializable>().To<NetworkPhysicsManager>().FromResolve();
    }
}

/*
 * Looks up vehicle components by type, either one match or all of them. Each component is itself a
 * container: it receives another container to resolve dependencies, then responds to update,
 * fixed-update and spawn callbacks.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    public interface IContainer
    {
        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
    }

    public interface IVehicleComponent: IContainer
	{
        void Init();
        void Shutdown();

        void InjectDependencies(IContainer container);
        void InitWithDependencies();
        void RefreshDependencies();
        void OnUpdate();
        void OnFixedUpdate();
        void OnStartSpawn();
        void OnFinishSpawn();
    }
}

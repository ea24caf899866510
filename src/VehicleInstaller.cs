/*
 * Installs the vehicle services into the Zenject container: the configuration parser, a vehicle
 * factory chosen from product configuration, and the vehicle service taken from a manager prefab.
 * The prefab depends on replay mode, and outside debug mode a custom services definition can
 * supply its own prefab instead. The service component is bound by its concrete type as a single
 * prefab instance, and IVehicleService and ISceneService resolve to that same instance.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using VehicleFactory;
using TellaDor.Vehicles;
using VehicleDynamics;

public class VehicleInstaller : JALTALORMonoInstaller
{
    [System.Serializable]
    public class Settings
    {
        public GameObject userVehicleManagerPrefab;
        public GameObject userVehicleManagerReplayPrefab;
    }

    private GameObject ManagerPrefab
    {
        get
        {
            if (!SimMode.IsReplayMode())
                return vehicleSettings.userVehicleManagerPrefab;

            return vehicleSettings.userVehicleManagerReplayPrefab;
        }
    }

    public bool DebugMode;
    public Settings vehicleSettings;

    public override void InstallBindings()
    {
        LogInstalling();
        InstallParser();
        InstallVehicleFactory();
        InstallVehicleService();


    }

    private void InstallParser()
    {
        Container.BindInterfacesTo<VehicleConfigurationParserService>().AsSingle();
    }

    private void InstallVehicleFactory()
    {
        string rootKey;
        Configuration.TryGetValue("Product_Root", out rootKey);

        // The simple factory is chosen when either the product key or the product root equals
        // LOGSIM ignoring case, e.g. a root of "logsim" with any key.
        if (Configuration.GetValue("Product_Key").Equals("LOGSIM", System.StringComparison.InvariantCultureIgnoreCase) ||
            (rootKey != null && rootKey.Equals("LOGSIM", System.StringComparison.InvariantCultureIgnoreCase)))
        {
            Container.BindInterfacesTo<SimpleVehicleFactoryService>().AsSingle();
        }
        else
        {
            Container.BindInterfacesTo<VehicleFactoryService>().AsSingle();
        }
    }

    private void InstallVehicleService()
    {
        // In debug mode no custom services are looked up, so the manager prefab is used.
        var customServices = DebugMode ? null : CustomServicesDefinition(Container);

        var vehicleServiceInterface = ManagerPrefab.GetComponent<IVehicleService>();
        var vehicleServicePrefab = ManagerPrefab;

        if (customServices != null && customServices.VehicleServiceImpl != null)
        {
            vehicleServiceInterface = customServices.VehicleServiceImpl.GetComponent<IVehicleService>();
            vehicleServicePrefab = customServices.VehicleServiceImpl;
        }

        // Binding uses the runtime type of the found component, so that concrete class is the
        // single registration the interface bindings below resolve to.
        Container.Bind(vehicleServiceInterface.GetType()).FromComponentInNewPrefab(vehicleServicePrefab).AsSingle();

        Container.Bind<IVehicleService>().To(vehicleServiceInterface.GetType()).FromResolve();
        Container.Bind<ISceneService>().To(vehicleServiceInterface.GetType()).FromResolve();
        // The debug flag is also exposed for injection under the id DebugDynamicsMode.
        Container.BindInstance(DebugMode).WithId("DebugDynamicsMode");
    }

    private void LogInstalling()
    {
        Debug.Log("Installing User Vehicle");
    }

}

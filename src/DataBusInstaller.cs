/*
 * Chooses the data bus from the simulator mode: training-manager and replay modes both bind the
 * replay service, and any other mode builds a live service from a prefab that serves as data bus
 * and scene service.
 */
using Zenject;
using UnityEngine;
using TellaDor.Services;
using VehicleDynamics;

public class DataBusInstaller : JALTALORMonoInstaller
{
    public GameObject dataBusService;
    public override void InstallBindings()
    {
        if (SimMode.IsTrainingManagerMode())
            Container.Bind<IDataBusService>().To<ReplayDataBusService>().AsSingle();
        else if (SimMode.IsReplayMode())
            Container.Bind<IDataBusService>().To<ReplayDataBusService>().AsSingle();
        else
        {	
        	Container.Bind<LiveDataBusService>().FromComponentInNewPrefab(dataBusService).AsSingle();
        	// FromResolve makes both interfaces return the single prefab instance bound above
        	// rather than new ones.
        	Container.Bind<IDataBusService>().To<LiveDataBusService>().FromResolve();
        	Container.Bind<ISceneService>().To<LiveDataBusService>().FromResolve();
        }
    }
}

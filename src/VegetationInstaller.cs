/*
 * Creates one VegetationService from the inspector prefab and exposes that same instance as
 * itself, IVegetationService and ISceneService through FromResolve.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;


public class VegetationInstaller : JALTALORMonoInstaller
{
    [SerializeField] private GameObject _vegetationServicePrefab;

    public override void InstallBindings()
    {
        Container.Bind<VegetationService>().FromComponentInNewPrefab(_vegetationServicePrefab).AsSingle();
        Container.Bind<IVegetationService>().To<VegetationService>().FromResolve();
        Container.Bind<ISceneService>().To<VegetationService>().FromResolve();
    }
}

/*
 * Binds every interface of the statistics service to one component made from the
 * inspector-assigned prefab.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class StatisticInstaller : MonoInstaller
{
    public GameObject StatisticServicePrefab;
    

    public override void InstallBindings()
    {
        Container.BindInterfacesTo<StatisticsService>().FromComponentInNewPrefab(StatisticServicePrefab).AsSingle();
    }
}

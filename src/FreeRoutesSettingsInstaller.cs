/*
 * Scriptable asset installer that binds the free-route settings object and three of its
 * sub-settings, so FreeRoutesInstaller and other classes can inject them.
 */
using RouteCreator;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;

[CreateAssetMenu(fileName = "FreeRoutesSettingsInstaller", menuName = "ScriptableObjects/FreeRoutesSettingsInstaller", order = 1)]
public class FreeRoutesSettingsInstaller : ScriptableObjectInstaller<FreeRoutesSettingsInstaller>
{
    public FreeRoutesInstaller.FreeRouteSettings FreeRoutesInstaller;

    public override void InstallBindings()
    {
        Container.BindInstance(FreeRoutesInstaller);
        Container.BindInstance(FreeRoutesInstaller.nodeDefaultSettings);
        // Only FreeRouteNode injections can receive the node UI settings.
        Container.BindInstance(FreeRoutesInstaller.nodeUISettings).WhenInjectedInto<FreeRouteNode>();
        Container.BindInstance(FreeRoutesInstaller.arrowAnimationSettings).AsSingle();
    }
}

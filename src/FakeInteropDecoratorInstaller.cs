/*
 * Binds the inspector-edited parameter list only for injection into IInteropService
 * implementations.
 */
using Zenject;
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Configuration;

public class FakeInteropDecoratorInstaller : MonoInstaller
{
    [SerializeField]
    private List<Param> overrideParams;

    public override void InstallBindings()
    {
        // Other consumers asking for List<Param> do not receive this list.
        Container.BindInstance(overrideParams).WhenInjectedInto<TellaDor.Services.IInteropService>();
    }
}

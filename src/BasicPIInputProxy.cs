/*
 * Zenject-driven base for input proxies: Initialize forwards to Init, each tick reaches the
 * subclass Tick only while IsReady holds, and CheckInputAndDo runs a callback when GetButtonDown
 * reports the action.
 */
using Zenject;
using System;
using TellaDor.Services;

public abstract class BasicPIInputProxy : ITickable, IInitializable
{
    [Inject]
    private IInputService inputService;

    public void Initialize()
    {
        Init();
    }

    void ITickable.Tick()
    {
        if (IsReady())
        {
            Tick();
        }
    }

    protected abstract void Init();

    protected abstract bool IsReady();

    protected abstract void Tick();

    protected void CheckInputAndDo(int actionId, Action actionToDo)
    {
        if (!inputService.GetButtonDown(actionId))
        {
            return;
        }
        actionToDo();
    }
}

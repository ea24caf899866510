/*
 * Acts as an inert data bus: reads always report nothing, writes are discarded, subscribed
 * callbacks are never invoked, and the service always claims to be ready.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Services;

public class ReplayDataBusService : IDataBusService
{
    /// <summary>
    /// Never assigned here, so it stays null.
    /// </summary>
    public string ServiceName { get; private set; }
    /// <summary>
    /// Always true, so anything waiting on readiness proceeds without InitializeInScene.
    /// </summary>
    public bool IsServiceReady { get { return true; } }

    /// <summary>
    /// Null rather than an empty dictionary, so callers must check before enumerating.
    /// </summary>
    public Dictionary<DataBusKey, DataBusObject> BusInfo => null;

#pragma warning disable 67
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
#pragma warning restore 67

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {

    }

    public void FinalizeInScene() { }

    public void OnExerciseEndInScene() { }

    public DataBusObject Read(DataBusKey id)
    {
        return null;
    }
    public T Read<T>(DataBusKey id)
    {
        return default(T);
    }

    public bool TryRead(DataBusKey id, out DataBusObject data)
    {
        data = null;
        return false;
    }

    public bool TryRead<T>(DataBusKey id, out T data)
    {
        data = default(T);
        return false;
    }

    public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }


    public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    public void Write(DataBusKey id, object data)
    {
    }

    public bool TryRead(string key, out DataBusObject data) {
        data = null;
        return false;
    }
}

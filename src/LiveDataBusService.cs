/*
 * Keeps the latest value for each DataBusKey and notifies subscribers when keys are written. Write
 * stores into a DataBusObject held per key and fires two callback tables: on-change subscribers
 * only when the key is new or the value differs by object.Equals, and on-write subscribers on
 * every write. The three dictionaries exist only between InitializeInScene and FinalizeInScene,
 * which nulls them, so the other members expect to be called inside that window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Services;
using UnityEngine;

public class LiveDataBusService : MonoService, IDataBusService {

    Dictionary<DataBusKey, DataBusObject> busInfo;
    Dictionary<DataBusKey, List<Action<DataBusObject>>> busCallbacksOnWrite;
    Dictionary<DataBusKey, List<Action<DataBusObject>>> busCallbacksOnChange;
    static readonly string logTag = "Live Data Bus";
    public Dictionary<DataBusKey, DataBusObject> BusInfo { get => busInfo; }


    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // A second initialization reports failure and returns before the dictionaries are rebuilt,
        // so existing values and subscriptions survive.
        if (CheckInstance())
        {
            OnServiceFailed?.Invoke(this, ExceptionID.PopUpMessageService, ExceptionPriority.MEDIUM,
            string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }
        // All three dictionaries share DataBusKeyComparer, so key identity follows that comparer
        // rather than the default one.
        var comparer = new DataBusKeyComparer();
        busInfo = new Dictionary<DataBusKey, DataBusObject>(comparer);
        busCallbacksOnWrite = new Dictionary<DataBusKey, List<Action<DataBusObject>>>(comparer);
        busCallbacksOnChange = new Dictionary<DataBusKey, List<Action<DataBusObject>>>(comparer);

        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    /// <summary>
    /// Read burst of info based on key
    /// </summary>
    /// <param name="id">The way to find the info, Created using bus writer or will be created when <see cref="Write(DataBusKey, object)"/></param>
    public DataBusObject Read(DataBusKey id)
    {
        // Any exception, such as busInfo being null after FinalizeInScene, is logged and answered
        // with a DataBusObject holding null, unlike the plain null returned for a missing key.
        try
        {
            return busInfo.ContainsKey(id) ? busInfo[id] : null;
        }
        catch (Exception)
        {
            Debug.LogException(new JALTALORException(ExceptionID.General, ExceptionPriority.MEDIUM));
            Debug.LogError(logTag + " Live Data Bus Service: " + id + "Not Founded On Bus");
            return new DataBusObject(id, null);
        }

    }
    /// <summary>
    /// Dereferences Read's result directly, so the key must already exist; the cast throws
    /// InvalidCastException if the stored value is not a T.
    /// </summary>
    public T Read<T>(DataBusKey id) => (T)Read(id).Value;

    public bool TryRead(DataBusKey id, out DataBusObject data)
    {
        data = busInfo.ContainsKey(id) ? busInfo[id] : null;
        return data != null;
    }

    public bool TryRead(string key, out DataBusObject data)
    {
        DataBusKey busKey = null;
        // Linear scan comparing each key's string field; the first match in dictionary enumeration
        // order wins.
        foreach (DataBusKey loopKey in busInfo.Keys)
        {
            if (loopKey.key.Equals(key))
            {
                busKey = loopKey;
                break;
            }
        }

        data = ObjectUtil.IsNotNull(busKey) && busInfo.ContainsKey(busKey) ? busInfo[busKey] : null;
        return data != null;
    }

    public bool TryRead<T>(DataBusKey id, out T data)
    {
        TryRead(id, out DataBusObject result);
        data = result == null ? default(T) : (T)result.Value;
        // Reports false whenever the value equals default(T), so a stored false or 0 reads as
        // absent: after writing 0f, TryRead<float> sets data to 0f and returns false.
        return data != null && !data.Equals(default(T));
    }

    public Dictionary<DataBusKey, DataBusObject> GetBusStatus()
    {
        // Returns the live dictionary, so callers see later writes and any change they make alters
        // the bus itself.
        return this.busInfo;
    }


    /// <summary>
    /// Write burst of info based on key. Any previous value will be overrideen
    /// </summary>
    /// <param name="id">The way to find the info, Created using bus writer or will be created when <see cref="Write(DataBusKey, object)"/> is called</param>
    /// <param name="data">The info we want to save for usage in any part of the program. It can be simple types or data structs</param>
    public void Write(DataBusKey id, object data)
    {

        // The existing DataBusObject is updated in place rather than replaced, so anyone holding
        // it from an earlier Read sees the new Value.
        if (busInfo.ContainsKey(id))
        {
            var old = busInfo[id].Value;
            busInfo[id].Value = data;

            if (!object.Equals(old, data))
                Callback(id, busInfo[id], busCallbacksOnChange);

        }
        else
        {
            // A new key always counts as a change: writing true to an unused key fires on-change
            // then on-write; writing true again fires only on-write.
            busInfo[id] = new DataBusObject(id, data);
            Callback(id, busInfo[id], busCallbacksOnChange);
        }

        Callback(id, busInfo[id], busCallbacksOnWrite);

    }

    /// <summary>
    /// Duplicates are allowed; a callback subscribed twice runs twice per event and needs two
    /// unsubscribes.
    /// </summary>
    public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (busCallbacksOnWrite.ContainsKey(id))
        {
            busCallbacksOnWrite[id].Add(callback);
        }
        else
        {
            busCallbacksOnWrite[id] = new List<Action<DataBusObject>> { callback };
        }
    }

    public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (ObjectUtil.IsNull(busCallbacksOnWrite))
        {
            return;
        }

        // List.Remove drops one occurrence; an emptied list is removed along with its key, so
        // Callback returns at its ContainsKey check.
        if (busCallbacksOnWrite.ContainsKey(id) && busCallbacksOnWrite[id].Contains(callback))
        {
            busCallbacksOnWrite[id].Remove(callback);
            if (!busCallbacksOnWrite[id].Any())
            {
                busCallbacksOnWrite.Remove(id);
            }
        }
    }

    public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (busCallbacksOnChange.ContainsKey(id))
        {
            busCallbacksOnChange[id].Add(callback);
        }
        else
        {
            busCallbacksOnChange[id] = new List<Action<DataBusObject>> { callback };
        }
    }

    public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (ObjectUtil.IsNull(busCallbacksOnChange))
        {
            return;
        }

        if (busCallbacksOnChange.ContainsKey(id) && busCallbacksOnChange[id].Contains(callback))
        {
            busCallbacksOnChange[id].Remove(callback);
            if (!busCallbacksOnChange[id].Any())
            {
                busCallbacksOnChange.Remove(id);
            }
        }
    }

    private void Callback(DataBusKey id, DataBusObject value, Dictionary<DataBusKey, List<Action<DataBusObject>>> dictionaryToCallBack)
    {
        if (!dictionaryToCallBack.ContainsKey(id))
        {
            return;
        }
        // Iterates a copy so a callback may subscribe or unsubscribe on this key without breaking
        // the enumeration.
        foreach (var callback in dictionaryToCallBack[id].ToList())
        {
            callback(value);
        }
    }

    public void OnExerciseEndInScene()
    {
        IsServiceReady = false;
    }

    public void FinalizeInScene()
    {
        busInfo.Clear();
        // Lists are cleared before the tables are emptied and nulled; afterwards Write and the
        // Subscribe methods need a new InitializeInScene.
        for (var i = 0; i < busCallbacksOnWrite.Keys.Count; i++)
        {
            busCallbacksOnWrite[busCallbacksOnWrite.Keys.ToList()[i]].Clear();
        }
        busCallbacksOnWrite.Clear();

        for (var i = 0; i < busCallbacksOnChange.Keys.Count; i++)
        {
            busCallbacksOnChange[busCallbacksOnChange.Keys.ToList()[i]].Clear();
        }
        busCallbacksOnChange.Clear();

        busInfo = null;
        busCallbacksOnWrite = null;
        busCallbacksOnChange = null;
    }
}

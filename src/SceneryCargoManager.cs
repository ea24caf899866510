/*
 * Tracks material moved between unload zones and the user's vehicle, records each load-and-dump
 * cycle, and keeps zone fill ratios in step across the network. InitializedByService must run
 * first: it finds the UnloadZoneContainer and VehicleCargoContainer objects in the scene, numbers
 * the zones by index and subscribes to their events. On the simulator side it answers the
 * initial-status request and then sends zone ratios on a timer; on the other side it asks for that
 * status and applies each zone update it receives. Vehicle cargo events open a cycle when cargo
 * rises and close it after a delay once the vehicle is nearly empty, turning the zone counters
 * gathered meanwhile into tons unloaded and wasted.
 */
using TellaDor.Services;
using TellaDor.Services.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class SceneryCargoManager : MonoBehaviour, ISceneryCargoManager
{
    /// <summary>
    /// Created only on the simulator side in InitializedByService; while it is null, cycles are not
    /// saved and LoadCyclesCounter reads 0.
    /// </summary>
    public List<LoadCycle> LoadCycles;
    public event Action OnDumpersLoadLevelChanged;
    public event Action<float[]> OnUserClearDumpersLoad;
    public event Action<float> OnShovelUnloaded;
    List<UnloadZoneContainer> unloadZonesList = new List<UnloadZoneContainer>();
    private List<VehicleCargoContainer> _cargoContainers;
    private IDeformableTerrainsOperationsService deformableMeshesOperations;
    private INetworkMessageService netService;
    private bool isSimulator;
    private bool anyZoneHasChange;
    private bool is_PI_Operation;
    /// <summary>
    /// Zone additions summed since the last closed cycle; the closing coroutine reads them, reuses
    /// the dumper counter to hold a ratio, and ResetCounters zeroes both.
    /// </summary>
    private float LoadLevelInDumperSinceLastOperation;
    private float LoadLevelInLoadZoneSinceLastOperation;
    private NetworkMessageID initialStatusMessageId;
    private NetworkMessageID unloadCargoMessageId;
    /// <summary>
    /// Updates per second for SendZonesData; 10 gives a wait of 0.1 s between checks.
    /// </summary>
    float sendRate = 10f; 
    public float CargoInVehicle { get; private set; }
    public float SandUnloadedOnDumper { get; private set; }

    public float RocksUnloadedOnDumper { get; private set; }

    public float SandUnloadedOnGround { get; private set; }

    public float RocksUnloadedOnGround { get; private set; }
    public float MaterialUnloadedOnCrusher { get; private set; }
    
    public float DumpersLoadLevelSettedFromPI { get; private set; }

    public int LoadCyclesCounter => LoadCycles?.Count ?? 0;

    public float WastedCargo => _wastedCargo;

    /// <summary>
    /// Sums sand on the dumper, sand on the ground and crusher material; the two rock totals are
    /// not part of it.
    /// </summary>
    public float CargoUnloaded => SandUnloadedOnDumper + SandUnloadedOnGround + MaterialUnloadedOnCrusher;
    private float _maxCargoLoaded;
    /// <summary>
    /// Per-cycle state: filled by the vehicle cargo handlers, read when a cycle closes and cleared
    /// by ResetCounters.
    /// </summary>
    private bool _recordingCycle;
    private float _timeInSeconds;
    private float _initialCycleTime;
    private float _maxCargoRatio;
    private float _cargoUnloaded;
    private float _wastedCargo;
    /// <summary>
    /// True while the closing coroutine runs, so further near-empty readings do not start a second
    /// one.
    /// </summary>
    private bool _closingCycle;

    /// <summary>
    /// Called by service registration
    /// </summary>
    public void InitializedByService(IDeformableTerrainsOperationsService _deformableMeshesOperationsService, INetworkMessageService _netService, bool _isSimulator)
    {
        deformableMeshesOperations = _deformableMeshesOperationsService;
        netService= _netService;
        isSimulator= _isSimulator;

        var cargoZones = FindObjectsOfType<UnloadZoneContainer>();

        // Subscribe to vehicle cargo events
        _cargoContainers = FindObjectsOfType<VehicleCargoContainer>().ToList();
        foreach (var container in _cargoContainers)
        {
            container.OnCargoVariation += OnUserVehicleCargoVariation;
            container.OnRatioVariation += OnUserVehicleCargoRatioVariation;
        }

        // Zone ids are their positions in the array found above; network updates are matched by
        // these ids, so they reach the intended zone only if both sides number the zones alike.
        for (int i = 0; i < cargoZones.Length; i++)
        {
            cargoZones[i].id = i;
            SubscribeToCargoOperations(cargoZones[i]);
        }

        // The simulator side answers status requests and registers UNLOAD_CARGO with
        // RegisterServerBroadcastOthers; only this branch creates LoadCycles, so cycles are
        // recorded only here.
        if (isSimulator)
        {
            netService.RegisterServerMessageHandler(NetMessageType.UNLOAD_CARGO_INITIALSTATUS, InitialStatusRequested);
            netService.RegisterServerBroadcastOthers<TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage>(NetMessageType.UNLOAD_CARGO);
            LoadCycles = new List<LoadCycle>();
        }
        else
        {
            // Both message types go to the same handler, so the first full status and later
            // updates are applied the same way; the returned ids are kept for Dispose, and the
            // request is sent after both handlers are registered.
            initialStatusMessageId=  netService.RegisterClientMessageHandler<TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage>(NetMessageType.UNLOAD_CARGO_INITIALSTATUS, ZonesDataReceived);
            unloadCargoMessageId= netService.RegisterClientMessageHandler<TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage>(NetMessageType.UNLOAD_CARGO, ZonesDataReceived);
            netService.ClientSendMessageToServer(NetMessageType.UNLOAD_CARGO_INITIALSTATUS);
        }
    }

    public void SubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        unloadZonesList.Add(UZContainer);
        UZContainer.OnCargoVariationInZone += CargoOperations;
    }

    public void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        UZContainer.OnCargoVariationInZone -= CargoOperations;
        unloadZonesList.Remove(UZContainer);
    }
    
    public void SetDumpersEmptyFromUser()
    {
        // Listeners get the ratios read before clearing, that is, the levels being removed; then
        // every zone is forced to 0.
        OnUserClearDumpersLoad?.Invoke(GetDumpersFillLevels());
        SetDumpersLoadLevel(0);
    }

    public void SetDumpersLoadLevel0()
    {
        SetDumpersLoadLevel(0);
    }

    public void SetDumpersLoadLevel25()
    {
        SetDumpersLoadLevel(0.25f);
    }

    public void SetDumpersLoadLevel50()
    {
        SetDumpersLoadLevel(0.5f);
    }

    public void SetDumpersLoadLevel75()
    {
        SetDumpersLoadLevel(0.75f);
    }
    public void SetDumpersLoadLevel100()
    {
        SetDumpersLoadLevel(1f);
    }
    
    public List<UnloadZoneContainer> GetUnloadZoneContainers => unloadZonesList;
    public bool HasAnyZoneChange => anyZoneHasChange;

    void CargoOperations(float addedCargo, UnloadZone zone)
    {
        // Only positive changes not caused by SetDumpersLoadLevel count as moved material, and
        // each zone kind feeds its own total.
        if ((addedCargo > 0) && !is_PI_Operation)
        {
            if (zone == UnloadZone.Rocks)
            {
                RocksUnloadedOnGround += addedCargo;
            }
       
            // Sand load zone and None both add to the load-zone counter, while sand dumper adds to
            // the dumper counter; these two are converted with ToKilogram only when a cycle
            // closes.
            if ((zone == UnloadZone.SandLoadZone) || (zone == UnloadZone.None))
            {
                if (addedCargo > 0)
                    LoadLevelInLoadZoneSinceLastOperation += addedCargo;
            }
            if(zone == UnloadZone.Crusher)
            {
                MaterialUnloadedOnCrusher += addedCargo;
            }
            if(zone == UnloadZone.RockDumper)
            {
                RocksUnloadedOnDumper += addedCargo;
            }
            if (zone == UnloadZone.SandDumper)
            {
                if (addedCargo > 0)
                    LoadLevelInDumperSinceLastOperation += addedCargo;
            }
            
            
        }
        // Set on every call, including negative changes and ones raised during
        // SetDumpersLoadLevel, so the next SendZonesData pass picks up any zone change.
        anyZoneHasChange = true;
    }

    #region Microwave - Cycles

    private void OnUserVehicleCargoVariation(float prevCargo, float newCargo, float maxCargo)
    {
        CargoInVehicle = newCargo;

        if (newCargo > prevCargo)
        {
            // The first increase after a closed cycle starts timing with unscaled time, so pausing
            // or slowing the game does not change the measured cycle length.
            if (!_recordingCycle)
            {
                _recordingCycle = true;
                _initialCycleTime = Time.unscaledTime;
            }

            if (newCargo > 0 && CargoInVehicle > _maxCargoLoaded)
            {
                _maxCargoLoaded = CargoInVehicle;
            }
        }
        
        // A drop to under 1% of capacity closes the cycle, e.g. 9 of 1000 gives 0.009; the
        // _closingCycle guard stops a second closing coroutine while one is waiting.
        if (newCargo < prevCargo && newCargo / maxCargo < 0.01f && !_closingCycle)
        { 
            StartCoroutine(SendOnShovelUnloadedEvent(maxCargo));
        }
    }

    private void OnUserVehicleCargoRatioVariation(float prevRatio, float newRatio)
    {
        if(newRatio > _maxCargoRatio)
        {
            _maxCargoRatio = newRatio;
        }
    }

    private IEnumerator SendOnShovelUnloadedEvent(float maxCargo)
    {
        _closingCycle = true;
        // Zone events raised during these two seconds still add to the counters before they are
        // read below.
        yield return new WaitForSeconds(2);
        
        // Dumper material takes precedence, so when both counters are positive only the dumper
        // counts. Example: counter 0.8 becomes 800, a peak of 600 caps it at 600, and with
        // maxCargo 1000 the counter becomes 0.6, SandUnloadedOnDumper grows by 0.6 and the event
        // receives 0.6.
        if (LoadLevelInDumperSinceLastOperation > 0)
        {
            _cargoUnloaded = ToKilogram(LoadLevelInDumperSinceLastOperation);
            _cargoUnloaded = _cargoUnloaded > _maxCargoLoaded ? _maxCargoLoaded : _cargoUnloaded;
            
            LoadLevelInDumperSinceLastOperation = _cargoUnloaded / maxCargo;
            SandUnloadedOnDumper += ToTons(_cargoUnloaded);
            OnShovelUnloaded?.Invoke(LoadLevelInDumperSinceLastOperation);
        }
        else if (LoadLevelInLoadZoneSinceLastOperation > 0)
        {
            _cargoUnloaded = ToKilogram(LoadLevelInLoadZoneSinceLastOperation);
            _cargoUnloaded = _cargoUnloaded > _maxCargoLoaded ? _maxCargoLoaded : _cargoUnloaded;
            SandUnloadedOnGround += ToTons(_cargoUnloaded);
        }

        // Peak cargo that did not reach a zone counts as wasted; if neither counter was positive,
        // _cargoUnloaded is still 0 from ResetCounters, so the whole peak is wasted.
        _wastedCargo += ToTons(_maxCargoLoaded - _cargoUnloaded);
        _recordingCycle = false;
        _timeInSeconds = Time.unscaledTime - _initialCycleTime;
        
        // The cycle is saved before ResetCounters because it reads the same fields that reset
        // clears.
        SaveCurrentCycle();
        ResetCounters();
        _closingCycle = false;
    }

    private void SaveCurrentCycle()
    {

        var cycle = new LoadCycle()
        {
            MaxPayload = _maxCargoLoaded,
            MaxCargoRatio = _maxCargoRatio,
            CargoUnloaded = _cargoUnloaded,
            LostCargo = _maxCargoLoaded - _cargoUnloaded,
            TimeInSeconds = _timeInSeconds,
        };

        LoadCycles?.Add(cycle);
    }

    private void ResetCounters()
    {
        _initialCycleTime = 0f;
        _recordingCycle = false;
        _maxCargoLoaded = 0;
        _maxCargoRatio = 0;
        _cargoUnloaded = 0;
        LoadLevelInDumperSinceLastOperation = 0f;
        LoadLevelInLoadZoneSinceLastOperation = 0;
    }


    #endregion Microwave - Cycles

    private void SetDumpersLoadLevel(float fillRate)
    {
        // While the flag is set, zone variation events caused by the forced ratios are not added
        // to the unload totals.
        is_PI_Operation = true;
        foreach (var container in unloadZonesList)
        {
            container.SetCargoRatioFromOthers(fillRate);
        }
        is_PI_Operation = false;
        DumpersLoadLevelSettedFromPI = fillRate;
        OnDumpersLoadLevelChanged?.Invoke();
    }
    
    private float ToKilogram(float _tons)
    {
        return _tons * 1000;
    }

    private float ToTons(float _kg)
    {
        return _kg / 1000;
    }
    
    
    #region Network
    public void Dispose()
    {
        // Walks backwards because each unsubscribe removes the zone from unloadZonesList, which
        // would make a forward loop skip entries.
        for (int i = unloadZonesList.Count - 1; i >= 0; i--)
        {
            UnsubscribeToCargoOperations(unloadZonesList[i]);
        }

        foreach (var container in _cargoContainers)
        {
            container.OnCargoVariation -= OnUserVehicleCargoVariation;
            container.OnRatioVariation -= OnUserVehicleCargoRatioVariation;
        }

        if (isSimulator)
        {
            netService.UnRegisterServerMessageHandler(NetMessageType.UNLOAD_CARGO_INITIALSTATUS);
            // On this side this also stops SendZonesData and any cycle-closing coroutine still
            // waiting.
            StopAllCoroutines();
        }
        else
        {
            netService.UnRegisterClientMessageHandler(initialStatusMessageId);
            netService.UnRegisterClientMessageHandler(unloadCargoMessageId);
        }
    }

    /// <summary>
    /// Sends the current ratios of all zones to the requesting connection as UNLOAD_CARGO, then
    /// starts the periodic SendZonesData loop.
    /// </summary>
    private void InitialStatusRequested(NetworkMessage netmsg)
    {
        TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage netClient = new TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage();
        
        netClient.Data = CreateMessage();

        if (netClient.Data != null)
            netService.ServerSendMessageToClient(netmsg.conn, NetMessageType.UNLOAD_CARGO, netClient);

        StartCoroutine("SendZonesData");
    }

    IEnumerator SendZonesData()
    {
        while (true)
        {
            // Sends only when some zone changed since the last pass, then clears the flag; the
            // loop has no exit of its own and ends through StopAllCoroutines in Dispose.
            if (anyZoneHasChange)
            {
                TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage netMsg = new TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage();
                var msgData = CreateMessage();
                if (msgData != null)
                {
                    netMsg.Data = msgData;
                    netService.ClientSendMessageToServer(NetMessageType.UNLOAD_CARGO, netMsg);

                }
                anyZoneHasChange = false;
            }
            yield return new WaitForSeconds(1f / sendRate);
        }
    }

    UnloadZonesStatusData CreateMessage()
    {
        // Builds one id and ratio pair per registered zone, in list order; with no zones it yields
        // an empty array.
        UnloadZonesStatusData cargoZonesData = new UnloadZonesStatusData();

        cargoZonesData.zonesData = new UnloadZonesStatusData.ZoneData[unloadZonesList.Count];

        for (int i = 0; i < unloadZonesList.Count; i++)
        {
            cargoZonesData.zonesData[i].id = unloadZonesList[i].id;
            cargoZonesData.zonesData[i].value = unloadZonesList[i].GetCargoRatio;
        }

        return cargoZonesData;
    }

    /// <summary>
    /// One ratio per zone, in the same order as unloadZonesList.
    /// </summary>
    float[] GetDumpersFillLevels()
    {
        var fills = new float[unloadZonesList.Count];

        for (int i = 0; i < fills.Length; i++)
        {
            fills[i] = unloadZonesList[i].GetCargoRatio;
        }

        return fills;
    }

    private void ZonesDataReceived(TellaDor.Services.Network.Messages.BaseNetMessage message)
    {
        // Both registrations for this handler use UnloadZonesStatusNetMessage, so the cast is
        // expected to succeed.
        var m = message as TellaDor.Services.Network.Messages.UnloadZonesStatusNetMessage;
        ApplyZoneChanges(m.Data);
    }

    void ApplyZoneChanges(UnloadZonesStatusData data)
    {
        // Each incoming pair updates every local zone with the same id, and ids with no local
        // match are ignored; the work grows with entries times zones.
        for (int i = 0; i < data.zonesData.Length; i++)
        {
            foreach (UnloadZoneContainer container in unloadZonesList)
            {
                if(container.id == data.zonesData[i].id)
                    container.SetCargoRatioFromOthers(data.zonesData[i].value);
            }
        }
        

    }
    #endregion Network
}

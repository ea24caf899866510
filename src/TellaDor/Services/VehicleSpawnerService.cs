/*
 * Turns spawn requests from several sources into Zenject signals that move the user's vehicle. The
 * F9 key cycles spawn points, RespawnManager asks for the nearest point, direct calls pass an
 * index or a pose, and network messages carry a position and rotation. InitializeInScene
 * subscribes the key, fires an initial spawn at the current point, creates the RespawnManager and
 * registers the network handlers. OnExerciseEndInScene removes the key subscription, and
 * FinalizeInScene releases the respawn manager and the handlers. Choosing the spawn point is left
 * to ISpawnPointService, and the signals go out on the SignalBus.
 */
using Zenject;
using UnityEngine;
using VehicleDynamics;

using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using TellaDor.Signals;

namespace TellaDor.Services
{
public class VehicleSpawnerService : TellaDor.Services.IVehicleSpawnerService
{
    /// <summary>
    /// Field-injected, so Zenject fills these after the constructor runs; they are first used from
    /// InitializeInScene.
    /// </summary>
    [Inject] INetworkMessageService netService;
    [Inject] ISimulatorModes simMode;
    [Inject] ITrafficService trafficService;
    /// <summary>
    /// Handler ids are kept so that NetDispose can unregister the two client handlers added in
    /// InitNet.
    /// </summary>
    private NetworkMessageID networkMessageId, networkMessageId1;
    #region Net
    void InitNet()
    {
        // The server relays both message types to the other clients, and each client then filters
        // by mode in its handler.
        netService.RegisterServerBroadcastOthers<PISpawnPositionNetMessage>(NetMessageType.PI_SPAWNRESPONSE);
        netService.RegisterServerBroadcastOthers<PISpawnPositionNetMessage>(NetMessageType.PI_USERSPAWNRESPONSE);
        networkMessageId = netService.RegisterClientMessageHandler<PISpawnPositionNetMessage>(NetMessageType.PI_SPAWNRESPONSE, OnReceiveSpawnPosition);
        networkMessageId1 = netService.RegisterClientMessageHandler<PISpawnPositionNetMessage>(NetMessageType.PI_USERSPAWNRESPONSE, OnReceiveUserSpawn);
    }
    
    void NetDispose()
    {
        netService.UnRegisterClientMessageHandler(networkMessageId);
        netService.UnRegisterClientMessageHandler(networkMessageId1);
    }
    
    /// <summary>
    /// PI_SPAWNRESPONSE positions act only on a client in instructor mode, while
    /// PI_USERSPAWNRESPONSE positions below act only in simulation mode.
    /// </summary>
    void OnReceiveSpawnPosition(BaseNetMessage netMsg){
        if (!simMode.IsInstructorMode()){
            return;
        }
        var message = netMsg as PISpawnPositionNetMessage;
        RequestSpawnAt(message.position, message.rotation);
    }
    void OnReceiveUserSpawn(BaseNetMessage netMsg){
        if (!simMode.IsSimulationMode())
        {
            return;
        }
        var message = netMsg as PISpawnPositionNetMessage;
        RequestSpawnAt(message.position, message.rotation);
    }
    public void NetRequestSpawnAtDistance(float distance)
    {
        // These initial values are overwritten, because an out argument must be assigned by the
        // callee; what matters is whether the traffic service left them null.
        Vector3? position = Vector3.zero;
        Quaternion? rotation = Quaternion.identity;
        trafficService.GetPositionRelativeToUserVehicle(distance, out position, out rotation);
        // A missing position or rotation is reported to the server as a SPAWN error instead of a
        // spawn message.
        if (!position.HasValue || !rotation.HasValue)    {
            netService.ClientSendErrorMessage(NetError.SPAWN);
            return;
        }
        netService.ClientSendMessageToServer(NetMessageType.PI_USERSPAWNRESPONSE, new PISpawnPositionNetMessage(position.Value, rotation.Value));
    }
    public void NetRequestSpawnAt(Vector3 position, Quaternion rotation)
    {
        netService.ClientSendMessageToServer(NetMessageType.PI_SPAWNRESPONSE, new PISpawnPositionNetMessage(position,rotation));
    }
    #endregion
      
    public string ServiceName{ get { return this.GetType().ToString();} }
    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    private readonly IInputService _inputService;
    private readonly ISpawnPointService _spawnPointService;
    private readonly SignalBus _signalBus;
    private readonly IVehicleService _vehicleService;
    private readonly IGUIService _guiService;
    private RespawnManager respawnManager;
    public VehicleSpawnerService(IInputService inputService, ISpawnPointService spawnPointService, SignalBus signalBus,IVehicleService vehicleService,IGUIService guiService)
    {
        _inputService = inputService;
        _spawnPointService = spawnPointService;
        _signalBus = signalBus;
        _vehicleService = vehicleService;
        _guiService = guiService;
    }
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        _inputService.SubscribeButtonPressed(NextSpawnPoint, ButtonCode.ButtonF9);
        // Reads ISpawnPointService's current point, so that service must already be initialized in
        // the scene.
        _signalBus.Fire<SpawnRequestedSignalByTransform>(new SpawnRequestedSignalByTransform(_spawnPointService.CurrentSpawnPoint.transform));

        respawnManager = new RespawnManager(this,_guiService);
        InitNet();
        NotifyReady();
    }

    public void RequestSpawn()
    {
        _signalBus.Fire<SpawnRequestedSignalByTransform>(new SpawnRequestedSignalByTransform(_spawnPointService.CurrentSpawnPoint.transform));
    }

    public void RequestSpawnAt(int index)
    {
        _signalBus.Fire<SpawnRequestedSignalByTransform>(new SpawnRequestedSignalByTransform(_spawnPointService.GetSpawnPointByIndex(index).transform));
    }
    public void RequestSpawnAt(Vector3 position, Quaternion rotation)
    {
        _signalBus.Fire<SpawnRequestedSignalByVectorQuaternion>(new SpawnRequestedSignalByVectorQuaternion(position,rotation));
    }
    /// <summary>
    /// Called by RespawnManager when the user vehicle enters a restricted area; the nearest point
    /// is judged from the main vehicle's current transform.
    /// </summary>
    public void SpawnToTheNearestPoint()
    {
        Transform userTransform = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>().Transform;
        SpawnPointDescriptor spawnPoint = _spawnPointService.NearestSpawnPoint(userTransform);
        _signalBus.Fire<SpawnRequestedSignalByTransform>(new SpawnRequestedSignalByTransform(spawnPoint.transform));
    }

    public void FinalizeInScene()
    {
        // respawnManager exists only after InitializeInScene, so FinalizeInScene must follow it.
        respawnManager.Release();
        NetDispose();
    }

    public void OnExerciseEndInScene()
    {
        // Unsubscribing here stops F9 cycling as soon as the exercise ends, before
        // FinalizeInScene.
        _inputService.UnsubscribeButtonPressed(NextSpawnPoint, ButtonCode.ButtonF9);
        IsServiceReady = false;
    }

    private void NextSpawnPoint(InputEventData obj)
    {
        SpawnPointDescriptor spawnPoint = _spawnPointService.NextSpawnPoint();
        _signalBus.Fire<SpawnRequestedSignalByTransform>(new SpawnRequestedSignalByTransform(spawnPoint.transform));
    }
    
    private void NotifyReady()
    {
        IsServiceReady = true;
        if (OnServiceReady != null)
        {
            OnServiceReady(this);
        }
    }
}
}

/*
 * Builds the user's vehicle through an injected factory, tracks its readiness, moves it on spawn
 * requests and shares it with peers. InitializeInScene looks up the vehicle data, queues
 * NetInitialize and asks the factory for the vehicle; the factory callback records it and starts
 * its initialization, whose completion sets IsServiceReady and runs the queued callbacks. Spawn
 * signals subscribed in Construct start a coroutine that stops physics, moves each vehicle and
 * restarts physics. Once ready, the service exchanges vehicle and transform-sync identities with
 * other clients and sends its transforms every 0.1 s until FinalizeInScene disposes the vehicles
 * and tears the networking down.
 */
namespace TellaDor.Services
{
    using global::TellaDor.Services.Network.Messages;
    using global::TellaDor.Signals;
    using global::TellaDor.Vehicles;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Networking;
    using VehicleDatabase;
    using VehicleDynamics;
    using VehicleDynamics.Breakdown;
    using Zenject;
    using IVehicle = VehicleDynamics.IVehicleService;

    public class ComponentBasedVehicleService : MonoService, IVehicle
    {
        private bool _debugDynamicsMode;

        private INetworkService _netService;
        private INetworkMessageService _netMessageService;
        private IVehicleDatabaseService _databaseService;

        private IContextService _context;
        private IOutputService _outputService;

        private IFactory<int, Action<IUserVehicle>, IUserVehicle> _vehicleFactory;

        private SignalBus _signalBus;

        public event Action OnStartSpawn;
        public event Action OnCompletedSpawn;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public UserVehicleHelper StaticInfo { get; private set; }
        private int trailerCount;

        /// <summary>
        /// Zenject calls this with the bindings. It stores them and subscribes to both spawn
        /// signals, which stay subscribed until OnExerciseEndInScene. An absent optional binding
        /// leaves debugDynamics false.
        /// </summary>
        [Inject]
        public void Construct(SignalBus signalBus, IVehicleDatabaseService databaseService, IContextService context,
            INetworkService netService, INetworkMessageService netMessageService,
            IFactory<int, Action<IUserVehicle>, IUserVehicle> vehicleFactory, IOutputService outputService, [InjectOptional(Id = "DebugDynamicsMode")] bool debugDynamics)
        {
            _signalBus = signalBus;
            _netService = netService;
            _netMessageService = netMessageService;
            _databaseService = databaseService;
            _context = context;
            _vehicleFactory = vehicleFactory;
            _debugDynamicsMode = debugDynamics;
            _outputService = outputService;

            _signalBus.Subscribe<SpawnRequestedSignalByTransform>(HandleSpawnRequested);
            _signalBus.Subscribe<SpawnRequestedSignalByVectorQuaternion>(HandleSpawnRequestedVectorQuaternion);
        }

        /// <summary>
        /// If CheckInstance reports an existing instance, OnServiceFailed fires and nothing else
        /// runs. NetInitialize is queued with SubscribeVehicleReady before the vehicle is
        /// requested. It therefore runs once the main vehicle reports ready, or at once if the
        /// service is already ready.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if(CheckInstance()) {
                OnServiceFailed?.Invoke(this, UnityResultCode.VEHICLE_ALREADY_EXISTS, UnityErrors.VEHICLE_INSTANCED_TWICE, string.Format("Service {0} has been instanced twice", ServiceName));

                return;
            }

            // The exercise parameter VEHICLE_TYPE is a menu key. The database entry it selects
            // gives the motor vehicle id for the factory, the Babel settings loaded below and the
            // menu key later sent to peers.
            string vehicleMenuKey = _context.OriginalExerciseParameteres["VEHICLE_TYPE"];
            StaticInfo = _databaseService.GetByMenuKey(vehicleMenuKey);

            //subscribe
            SubscribeVehicleReady(NetInitialize);

            //create with new service
            CreateMainVehicle();
            //manage trailers
            CreateTrailers();

            LoadBabelConfigFile();
        }

        public bool HasTrailers { get; private set; }

        /// <summary>
        /// Assigned from the factory's return value and again from its callback.
        /// IsVehicleServiceReady reads it, so it is set before any vehicle can call NotifyReady.
        /// </summary>
        public IUserVehicle MainVehicle { get; private set; }
        public IUserVehicle[] Trailers { get; private set; }

        /// <summary>
        /// Enumerable.Last throws on an empty list, so this works only after the factory callback
        /// has added the main vehicle.
        /// </summary>
        public IUserVehicle LastVehicle => vehicles.Last();

        /// <summary>
        /// Stops the main vehicle's physics and drops both spawn subscriptions. Clearing
        /// IsServiceReady makes later SubscribeVehicleReady calls queue instead of running at once.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            MainVehicle.DisablePhysics();

            _signalBus.Unsubscribe<SpawnRequestedSignalByTransform>(HandleSpawnRequested);
            _signalBus.Unsubscribe<SpawnRequestedSignalByVectorQuaternion>(HandleSpawnRequestedVectorQuaternion);

            IsServiceReady = false;
        }

        /// <summary>
        /// Disposes every created vehicle, then unregisters the network handlers and stops this
        /// component's coroutines, including the transform send loop.
        /// </summary>
        public void FinalizeInScene()
        {
            vehicles.ForEach(vehicle => vehicle.Dispose());
            NetFinalize();
        }

        /// <summary>
        /// The list that the spawn, enumeration and finalize code iterate. It is created in
        /// CreateMainVehicle, and only HandleOnVehicle adds to it.
        /// </summary>
        private List<IUserVehicle> vehicles;

        private void CreateMainVehicle()
        {
            vehicles = new List<IUserVehicle>();

            // The factory receives the motor vehicle id and HandleOnVehicle. The returned vehicle
            // is stored now and replaced by whatever the callback delivers.
            MainVehicle = _vehicleFactory.Create(StaticInfo.MotorVehicle.Id, HandleOnVehicle);
        }

        /// <summary>
        /// The factory callback records the vehicle, then starts Initialize on every listed vehicle
        /// with NotifyReady as the completion callback.
        /// </summary>
        private void HandleOnVehicle(IUserVehicle mainVehicle)
        {
            MainVehicle = mainVehicle;
            vehicles.Add(MainVehicle);

            vehicles.ForEach(vehicle => vehicle.Initialize(NotifyReady));
            // In debug dynamics mode, physics starts right after creation instead of waiting for a
            // spawn.
            if (_debugDynamicsMode)
            {
                vehicles.ForEach(vehicle => vehicle.EnablePhysics());
            }
        }

        private void CreateTrailers()
        {
            // Trailers is an empty array, so the trailer loops in SendMotorVehicle and
            // LoadTransformSyncs iterate nothing.
            Trailers = new IUserVehicle[0];
        }

        /// <summary>
        /// Callbacks waiting for readiness. The list is created on first use and cleared after
        /// NotifyReady runs them.
        /// </summary>
        private List<Action> vehicleReadyObservers;

        /// <summary>
        /// Null callbacks are ignored. When the service is already ready, the callback runs
        /// immediately. Otherwise it is queued and runs once, in subscription order, from
        /// NotifyReady.
        /// </summary>
        public void SubscribeVehicleReady(Action callback)
        {
            if(callback == null) {
                return;
            }

            if(IsServiceReady) {
                callback();
                return;
            }

            if(vehicleReadyObservers == null) {
                vehicleReadyObservers = new List<Action>();
            }

            vehicleReadyObservers.Add(callback);
        }

        /// <summary>
        /// Each vehicle's Initialize calls this, but each call tests only the main vehicle's
        /// IsReady. The service therefore turns ready at the first call made once the main vehicle
        /// is ready.
        /// </summary>
        private void NotifyReady()
        {
            if(IsVehicleServiceReady()) {
                IsServiceReady = true;

                if(vehicleReadyObservers != null) {
                    // Queued callbacks run before OnServiceReady listeners. NetInitialize
                    // therefore registers the network handlers before any spawn deferred in
                    // Spawn(Transform) runs.
                    foreach(var observer in vehicleReadyObservers) {
                        observer();
                    }

                    vehicleReadyObservers.Clear();
                }

                OnServiceReady?.Invoke(this);

                Debug.Log("User Vehicle loaded");
            }
        }

        private bool IsVehicleServiceReady()
        {
            return MainVehicle.IsReady;
        }

        /// <summary>
        /// Returns the first vehicle whose IsChild accepts t, or null when none does.
        /// </summary>
        public IUserVehicle GetUserVehicleWithChild(Transform t)
        {
            return vehicles.FirstOrDefault(vehicle => vehicle.IsChild(t));
        }

        //respawn/////////////////////////////////////////////////////////////

        [DefaultValue(false)]
        public bool IsSpawning { get; private set; }

        /// <summary>
        /// Both signal handlers from Construct route into the same Spawn path.
        /// </summary>
        private void HandleSpawnRequested(SpawnRequestedSignalByTransform signal)
        {
            Spawn(signal.Value);
        }

        private void HandleSpawnRequestedVectorQuaternion(SpawnRequestedSignalByVectorQuaternion signal)
        {
            Spawn(signal.Position, signal.Rotation);
        }

        private void LoadBabelConfigFile()
        {
            _outputService.CloseBabelAndReloadConfig(StaticInfo.MotorVehicle.SerializedSettings.CustomBabelConfig, StaticInfo.HudData.TouchScreenDashboardIndex);
        }

        /// <summary>
        /// If the service is not ready yet, the spawn is deferred to OnServiceReady. In that case
        /// t.position and t.rotation are read when the event fires, not when the request arrived.
        /// </summary>
        private void Spawn(Transform t)
        {
            if(IsServiceReady) {
                Spawn(t.position, t.rotation);
            } else {
                OnServiceReady += service => Spawn(t.position, t.rotation);
            }
        }

        /// <summary>
        /// Announces the start of a spawn to listeners, to each vehicle's dynamics and to the
        /// signal bus, then moves the vehicles over several physics steps in Respawn. IsSpawning
        /// stays true until that coroutine finishes.
        /// </summary>
        private void Spawn(Vector3 position, Quaternion rotation)
        {
            IsSpawning = true;

            OnStartSpawn?.Invoke();
            vehicles.ForEach(vehicle => vehicle.Dynamics.OnStartSpawn());
            _signalBus.Fire<StartSpawnSignal>();

            StartCoroutine(Respawn(position, rotation));
        }

        /// <summary>
        /// Spans four fixed-update waits plus the time each vehicle needs to report PhysicsEnabled.
        /// Completion therefore comes at least four physics steps after the start.
        /// </summary>
        private IEnumerator Respawn(Vector3 position, Quaternion rotation)
        {
            yield return new WaitForFixedUpdate();

            vehicles.ForEach(vehicle => vehicle.DisablePhysics());

            //wait for all disable to really execute that we delet e all forces
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            // Positions are applied only while physics is off, after the settling steps above.
            // Physics is re-enabled one step later.
            vehicles.ForEach(vehicle => vehicle.SetPosition(position, rotation));

            yield return new WaitForFixedUpdate();
            vehicles.ForEach(vehicle => vehicle.EnablePhysics());

            // Waits for each vehicle in turn, so the completion notices below go out only after
            // every vehicle reports PhysicsEnabled.
            foreach(var vehicle in vehicles) {
                yield return new WaitUntil(() => vehicle.PhysicsEnabled);
            }

            //inform of complete
            OnCompletedSpawn?.Invoke();
            // Completion is announced in the same three places as the start, and IsSpawning is
            // cleared last.
            vehicles.ForEach(vehicle => vehicle.Dynamics.OnFinishSpawn());
            _signalBus.Fire<EndSpawnSignal>();
            IsSpawning = false;

            yield return null;
        }

        /// <summary>
        /// Enumerates the vehicle list in insertion order, main vehicle first.
        /// </summary>
        public IEnumerator<IUserVehicle> GetEnumerator()
        {
            return vehicles.Cast<IUserVehicle>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        //network
        public event Action OnRemoteVehicle;

        /// <summary>
        /// The database entry for the menu key a peer sent in its vehicle info. It is set only once
        /// both of the peer's objects are found locally.
        /// </summary>
        public UserVehicleHelper RemoteStaticInfo { get; private set; }

        private GameObject remoteMotorVehicle;
        private GameObject remoteGraphicVehicle;
        /// <summary>
        /// Identity of the peer vehicle already accepted. OnVehicleInfo ignores repeats of this id.
        /// </summary>
        private NetworkInstanceId currentRemoteMotorVehicle;
        private NetworkInstanceId currentRemoteGraphicVehicle;
        private RemoteVehicleHelper remoteMotorVehicleHelper;

        /// <summary>
        /// Runs once the service is ready, because InitializeInScene queued it. It registers the
        /// vehicle-info exchange, then the transform-sync exchange, and each sends this client's
        /// data right away.
        /// </summary>
        private void NetInitialize()
        {
            VehicleInfoInitialize();
            VehicleSyncInitialize();
        }

        /// <summary>
        /// StopAllCoroutines ends the send and interpolation loops and any pending sync retry.
        /// </summary>
        private void NetFinalize()
        {
            VehicleInfoFinalize();
            VehicleSyncFinalize();
            StopAllCoroutines();
        }

        /// <summary>
        /// True when t is the remote motor vehicle's own transform or one of its active
        /// descendants. False while no remote vehicle is known.
        /// </summary>
        public bool IsRemoteVehicle(Transform t)
        {
            return ObjectUtil.IsNull(remoteMotorVehicle) ? false : remoteMotorVehicle.GetComponentsInChildren<Transform>().Any(rt => rt == t);
        }

        public IRemoteVehicleHelper RemoteMotorVehicle => remoteMotorVehicleHelper;

        #region MotorVehicle

        private NetworkMessageID vehicleInfoMessage;

        /// <summary>
        /// Registers the client handler and a server rule that forwards VEHICLE_INFO to the other
        /// clients, then announces this vehicle.
        /// </summary>
        private void VehicleInfoInitialize()
        {
            vehicleInfoMessage = _netMessageService.RegisterClientMessageHandler<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO, OnVehicleInfo);
            _netMessageService.RegisterServerBroadcastOthers<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO);
            SendMotorVehicle();
        }

        private void VehicleInfoFinalize()
        {
            _netMessageService.UnRegisterClientMessageHandler(vehicleInfoMessage);
        }

        /// <summary>
        /// Sends the network ids of the vehicle and of its 3D model, the menu key, and the
        /// breakdown ids with their count.
        /// </summary>
        private void SendMotorVehicle()
        {
            var motorNetId = MainVehicle.GetComponentInVehicle<NetworkIdentity>();

            //get the graphical modeD
            var graphicalNetId = MainVehicle.Model3D.GetComponent<NetworkIdentity>();
            List<Id> breakdownsList = new List<Id>();

            breakdownsList = MainVehicle.BreakdownController.GetAllIdVehicleBreakdowns();

            // Adds only trailer breakdown ids not already listed. For example, main [A, B] and a
            // trailer with [B, C] give [A, B, C] and a count of 3.
            foreach (IUserVehicle trailer in Trailers)
            {
                breakdownsList.AddRange(trailer.BreakdownController.GetAllIdVehicleBreakdowns().FindAll(id => !breakdownsList.Contains(id)));
            }

            _netMessageService.ClientSendMessageToServer<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(motorNetId.netId, graphicalNetId.netId, StaticInfo.MenuKey, breakdownsList.Count, breakdownsList));
        }

        /// <summary>
        /// Every info message is answered with this client's own info, so a client that arrived
        /// later still learns about this one. The check at the top ends the exchange: once a peer's
        /// id is recorded, repeats of it are ignored, and the replies stop after both sides have
        /// recorded each other.
        /// </summary>
        private void OnVehicleInfo(BaseNetMessage netMsg) {
            var msg = netMsg as MotorVehicleInitNetMessage;
            if(ObjectUtil.IsNotNull(currentRemoteMotorVehicle) && currentRemoteMotorVehicle == msg.InstanceId) {
                return;
            }

            remoteMotorVehicle = ClientScene.FindLocalObject(msg.InstanceId);
            remoteGraphicVehicle = ClientScene.FindLocalObject(msg.InstanceGraphicId);

            // Both objects must already exist on this client. Otherwise nothing is recorded, so a
            // later message with the same id is still processed.
            if(ObjectUtil.IsNotNull(remoteMotorVehicle) && ObjectUtil.IsNotNull(remoteGraphicVehicle)) {
                currentRemoteMotorVehicle = msg.InstanceId;
                currentRemoteGraphicVehicle = msg.InstanceGraphicId;
                remoteMotorVehicleHelper = new RemoteVehicleHelper(remoteMotorVehicle.transform, remoteGraphicVehicle.gameObject, msg.VehicleBreakdownsList);
                RemoteStaticInfo = _databaseService.GetByMenuKey(msg.MenuKey);
                OnRemoteVehicle?.Invoke();
            }

            SendMotorVehicle();
        }

        #endregion

        #region Sync

        private NetworkMessageID _vehicleUnSyncsMessage;
        private NetworkMessageID vehicleSyncsMessage;

        /// <summary>
        /// Local TransformSync components whose transforms this service sends manually. The list is
        /// null before VehicleSyncInitialize and after VehicleSyncFinalize.
        /// </summary>
        private List<TransformSync> vehicleTransformSyncs;
        /// <summary>
        /// Peer components matched from the peer's id list. SynchronizeTransformInterpolation
        /// aligns their SyncTime values.
        /// </summary>
        private List<TransformSync> remoteTransformSyncs;

        private Coroutine transformCoroutine;

        /// <summary>
        /// Takes a component into manual sending: its automatic sync stops and the whole id list is
        /// resent to peers. This works only while the sync list exists.
        /// </summary>
        public void AddTransformSync(TransformSync sync) {
            vehicleTransformSyncs.Add(sync);
            sync.StopAutomaticSync();
            SendTransformSyncs();
        }

        /// <summary>
        /// Untracked components are ignored. A tracked one returns to automatic sync, and peers are
        /// told to drop its id.
        /// </summary>
        public void RemoveTransformSync(TransformSync sync) {
            if(vehicleTransformSyncs.Contains(sync)) {
                vehicleTransformSyncs.Remove(sync);
                sync.StartAutomaticSync();
                _netMessageService.ClientSendMessageToServer<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS, new NetIdentityNetMessage(sync.netId));
            }
        }

        /// <summary>
        /// Follows the same pattern as the vehicle info: a client handler plus a server broadcast
        /// to others for each message type. Then the local list is gathered and announced, and the
        /// manual send loop starts.
        /// </summary>
        private void VehicleSyncInitialize() {
            vehicleSyncsMessage = _netMessageService.RegisterClientMessageHandler<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS, OnOtherSyncs);
            _netMessageService.RegisterServerBroadcastOthers<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS);
            _vehicleUnSyncsMessage = _netMessageService.RegisterClientMessageHandler<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS, OnOtherUnSyncs);
            _netMessageService.RegisterServerBroadcastOthers<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS);
            LoadTransformSyncs();
            SendTransformSyncs();
            InitManualTransformSync();
        }

        /// <summary>
        /// Destroys the TransformSync components this service gathered, not just its references to
        /// them, and unhooks the respawn flag from OnCompletedSpawn.
        /// </summary>
        private void VehicleSyncFinalize() {
            _netMessageService.UnRegisterClientMessageHandler(vehicleSyncsMessage);
            _netMessageService.UnRegisterClientMessageHandler(_vehicleUnSyncsMessage);
            OnCompletedSpawn -= SendRespawnToInterpolation;
            StopAllCoroutines();
            if(ObjectUtil.IsNotNull(vehicleTransformSyncs)) {
                foreach(var sync in vehicleTransformSyncs) {
                    if(ObjectUtil.IsNotNull(sync)) {
                        Destroy(sync);
                    }
                }
                vehicleTransformSyncs.Clear();
                vehicleTransformSyncs = null;
            }
        }

        private void LoadTransformSyncs() {
            vehicleTransformSyncs = new List<TransformSync>();
            vehicleTransformSyncs.AddRange(MainVehicle.GetComponentsInVehicle<TransformSync>());

            if(HasTrailers) {
                foreach(var trailer in Trailers) {
                    vehicleTransformSyncs.AddRange(trailer.GetComponentsInVehicle<TransformSync>());
                }
            }
        }

        /// <summary>
        /// Sends only net ids; peers resolve them to their own local objects in OnOtherSyncs.
        /// </summary>
        private void SendTransformSyncs() {
            _netMessageService.ClientSendMessageToServer<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS, new MultipleNetIdentityNetMessage(vehicleTransformSyncs.Select(sync => sync.netId).ToList()));
        }

        /// <summary>
        /// A pending one-frame retry of OnOtherSyncs, which a newer message cancels.
        /// </summary>
        private Coroutine retrySyncsCoroutine;
        private void OnOtherSyncs(BaseNetMessage message) {
            var msg = message as MultipleNetIdentityNetMessage;
            if(ObjectUtil.IsNotNull(retrySyncsCoroutine)) {
                StopCoroutine(retrySyncsCoroutine);
                retrySyncsCoroutine = null;
            }
            // The peer list is rebuilt only when none exists or the id count changed. After
            // matching 3 ids, a second list of 3 is ignored, even with different ids, while a list
            // of 4 triggers a rebuild. This also keeps the reply below from bouncing back and
            // forth.
            if(ObjectUtil.IsNull(remoteTransformSyncs) || (msg.instancesId.Count != remoteTransformSyncs.Count)) {
                remoteTransformSyncs = new List<TransformSync>();
                foreach(var id in msg.instancesId) {
                    var remoteObject = ClientScene.FindLocalObject(id);
                    // If an id is not spawned locally yet, the message is processed again later.
                    if(ObjectUtil.IsNull(remoteObject)) {
                        // Dropping the partial list makes the retry rebuild from scratch.
                        remoteTransformSyncs = null;
                        retrySyncsCoroutine = StartCoroutine(RetryOtherSyncs(message));
                        return;
                    }
                    remoteTransformSyncs.Add(remoteObject.GetComponent<TransformSync>());
                }
                // Replies with this client's own list so a peer that joined later receives it,
                // then restarts the interpolation loop on the new list.
                SendTransformSyncs();
                if(ObjectUtil.IsNotNull(transformCoroutine)) {
                    StopCoroutine(transformCoroutine);
                }
                transformCoroutine = StartCoroutine(SynchronizeTransformInterpolation());
            }
        }

        /// <summary>
        /// The handle is cleared before reprocessing so OnOtherSyncs does not stop the coroutine
        /// that is calling it.
        /// </summary>
        private IEnumerator RetryOtherSyncs(BaseNetMessage message) {
            yield return null;
            retrySyncsCoroutine = null;
            OnOtherSyncs(message);
        }

        /// <summary>
        /// Removes from the matched list the peer component named by the id; a component not in the
        /// list changes nothing.
        /// </summary>
        private void OnOtherUnSyncs(BaseNetMessage message) {
            var sync = ClientScene.FindLocalObject((message as NetIdentityNetMessage).instanceId).GetComponent<TransformSync>();
            if(sync != null) {
                remoteTransformSyncs.Remove(sync);
            }
        }

        /// <summary>
        /// Switches every local component to manual sending. Each completed spawn then marks the
        /// next sends as respawn sends.
        /// </summary>
        private void InitManualTransformSync() {
            foreach(var sync in vehicleTransformSyncs) {
                sync.StopAutomaticSync();
            }
            StartCoroutine(DoManualTransformSync());
            OnCompletedSpawn += SendRespawnToInterpolation;
        }

        /// <summary>
        /// The number of upcoming send ticks flagged as respawn. SendRespawnToInterpolation sets 4,
        /// so ticks one to four pass true while it counts down to 0. The fifth tick passes false,
        /// and the clamp keeps the counter at 0.
        /// </summary>
        private int respawned = 0;

        private void SendRespawnToInterpolation() {
            respawned = 4;
        }

        /// <summary>
        /// Runs until finalization stops it. Every 0.1 s of scaled time while connected, each local
        /// component sends its transforms with one shared unscaled timestamp, so all parts carry
        /// the same time. The respawn counter counts down only on connected ticks, so a pending
        /// respawn flag waits out a disconnection.
        /// </summary>
        private IEnumerator DoManualTransformSync() {
            var sendInterval = new WaitForSeconds(0.1f);
            while (true) {
                if(_netService.IsConnected()) {
                    float initTime = Time.unscaledTime;
                    foreach(var sync in vehicleTransformSyncs) {
                        sync.SendTransforms(initTime, respawned > 0);
                    }
                    respawned--;
                    if(respawned < 0) {
                        respawned = 0;
                    }
                    yield return sendInterval;
                } else {
                    yield return sendInterval;
                }
            }
        }

        /// <summary>
        /// Every 0.1 s, copies the first peer component's SyncTime to all the others so the peer
        /// vehicle's parts interpolate on one clock. Lists of zero or one entries are left alone.
        /// </summary>
        private IEnumerator SynchronizeTransformInterpolation() {
            var seconds = new WaitForSeconds(0.1f);
            while (true) {
                yield return seconds;
                if(ObjectUtil.IsNotNull(remoteTransformSyncs)) {
                    if(remoteTransformSyncs.Count > 1) {
                        var firstTime = remoteTransformSyncs[0].SyncTime;
                        for(int i = remoteTransformSyncs.Count - 1; i > 0; i--) {
                            remoteTransformSyncs[i].SyncTime = firstTime;
                        }
                    }
                }
            }
        }

        #endregion
    }
}

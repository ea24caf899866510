/*
 * Builds the user's motor vehicle and its trailer chain from the vehicle factory service, reports
 * readiness once every vehicle has initialized, handles respawn requests, and shares the vehicle
 * with other networked clients. InitializeInScene creates the vehicles, reloads the Babel output
 * config, subscribes NetInitialize as a ready callback and starts each vehicle's Initialize with
 * NotifyReady as its completion callback. NotifyReady goes through only when every vehicle reports
 * IsReady. NetInitialize registers the vehicle-info and transform-sync messages, announces this
 * client's vehicle, and starts a loop that sends local TransformSync data every 0.1 s. Spawn
 * signals from the SignalBus run a coroutine that moves all vehicles with physics disabled.
 */
namespace VehicleDynamics
{
    using TellaDor.Services;
    using TellaDor.Services.Network;
    using TellaDor.Services.VR;
    using TellaDor.Signals;
    using TellaDor.Vehicles;
    using TellaDor.Services.Network.Messages;
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Networking;
    using Zenject;
    using VehicleDynamics.Breakdown;

    public class VehicleService : MonoService, IVehicleService
    {
		[Inject] private INetworkService netService;
		[Inject] private INetworkMessageService netMessageService;
		[Inject] private IVehicleDatabaseService databaseService;
        /// <summary>
        /// SendMotorVehicle reads MainVehicle and Trailers through this injected service, while the
        /// rest of the class uses this instance's own fields.
        /// </summary>
        [Inject] private IVehicleService vehicleService;

		/// <summary>
		/// Together with remoteGraphicVehicle, a non-null value marks a remote vehicle as bound;
		/// later announcements from other clients are then only answered.
		/// </summary>
		private GameObject remoteMotorVehicle;
		private GameObject remoteGraphicVehicle;
		/// <summary>
		/// The bound remote ids; a repeated VEHICLE_INFO carrying the same motor id is ignored,
		/// which ends the exchange between two clients.
		/// </summary>
		private NetworkInstanceId currentRemoteMotorVehicle;
		private NetworkInstanceId currentRemoteGraphicVehicle;
		private RemoteVehicleHelper remoteMotorVehicleHelper;
		/// <summary>
		/// Add returns false for an id already answered, so each extra client gets exactly one
		/// reply from this client.
		/// </summary>
		private readonly HashSet<NetworkInstanceId> answeredRemoteVehicles = new HashSet<NetworkInstanceId>();

		public event Action OnRemoteVehicle;
		
		public VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; private set; }
		/// <summary>
		/// Null until OnVehicleInfo binds a remote vehicle whose motor and graphic objects both
		/// exist locally.
		/// </summary>
		public IRemoteVehicleHelper RemoteMotorVehicle { get { return remoteMotorVehicleHelper; } }

		/// <summary>
		/// Runs as a ready callback, after all vehicles are initialized, because both steps read
		/// components of MainVehicle and the trailers.
		/// </summary>
		private void NetInitialize()
		{
			VehicleInfoInitialize();
			VehicleSyncInitialize();
		}
		private void NetFinalize()
		{
			VehicleInfoFinalize();
			VehicleSyncFinalize();

			StopAllCoroutines();
		}

		/// <summary>
		/// Scans the remote motor vehicle's child Transforms on each call; returns false until a
		/// remote vehicle is bound.
		/// </summary>
		public bool IsRemoteVehicle( Transform t )
		{
			if( ObjectUtil.IsNull( remoteMotorVehicle ) )
				return false;

			return remoteMotorVehicle.GetComponentsInChildren<Transform>().Any( rt => rt == t );
		}

		private NetworkMessageID vehicleInfoMessage;
		private void VehicleInfoInitialize()
		{
			// The handler receives other clients' VEHICLE_INFO messages; the server-side
			// registration relays them between clients.
			vehicleInfoMessage = netMessageService.RegisterClientMessageHandler<MotorVehicleInitNetMessage>( NetMessageType.VEHICLE_INFO, OnVehicleInfo );
			netMessageService.RegisterServerBroadcastOthers<MotorVehicleInitNetMessage>( NetMessageType.VEHICLE_INFO );

			// Announces this client's vehicle at once; a client that joins later still gets it,
			// because OnVehicleInfo replies to its announcement.
			SendMotorVehicle();
		}	
		private void VehicleInfoFinalize()
		{
			netMessageService.UnRegisterClientMessageHandler( vehicleInfoMessage );
		}

		private void SendMotorVehicle()
		{
            // The motor id comes from a NetworkIdentity anywhere in the vehicle, the graphic id
            // from the Model3D root object.
            NetworkIdentity motorIdentity = motorVehicle.GetComponentInVehicle<NetworkIdentity>();
            NetworkIdentity graphicIdentity = MainVehicle.Model3D.GetComponent<NetworkIdentity>();
            List<Id> breakdownsList = new List<Id>();
            breakdownsList = vehicleService.MainVehicle.BreakdownController.GetAllIdVehicleBreakdowns();
            // Trailer breakdown ids already in the list are skipped; for example motor [A, B] and
            // trailer [B, C] give [A, B, C].
            foreach (IUserVehicle trailer in vehicleService.Trailers)
            {
                breakdownsList.AddRange(trailer.BreakdownController.GetAllIdVehicleBreakdowns()
                    .FindAll(id => !breakdownsList.Contains(id)));
            }
			// The message carries the menu key so the receiver can look up the same static info,
			// plus the breakdown count and list.
			netMessageService.ClientSendMessageToServer( NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage( motorIdentity.netId, graphicIdentity.netId, StaticInfo.MenuKey, breakdownsList.Count, breakdownsList ) );
		}
		private void OnVehicleInfo( BaseNetMessage netMsg )
		{
			MotorVehicleInitNetMessage msg = netMsg as MotorVehicleInitNetMessage;

			// A repeat from the bound vehicle returns without a reply. Trace with two clients: A
			// announces, B binds A and replies, A binds B and replies, B sees A's id again and
			// stops here.
			if( ObjectUtil.IsNotNull( currentRemoteMotorVehicle ) && currentRemoteMotorVehicle == msg.InstanceId )
				return;

			// With three or more users, another user's vehicle does not replace the one bound: it
			// is answered once, so that user can bind this vehicle, and the exchange still ends.
			if( ObjectUtil.IsNotNull( remoteMotorVehicle ) && ObjectUtil.IsNotNull( remoteGraphicVehicle ) )
			{
				if( answeredRemoteVehicles.Add( msg.InstanceId ) )
					SendMotorVehicle();
				return;
			}

			// FindLocalObject returns null for an object not spawned on this client; then nothing
			// is bound, but the reply at the end is still sent.
			remoteMotorVehicle = ClientScene.FindLocalObject( msg.InstanceId );
			remoteGraphicVehicle = ClientScene.FindLocalObject( msg.InstanceGraphicId );

			if( ObjectUtil.IsNotNull( remoteMotorVehicle ) && ObjectUtil.IsNotNull( remoteGraphicVehicle ) )
			{
				currentRemoteMotorVehicle = msg.InstanceId;
				currentRemoteGraphicVehicle = msg.InstanceGraphicId;
				remoteMotorVehicleHelper = new RemoteVehicleHelper(remoteMotorVehicle.transform, remoteGraphicVehicle.gameObject, msg.VehicleBreakdownsList);
				RemoteStaticInfo = databaseService.GetByMenuKey(msg.MenuKey);

				// When the graphic model has a forklift descriptor, its mast animators and
				// VehicleMovable scripts are disabled and the remote motor object is deactivated,
				// so local animation and movement scripts stop acting on the remote copy.
				var serializable = remoteGraphicVehicle.GetComponent<AGXForkliftDescriptor>();
				if (ObjectUtil.IsNotNull(serializable))
				{
					serializable.MastAnimatorController.enabled = false;
					serializable.MastHydraulicsAnimatorController.enabled = false;
					remoteMotorVehicle.SetActive(false);

					var graphicMovables = remoteGraphicVehicle.GetComponentsInChildren<VehicleMovable>();
					foreach (var movable in graphicMovables)
					{
						movable.enabled = false;
					}
				}
				
				// Raised only when both remote objects were found and bound.
				if( ObjectUtil.IsNotNull( OnRemoteVehicle ) )
					OnRemoteVehicle();
			}

			// Replies whether or not binding succeeded, so the sender can bind this client's
			// vehicle.
			SendMotorVehicle();
		}

		/**
		 * NETWORK TRANSFORM SYNCS METHODS
		 **/

		private NetworkMessageID _vehicleUnSyncsMessage;
		private NetworkMessageID vehicleSyncsMessage;
		/// <summary>
		/// Local syncs sent by the manual loop; their netIds go to other clients in this list
		/// order.
		/// </summary>
		private List<TransformSync> vehicleTransformSyncs;
		/// <summary>
		/// Remote syncs in the order of the ids received; element 0 supplies the shared
		/// interpolation time.
		/// </summary>
		private List<TransformSync> remoteTransformSyncs;
		private Coroutine transformCoroutine;

		private void VehicleSyncInitialize()
		{
			vehicleSyncsMessage = netMessageService.RegisterClientMessageHandler<MultipleNetIdentityNetMessage>( NetMessageType.VEHICLE_TRANSFORM_SYNCS, OnOtherSyncs );
			netMessageService.RegisterServerBroadcastOthers<MultipleNetIdentityNetMessage>( NetMessageType.VEHICLE_TRANSFORM_SYNCS );
			_vehicleUnSyncsMessage = netMessageService.RegisterClientMessageHandler<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS, OnOtherUnSyncs);
			netMessageService.RegisterServerBroadcastOthers<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS);

			// Loading must come first, because both the send and the manual sync setup iterate
			// vehicleTransformSyncs.
			LoadTransformSyncs();
			SendTransformSyncs();
			InitManualTransformSync();
		}
		private void VehicleSyncFinalize()
		{
			netMessageService.UnRegisterClientMessageHandler( vehicleSyncsMessage );
			netMessageService.UnRegisterClientMessageHandler(_vehicleUnSyncsMessage);

			// Removes the handler added in InitManualTransformSync, so a spawn after finalization
			// no longer flags respawn sends.
			OnCompletedSpawn -= SendRespawnToInterpolation;
			
			StopAllCoroutines();

			if( ObjectUtil.IsNotNull( vehicleTransformSyncs ) )
			{
				foreach( TransformSync sync in vehicleTransformSyncs )
				{
					if( ObjectUtil.IsNotNull( sync ) )
					{
						// Destroys the TransformSync components themselves, not their GameObjects.
						GameObject.Destroy( sync );
					}
				}

				vehicleTransformSyncs.Clear();
				vehicleTransformSyncs = null;
			}
		}

		private void LoadTransformSyncs()
		{
			vehicleTransformSyncs = new List<TransformSync>();
            // Motor vehicle syncs come first, then each trailer's in chain order.
            vehicleTransformSyncs.AddRange(MainVehicle.GetComponentsInVehicle<TransformSync>());

            if (HasTrailers)
            {
                foreach (IUserVehicle trailer in Trailers)
                {
                    vehicleTransformSyncs.AddRange(trailer.GetComponentsInVehicle<TransformSync>());
                }
            }
        }

		private void SendTransformSyncs()
		{
			// Sends every local sync's netId, so receivers can find the matching objects on their
			// side.
			MultipleNetIdentityNetMessage transItem = new MultipleNetIdentityNetMessage(vehicleTransformSyncs.Select(sync => sync.netId).ToList());
			netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_TRANSFORM_SYNCS, transItem);
		}
		
		private Coroutine retrySyncsCoroutine;
		/// <summary>
		/// Cancels any pending retry, then rebuilds only when no list exists or the id count
		/// differs. Trace: A sends 3 ids; B builds 3 and replies with its 2; A builds 2 and replies
		/// with 3; B sees 3 equal to 3 and does not reply, ending the exchange.
		/// </summary>
		private void OnOtherSyncs(BaseNetMessage message)
		{
			MultipleNetIdentityNetMessage remoteSyncs = message as MultipleNetIdentityNetMessage;
			if (ObjectUtil.IsNotNull(retrySyncsCoroutine))
			{
				StopCoroutine(retrySyncsCoroutine);
				retrySyncsCoroutine = null;
			}
			if (ObjectUtil.IsNull(remoteTransformSyncs) || remoteSyncs.instancesId.Count != remoteTransformSyncs.Count)
            {
				remoteTransformSyncs = new List<TransformSync>();
				foreach (NetworkInstanceId id in remoteSyncs.instancesId)
				{
                    // If an id is not spawned locally yet, the message is processed again later.
                    GameObject remoteObject = ClientScene.FindLocalObject(id);
                    if (ObjectUtil.IsNull(remoteObject))
                    {
                        // Null makes the retry rebuild from scratch and keeps
                        // SynchronizeTransformInterpolation from using a half-built list.
                        remoteTransformSyncs = null;
                        retrySyncsCoroutine = StartCoroutine(RetryOtherSyncs(message));
                        return;
                    }
                    remoteTransformSyncs.Add(remoteObject.GetComponent<TransformSync>());
				}
				// Replies with this client's syncs so the sender can build its remote list too.
				SendTransformSyncs();

				// Stops any running interpolation loop so only one instance adjusts the remote
				// sync times.
				if (ObjectUtil.IsNotNull(transformCoroutine)) StopCoroutine(transformCoroutine);
				transformCoroutine = StartCoroutine(SynchronizeTransformInterpolation());
			}
		}

		/// <summary>
		/// Waits one frame and reprocesses the same message; this repeats each frame until every id
		/// resolves or a newer message cancels it.
		/// </summary>
		private IEnumerator RetryOtherSyncs(BaseNetMessage message)
		{
			yield return null;
			retrySyncsCoroutine = null;
			OnOtherSyncs(message);
		}

		/// <summary>
		/// Drops the named object's TransformSync from the remote list.
		/// </summary>
		private void OnOtherUnSyncs(BaseNetMessage message)
		{
			NetIdentityNetMessage remoteSync = message as NetIdentityNetMessage;
			TransformSync transformSync = ClientScene.FindLocalObject(remoteSync.instanceId).GetComponent<TransformSync>();
			
			if (transformSync != null)
			{
				remoteTransformSyncs.Remove(transformSync);
			}
		}

		/// <summary>
		/// Local syncs leave automatic mode; from now on the coroutine below sends their
		/// transforms.
		/// </summary>
		private void InitManualTransformSync()
		{
			foreach( TransformSync ts in vehicleTransformSyncs )
				ts.StopAutomaticSync();

			StartCoroutine(DoManualTransformSync());

			OnCompletedSpawn += SendRespawnToInterpolation;
		}
		private int respawned;
		private void SendRespawnToInterpolation()
		{
			// Flags the next four connected send ticks as respawn sends: the counter goes 4, 3, 2,
			// 1, each passing true, then 0 passes false.
			respawned = 4;
		}
		private IEnumerator DoManualTransformSync()
		{
			// Waiting uses scaled time, while the timestamp sent uses Time.unscaledTime.
			var sendInterval = new WaitForSeconds(0.1f); 

			while( true )
			{
				// While disconnected nothing is sent, and the respawn counter is not decremented.
				if( !netService.IsConnected() )
				{
					yield return sendInterval;
					continue;
				}

				float t = Time.unscaledTime;
				foreach( TransformSync ts in vehicleTransformSyncs )
					ts.SendTransforms( t, respawned > 0);

				respawned--;
				if (respawned < 0) respawned = 0;

				yield return sendInterval;
			}
		}

		/// <summary>
		/// Every 0.1 s copies the first remote sync's SyncTime to all the others, so all remote
		/// parts share one time value; it skips lists that are null or hold fewer than two entries.
		/// </summary>
		private IEnumerator SynchronizeTransformInterpolation()
		{
			var timeWait = new WaitForSeconds(0.1f);

			while (true)
			{
				yield return timeWait;

				if(ObjectUtil.IsNull(remoteTransformSyncs))
					continue;

				if (remoteTransformSyncs.Count <= 1) continue;

				float time = remoteTransformSyncs[0].SyncTime;
				for (int i = remoteTransformSyncs.Count - 1; i > 0; i--)
				{
					TransformSync nextSync = remoteTransformSyncs[i];
					nextSync.SyncTime = time;
				}
			}
		}

		/// <summary>
		/// The list exists only between VehicleSyncInitialize and VehicleSyncFinalize; the added
		/// sync switches to manual sending and the full id list is sent again.
		/// </summary>
		public void AddTransformSync(TransformSync sync)
		{
			vehicleTransformSyncs.Add(sync);
			sync.StopAutomaticSync();

			SendTransformSyncs();
		}

		/// <summary>
		/// Only a sync in the list is removed; it goes back to automatic sync and other clients are
		/// told through VEHICLE_TRANSFORM_UNSYNCS.
		/// </summary>
		public void RemoveTransformSync(TransformSync sync)
		{
			if (vehicleTransformSyncs.Contains(sync))
			{
				vehicleTransformSyncs.Remove(sync);
				sync.StartAutomaticSync();
				netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS, new NetIdentityNetMessage(sync.netId));
			}
		}

        /// <summary>
        /// The attribute is metadata only; the auto-property starts false on its own.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IsSpawning { get; private set; }
        #region Events
        // Not in service reference
        public event Action OnStartSpawn;
        public event Action OnCompletedSpawn;

		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
        #endregion

        /// <summary>
        /// Error code reported when the vehicle has no Babel telemetry mapping file.
        /// </summary>
        public const int SERVICE_FAIL_BABEL_NOT_FOUND = ErrorCodes.CODE_TELEMETRY_FILE_NOT_FOUND;

		public VehicleDatabase.UserVehicleHelper StaticInfo { get; private set; }

		public bool HasTrailers { get; private set; }
		public IUserVehicle MainVehicle { get { return motorVehicle; } }
		public IUserVehicle[] Trailers { get { return trailers; } }

		/// <summary>
		/// The last vehicle created: the last trailer in the chain, or the motor vehicle when there
		/// are no trailers.
		/// </summary>
		public IUserVehicle LastVehicle { get { return vehicles.Last(); } }

		private int trailerCount;
		private BaseUserVehicle motorVehicle;
		private IUserVehicle[] trailers;
		private List<BaseUserVehicle> vehicles;

		/// <summary>
		/// Callbacks queued until NotifyReady succeeds; NetInitialize is added in
		/// InitializeInScene.
		/// </summary>
		private List<Action> vehicleReadyObservers;

		#region Services
		private ICoroutineService _coroutineService;
		private VehicleFactory.IVehicleFactoryService _vehicleFactoryService;
		private SignalBus _signalBus;
		private IOutputService _outputService;
		#endregion

		/// <summary>
		/// Spawn signals are subscribed at injection, before InitializeInScene, and unsubscribed in
		/// OnExerciseEndInScene; a signal that arrives early is deferred in Spawn(Transform).
		/// </summary>
		[Inject]
		public void Construct(SignalBus signalBus, ICoroutineService coroutineService, VehicleFactory.IVehicleFactoryService vehicleFactoryService, IOutputService outputService)
		{
			this._signalBus = signalBus;
			this._coroutineService = coroutineService;
			this._vehicleFactoryService = vehicleFactoryService;
			this._outputService = outputService;
			_signalBus.Subscribe<SpawnRequestedSignalByTransform>(HandleSpawnRequested);
			_signalBus.Subscribe<SpawnRequestedSignalByVectorQuaternion>(HandleSpawnRequestedVectorQuaternion);
		}

		/// <summary>
		/// Start function used by the flow.
		/// </summary>
		public void InitializeInScene(TellaDor.IExerciseConfiguration exerciseConfiguration)
		{
			// A second instance reports failure code 1 in the services group and stops before
			// creating any vehicle.
			if (CheckInstance())
			{
				if (OnServiceFailed != null)
				{
					OnServiceFailed(this, ErrorCodes.GROUP_SERVICES,
						1,
						string.Format("Service {0} has been instanced twice", ServiceName));
				}
				return;
            
			}

			// StaticInfo must be set first: LoadBabelConfigFile reads its motor settings and HUD
			// data, and SendMotorVehicle reads its menu key.
			StaticInfo = this._vehicleFactoryService.UserVehicleStaticInfo;

			// The motor vehicle is created before the trailers, because the first trailer attaches
			// to it.
			CreateMainVehicle();
			CreateTrailers();

			LoadBabelConfigFile();

			// The VehicleService notify that it is ready when:
			// - the Babel config file has been loaded
			// - Vehicle and its trailers have been instanciated
			SubscribeVehicleReady(NetInitialize);
			// Each vehicle calls NotifyReady when it finishes initializing; NotifyReady re-checks
			// every vehicle, so calls made while any vehicle is still not ready do nothing.
			vehicles.ForEach(vehicle => vehicle.Initialize(NotifyReady));
        }

        public void OnExerciseEndInScene()
        {
	        _signalBus.Unsubscribe<SpawnRequestedSignalByTransform>(HandleSpawnRequested);
	        _signalBus.Unsubscribe<SpawnRequestedSignalByVectorQuaternion>(HandleSpawnRequestedVectorQuaternion);
	        // Resetting lets a later initialization queue observers again instead of running them
	        // at once.
	        IsServiceReady = false;
        }

		public void FinalizeInScene()
		{
			// Vehicles are disposed before the network teardown.
			vehicles.ForEach(vehicle => vehicle.Dispose());
			NetFinalize();
		}

		/// <summary>
		/// Instantiate the MainVehicle from the prefab
		/// </summary>
		private void CreateMainVehicle()
		{
			// The list is rebuilt on each initialization with the motor vehicle first, which fixes
			// the order used by enumeration and GetUserVehicleWithChild.
			vehicles = new List<BaseUserVehicle>();
			var mainVehicle = _vehicleFactoryService.MotorVehicleFactory.InstantiateRoot();
			mainVehicle.Initialize(transform, _vehicleFactoryService.MotorVehicleFactory);
			vehicles.Add(mainVehicle);

			motorVehicle = mainVehicle;
		}

		/// <summary>
		/// Instantiate the vehicle's trailers from the prefab with settings configuration parameters.
		/// Trailers are parented to each other hierarchically.
		/// </summary>
		private void CreateTrailers()
		{
			// trailers in parameter service
			trailerCount = _vehicleFactoryService.TrailerFactories.Count;

			HasTrailers = trailerCount > 0;

			trailers = new IUserVehicle[trailerCount];
			for (int i = 0; i < trailers.Length; ++i)
			{
				VehicleFactory.VehicleFactory factory;
				BaseUserVehicle parentTransform;
				// Trailer 0 attaches to the motor vehicle using the motor factory; trailer i
				// attaches to trailer i-1 using TrailerFactories[i-1]. With two trailers: T0 to
				// the motor with MotorVehicleFactory, T1 to T0 with TrailerFactories[0].
				if (i == 0)
				{
					factory = _vehicleFactoryService.MotorVehicleFactory;
					parentTransform = motorVehicle;
				}
				else
				{
					factory = _vehicleFactoryService.TrailerFactories[i - 1];
					parentTransform = (BaseUserVehicle)trailers[i - 1];
				}

				VehicleFactory.TrailerFactory newFactory = _vehicleFactoryService.TrailerFactories[i];
				var trailer = newFactory.InstantiateRoot();
				// The motor vehicle is also passed to each trailer along with its direct parent.
				trailer.Initialize(transform, newFactory, parentTransform, factory, motorVehicle);
				trailers[i] = trailer;

				vehicles.Add(trailer);
			}

		}

		/// <summary>
		/// Add a callback for when the vehicle service is ready.
		/// If the service is already ready, will call the callback directly
		/// </summary>
		public void SubscribeVehicleReady(Action callback)
		{
			if (callback == null) return;

			if (IsServiceReady)
			{
				callback();
				return;
			}

			if (vehicleReadyObservers == null)
			{
				vehicleReadyObservers = new List<Action>();
			}
			vehicleReadyObservers.Add(callback);
		}

		private void NotifyReady()
		{
			if (IsVehicleServiceReady())
			{
				IsServiceReady = true;
				// Queued callbacks run in subscription order and before OnServiceReady, then the
				// queue is cleared so each runs once.
				foreach (var action in vehicleReadyObservers)
				{
					action();
				}
				vehicleReadyObservers.Clear();
                OnServiceReady?.Invoke(this);
                Debug.Log("User Vehicle loaded");
			}
		}

		/// <summary>
		/// Get the configuration parameter to load the babel config file.
		/// If the parameter is changed, the current babel config file will
		/// be closed, and the new one will be loaded.
		/// </summary>
		private void LoadBabelConfigFile()
		{
			// Reloads the output config from the motor vehicle's custom Babel config together with
			// the touch-screen dashboard index from the HUD data.
			_outputService.CloseBabelAndReloadConfig(StaticInfo.MotorVehicle.SerializedSettings.CustomBabelConfig,
				StaticInfo.HudData.TouchScreenDashboardIndex);
		}

		/// <summary>
		/// Ensure all vehicles (motor and trailers) are loaded
		/// </summary>
		private bool IsVehicleServiceReady()
		{
            // The length test holds once CreateTrailers has sized the array; readiness then
            // depends on IsReady. With zero trailers, All is true and only the motor vehicle
            // counts.
            return trailers.Length == trailerCount && 
                trailers.All(trailer => trailer.IsReady) &&
                MainVehicle.IsReady;
		}

		public IUserVehicle GetUserVehicleWithChild(Transform t)
		{
			// Returns the first vehicle in creation order whose hierarchy contains t, or null when
			// none does.
			return vehicles.FirstOrDefault(vehicle => vehicle.IsChild(t));
		}

		/// <summary>
		/// Event "OnSpawn" method.
		/// Receive the new position and rotation where to respawn
		/// </summary>
		private void HandleSpawnRequested(SpawnRequestedSignalByTransform signal)
		{
			Spawn(signal.Value);
		}

		/// <summary>
		/// Event "OnSpawn" method.
		/// Receive the new position and rotation where to respawn
		/// </summary>
		private void HandleSpawnRequestedVectorQuaternion(SpawnRequestedSignalByVectorQuaternion signal)
		{
			Spawn(signal.Position, signal.Rotation);
		}

		/// <summary>
		/// Event "OnSpawn" method (overload of HandleSpawnRequested )
		/// Receive the transform where to respawn.
		/// If the service is not ready yet, the respawn waits until it is.
		/// </summary>
		private void Spawn(Transform t)
		{
			if (IsServiceReady)
			{
				Spawn(t.position, t.rotation);
			}
			else
			{
				// The pose is read from t when OnServiceReady fires, not now, so a transform moved
				// in between gives its new pose.
				OnServiceReady += service => Spawn(t.position, t.rotation);
			}
		}

		/// <summary>
		/// Response to respawn action. Calls the physical respawn action via the vehicles themselves
		/// </summary>
		private void Spawn(Vector3 position, Quaternion rotation)
		{
			// The Babel Respawned signal is 1 for the whole respawn and goes back to 0 at the end
			// of the coroutine.
			_outputService.WriteValue(BabelSignal.Respawned, 1f);

			IsSpawning = true;

			if (ObjectUtil.IsNotNull(OnStartSpawn))
			{
				OnStartSpawn();
			}
			// Each vehicle's dynamics is told after the public OnStartSpawn event.
			vehicles.ForEach(vehicle => vehicle.Dynamics.OnStartSpawn());

			StartCoroutine(Respawn(position, rotation));
		}

		/// <summary>
		/// Process of respawn; vehicles physical dependent data is first reset, then vehicles' positions are set
		/// </summary>
		private IEnumerator Respawn(Vector3 position, Quaternion rotation)
		{
			// Steps are aligned to physics steps: positions are set with physics off, one more
			// fixed step passes, then physics is re-enabled.
			yield return new WaitForFixedUpdate();
			vehicles.ForEach(vehicle => vehicle.DisablePhysics());
			vehicles.ForEach(vehicle => vehicle.SetPosition(position, rotation));

			yield return new WaitForFixedUpdate();
			vehicles.ForEach(vehicle => vehicle.EnablePhysics());

			// Waits for each vehicle in order, so the respawn ends only after the last vehicle
			// reports PhysicsEnabled.
			foreach (BaseUserVehicle vehicle in vehicles)
			{
				yield return new WaitUntil(() => vehicle.PhysicsEnabled);
			}

			if (ObjectUtil.IsNotNull(OnCompletedSpawn))
			{
				// SendRespawnToInterpolation is subscribed to this event, so the next four
				// transform sends are flagged as respawn sends.
				OnCompletedSpawn();
			}
			vehicles.ForEach(vehicle => vehicle.Dynamics.OnFinishSpawn());

			IsSpawning = false;
			_outputService.WriteValue(BabelSignal.Respawned, 0);
		}

		/// <summary>
		/// Enumerates the motor vehicle, then the trailers in chain order.
		/// </summary>
		public IEnumerator<IUserVehicle> GetEnumerator() => vehicles.Cast<IUserVehicle>().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

/*
 * Keeps deformable terrain heights and cargo particles in step across simulator modes, using the
 * scene's single Manager as the store for terrains and particles. In simulation mode, the server,
 * each terrain modification is recorded as a merged vertex-and-terrain id. That id is encoded with
 * its current height into one int, sent over the network once the initial status has gone out, and
 * raised as TileModifiedTerrain. A server coroutine also samples active particles ten times a
 * second, feeding Replay_ParticlesModify and the network. Instructor mode requests the initial
 * status once, then decodes incoming vertex ints and particle data onto its own terrains and
 * ParticleDataRenderer. Replay mode decodes the same encodings through the public ApplyReplay
 * methods. InitializeInScene must run first, since it finds the Manager and sets up the network
 * side; FinalizeInScene undoes that and stops the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Services.Network.Messages;
using System;
using System.Linq;
using TellaDor.SimulatorModes;
using VehicleDynamics;
using UnityEngine.Assertions;

namespace TellaDor.Services.DeformableTerrains
{

    public class DeformableTerrainService : MonoService, IDeformableTerrainsOperationsService
    {

        [Inject] TellaDor.SimulatorModes.ISimulatorModes _simulatorModes;
        [Inject] private IVehicleService _vehicleService;

        /// <summary>
        /// Set only in simulation mode from the main vehicle's transform; its layerChanger lists
        /// the colliders that are registered with the Manager for particle contact.
        /// </summary>
        VPPIntegration physicsVehicle;


        #region constants

        /// <summary>
        /// Also sets the particle send period in SendParticlesData: 1f / 10f gives a 0.1 s wait,
        /// about ten samples a second. The same value is passed to every TransformDataCompressor.
        /// </summary>
        private float stepsToFloat=10f; //<- MUST BE EQUAL TO THE MODULE between xy and height

        /// <summary>
        /// Scale that turns a height into the low three decimal digits of each encoded vertex int.
        /// With 1000, heights move in steps of 0.001 and the carried value is capped at 0.999.
        /// Sender and receiver must use the same value. Because it multiplies the merged id, merged
        /// ids above 2147483 overflow int.
        /// </summary>
        public int heightPrecisionOnNet = 1000;

        #endregion

        
        private Manager _terrainManager;
        /// <summary>
        /// Client flag that lets SendInitialRequest send only on the first terrain load.
        /// </summary>
        private bool _initialrequest;
        /// <summary>
        /// Server flag set 0.5 s after an initial status is sent. Until then, tile changes and PI
        /// particle data are not sent over the network.
        /// </summary>
        private bool _initialStatusSent;
        /// <summary>
        /// Merged vertex ids (vertex * 10 + terrain id) changed since the last status read. The
        /// list is created only by server-mode InitNet and cleared by every
        /// GetDeformableTerrainStatus call.
        /// </summary>
        private List<int> modifiedVertices;
        /// <summary>
        /// Every merged id ever passed through a status read, so a late-joining client receives all
        /// changed vertices with their current heights.
        /// </summary>
        private List<int> backUpVertices;

        /// <summary>
        /// Scratch terrain shared by encoding and decoding; each call overwrites it, so its value
        /// between calls carries no meaning.
        /// </summary>
        private DeformableTerrain currentTerrain;

        #region PLAY MAKER EVENTS

        /// <summary>
        /// Carries encoded vertex ints (merged id * 1000 + height step) as produced by
        /// GetCompressedData.
        /// </summary>
        public class TileModifiedEventArgs : EventArgs
        {
            public int[] VertexesCompressed;

            public TileModifiedEventArgs(int[] vertexesCompressed)
            {
                VertexesCompressed = vertexesCompressed;
            }

            ~TileModifiedEventArgs()
            {
                VertexesCompressed = null;
            }
        }

        public event EventHandler<TileModifiedEventArgs> TileModifiedTerrain;

        private void OnTileModifiedCompressed(TileModifiedEventArgs e)
        {
            TileModifiedTerrain?.Invoke(this, e);
            e = null;
        }

        #endregion


        #region IDeformableTerrainsOperationService

        public event Action IsVehiclePoolReady;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public override string ServiceName { get { return "DeformableTerrainService"; } }


        /// <summary>
        /// Requires a Manager in the scene and, in simulation mode, a VPPIntegration on the main
        /// vehicle's transform. The service is marked ready after InitNet returns, including when
        /// InitNet stopped early.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
           
            _terrainManager = FindObjectOfType<Manager>();
            _terrainManager.SetCargoDensityToAllParticleDetectors();

            if (_simulatorModes.IsSimulationMode())
            {
                physicsVehicle = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform.GetComponent<VPPIntegration>();
                // A missing or empty layer list only logs an error; initialization continues with
                // no vehicle colliders registered for particles.
                if (physicsVehicle.layerChanger.otherLayers==null || physicsVehicle.layerChanger.otherLayers.Length == 0)
                {
                    Debug.LogError("Check layers on VPPIntegration component. These layers will have an ObiCollider component added.");
                }
                else
                {
                    for (int i = 0; i < physicsVehicle.layerChanger.otherLayers.Length; i++)
                    {
                        foreach (var collider in physicsVehicle.layerChanger.otherLayers[i].colliders)
                        {
                            // Only colliders enabled at this moment are registered; colliders
                            // enabled later are not picked up here.
                            if (collider.enabled)
                            {
                                _terrainManager.RegisterParticleCollider(collider);
                            }
                        }
                    }
                }

                // Simulation mode passes true to the cargo manager here, while the instructor and
                // replay branches in InitNet pass false.
                sceneryCargoManager = GetComponent<SceneryCargoManager>();
                sceneryCargoManager.InitializedByService(this,netService,true);
            }
            

            InitNet();
                

            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);

        }
        
        /// <summary>
        /// NetDispose unregisters handlers and terrain subscriptions and stops the particle
        /// coroutine; the cargo manager is disposed only if one was fetched.
        /// </summary>
        public void FinalizeInScene()
        {
            NetDispose();
            if (ObjectUtil.IsNotNull(sceneryCargoManager))
            {
                sceneryCargoManager.Dispose();
            }
        }

        public void OnExerciseEndInScene()
        {
	        
        }
        
        [Inject] 
        private INetworkMessageService netService;
        [Inject] private ISimulatorModes simMode;
        private NetworkMessageID networkMessageId;
        private NetworkMessageID tileModifiedMessageId;
        private NetworkMessageID particlesDataMessageId;
        private SceneryCargoManager sceneryCargoManager;

        public ISceneryCargoManager GetCargoManager()
        {
            return sceneryCargoManager;
        }

        [InjectOptional] private ITrafficService _trafficService;

        /// <summary>
        /// Spawns a dumper (a heavy traffic vehicle) on the lane to carry cargo away; null when the
        /// scene has no traffic.
        /// </summary>
        public TSTrafficAI SpawnCargoDumper(int laneindex)
        {
            if (_trafficService == null)
                return null;
            _trafficService.SpawnTrafficEntity(TSLaneInfo.VehicleType.Heavy, laneindex, out TSTrafficAI dumper);
            return dumper;
        }

        /// <summary>
        /// Takes a dumper that has done its job (the sender, a component of it) off the road.
        /// </summary>
        public void DisableDumper(object sender)
        {
            var dumper = sender as Component;
            if (ObjectUtil.IsNotNull(dumper))
                dumper.gameObject.SetActive(false);
        }


        public void RegisterTerrain(DeformableTerrain terrain)
        {
            // Disabled terrains never reach the Manager, so they raise no load event and get no
            // modification hook. The unregister methods below pass everything through without this
            // check.
            if (!terrain.enabled)
                return;
            _terrainManager.RegisterTerrain(terrain);
        }

        public void RegisterTerrainModifier(TerrainModifier modifier)
        {
            if (!modifier.enabled)
                return;
            _terrainManager.RegisterTerrainModifier(modifier);
        }

        public void UnregisterTerrain(DeformableTerrain terrain)
        {
            _terrainManager.UnregisterTerrain(terrain);
        }

        public void UnregisterTerrainModifier(TerrainModifier modifier)
        {
            _terrainManager.UnregisterTerrainModifier(modifier);
        }

        /// <summary>
        /// Null until InitializeInScene or InitNet has fetched the SceneryCargoManager.
        /// </summary>
        public List<LoadCycle> GetLoadCycles()
        {
            if (sceneryCargoManager != null)
                return sceneryCargoManager.LoadCycles;
            else return null;
        }

        #endregion

        #region Init_and_Dispose_Net

        private void InitNet()
        {
            _terrainManager = FindObjectOfType<Manager>();
            // A missing Manager stops all network setup: no handlers are registered and the vertex
            // lists stay unallocated.
            if (_terrainManager == null)
            {
                Debug.LogError("Impossible to initialize network service for DeformableTerrains. Manager component not found. There must be one, and only one, on the scene.");
                return;
            }

            // Server side: answers initial-status requests, registers the tile and particle
            // message types for broadcast to others, and hooks every terrain as it loads.
            if (simMode.IsSimulationMode())//is server
            {
                netService.RegisterServerMessageHandler(NetMessageType.DEFORMABLEMESH_INITIALSTATUS, InitialStatusRequested);
                netService.RegisterServerBroadcastOthers<DeformableTerrainStatusNetMessage>(NetMessageType.DEFORMABLEMESH_TILEMODIFIED);
                netService.RegisterServerBroadcastOthers<ParticlesDataNetMessage>(NetMessageType.PARTICLES_DATA_RESPONSE);
                
                modifiedVertices = new List<int>();
                backUpVertices = new List<int>();

                _terrainManager.OnTerrainLoaded += OnTerrainRegisteredServer;
                _terrainManager.OnTerrainUnloaded += OnTerrainUnregisteredServer;

                //we don't want the player on the scene, erase it
                player = GameObject.FindObjectOfType<ParticleDataRenderer>();
                // Passing a component to Destroy removes only that ParticleDataRenderer, not its
                // GameObject. Once it is destroyed, Unity's null checks on player treat it as
                // null, so the renderer helpers do nothing on the server.
                GameObject.Destroy(player);
            }

            // Client side: the returned message ids are kept because NetDispose needs them to
            // unregister these handlers.
            if (simMode.IsInstructorMode())//is client
            {
                sceneryCargoManager = GetComponent<SceneryCargoManager>();
                sceneryCargoManager.InitializedByService(this,netService,false);
                    
                networkMessageId = netService.RegisterClientMessageHandler<DeformableTerrainStatusNetMessage>(NetMessageType.DEFORMABLEMESH_INITIALSTATUS, InitialStatusReceived);
                tileModifiedMessageId = netService.RegisterClientMessageHandler<DeformableTerrainStatusNetMessage>(NetMessageType.DEFORMABLEMESH_TILEMODIFIED, TileModifiedReceived);
                particlesDataMessageId = netService.RegisterClientMessageHandler<ParticlesDataNetMessage>(NetMessageType.PARTICLES_DATA_RESPONSE, ParticlesDataReceived);
                
                _terrainManager.OnTerrainLoaded += OnTerrainRegisteredClient;
            }

            // Replay mode registers no network handlers; its terrain and particle data arrive
            // through the public ApplyReplay methods.
            if (simMode.IsReplayMode())//is auto client
            {
                sceneryCargoManager = GetComponent<SceneryCargoManager>();
                sceneryCargoManager.InitializedByService(this,netService,false);
                _terrainManager.OnTerrainLoaded += OnTerrainRegisteredReplay;
            }
        }

        /// <summary>
        /// Removing a delegate that was never added is a no-op, so all four terrain handlers are
        /// removed whatever the mode. StopAllCoroutines ends the endless SendParticlesData loop and
        /// any SendMeshesStatus still waiting out its delay.
        /// </summary>
        private void NetDispose()
        {
            if (simMode.IsInstructorMode())
            {
                netService.UnRegisterClientMessageHandler(networkMessageId);
                netService.UnRegisterClientMessageHandler(tileModifiedMessageId);
                netService.UnRegisterClientMessageHandler(particlesDataMessageId);
            }else if (simMode.IsSimulationMode())
            {
                netService.UnRegisterServerMessageHandler(NetMessageType.DEFORMABLEMESH_INITIALSTATUS);
            }

            _terrainManager.OnTerrainLoaded -= OnTerrainRegisteredServer;
            _terrainManager.OnTerrainUnloaded -= OnTerrainUnregisteredServer;
            _terrainManager.OnTerrainLoaded -= OnTerrainRegisteredClient;
            _terrainManager.OnTerrainLoaded -= OnTerrainRegisteredReplay;

            StopAllCoroutines();
        }

        #endregion

        
        #region Server-connected Methods

        private const int terrainIdDataSize = 10;
        public void ApplyMessageDataToParticles(ParticlesData data,TransformDataCompressor compressor)
        {
            // A null compressor means terrain 0 has not loaded yet, or loaded with no renderer on
            // a client, so the data is dropped.
            if (compressor==null)
            {
                return;
            }
            var compressedData=data.transformsData;
            var correctorData =data.positionCorrector;
            compressor.ProcessTransformsData(compressedData, correctorData, data.timeStamp);
        }

        /// <summary>
        /// Every loaded terrain gets the modification hook. Only terrain id 0 creates the two
        /// compressors (replay with false, PI with true as the last argument) and starts the
        /// particle loop, so the loop starts once per load of terrain 0.
        /// </summary>
        private void OnTerrainRegisteredServer(int terrainId)
        {
            _terrainManager.GetTerrain(terrainId).OnTerrainModified += OnTerrainModified;

            if (terrainId == 0)
            {
                Replay_dataCompressor = new TransformDataCompressor(30f, _terrainManager.GetMaxParticles(), stepsToFloat,
                    _terrainManager.GetDefaultParticleDiameter(),false);
                PI_dataCompressor = new TransformDataCompressor(30f, _terrainManager.GetMaxParticles(), stepsToFloat,
                    _terrainManager.GetDefaultParticleDiameter(), true);
                StartCoroutine(SendParticlesData());
            }
        }

        
        private void OnTerrainUnregisteredServer(int terrainId)
        {
            _terrainManager.GetTerrain(terrainId).OnTerrainModified -= OnTerrainModified;
        }

        private void InitialStatusRequested(NetworkMessage netmsg)
        {
            StartCoroutine(SendMeshesStatus(netmsg));
        }

        /// <summary>
        /// Uses initialStatus true, so the reply carries every vertex in backUpVertices after the
        /// pending ones are merged in, letting a new client rebuild all changes at once. The 0.5 s
        /// wait delays the flag that opens regular tile and particle sends.
        /// </summary>
        private IEnumerator SendMeshesStatus(NetworkMessage netmsg)
        {
            DeformableTerrainStatusNetMessage msg = new DeformableTerrainStatusNetMessage();
            DeformableTerrainStatusData status;

            //Create initial status
            status = GetDeformableTerrainStatus(true);

            //Send to the requesting client
            if (status != null)
            {
                msg.Data = status;
                netService.ServerSendMessageToClient(netmsg.conn, NetMessageType.DEFORMABLEMESH_INITIALSTATUS, msg);
            }

            yield return new WaitForSeconds(0.5f);
            InitialStatusSent();
        }

        private void InitialStatusSent()
        {
            _initialStatusSent = true;
        }

        /// <summary>
        /// Order matters: the samples are queued first, then sent over the net, then raised as an
        /// event. Each status read clears the pending list, so the pending samples are compressed
        /// before the network send and the event carries those same samples.
        /// </summary>
        private void OnTerrainModified(DeformableTerrain.ModifiedTerrainData data)
        {
            AddModifiedVerticesToList(data);
            int[] pendingCompressed = GetCompressedData(modifiedVertices);
            NetNotifyMeshTileModified(data.id);
            // If NetNotifyMeshTileModified already sent a status, the pending list is empty and
            // this call changes nothing. Before the initial status is sent, this call is what
            // moves the pending ids into backUpVertices and clears them.
            GetDeformableTerrainStatus();//Update the vertices list in other terrains too, otherwise vertices must be placed by order.
            OnTileModifiedCompressed(new TileModifiedEventArgs(pendingCompressed));
        }



        #endregion

        #region Client-connected methods

        /// <summary>
        /// Reads and clears the pending vertices through GetDeformableTerrainStatus and sends them;
        /// the same ids stay in backUpVertices for later initial-status replies.
        /// </summary>
        private void NotifyTileStatus(int terrainId)
        {
            
            DeformableTerrainStatusNetMessage msg = new DeformableTerrainStatusNetMessage();
            DeformableTerrainStatusData status = GetDeformableTerrainStatus();
            if (status != null)
            {
                msg.Data = status;
                netService.ClientSendMessageToServer((NetMessageType)900 + 2, msg);
            }
        }

        

        #endregion
        
        //Network messaging methods!!
        //server and client
        public void NetNotifyMeshTileModified(int terrainId, int tileindex=0)
        {
            // Gated on _initialStatusSent, which is set only after a server reply, so earlier
            // changes reach other machines only through the initial status.
            if (_initialStatusSent)
            {
                NotifyTileStatus(terrainId);
            }
        }

        #region Vertex and Terrain data management methods.

        //server
        private void AddModifiedVerticesToList(DeformableTerrain.ModifiedTerrainData data)
        {
            foreach (var vi in data.modifiedSamples) //Vertex id of the square agglutination order
            {
                // Example: sample 57 on terrain 3 becomes 57 * 10 + 3 = 573.
                int id = MergeVertexIndexAndTerrainId(vi, data.id);
                modifiedVertices.Add(id);
            }

            MathUtils.RemoveDuplicatesAndSortList(modifiedVertices);
        }
        
        
        /// <summary>
        /// Always merges pending ids into the backup first. It then encodes either the full backup
        /// (initial status) or only the pending ids, and clears the pending list in both cases, so
        /// two calls in a row report each change once. It relies on the vertex lists created by
        /// server-mode InitNet.
        /// </summary>
        public DeformableTerrainStatusData GetDeformableTerrainStatus(bool initialStatus = false)
        {
            DeformableTerrainStatusData status = new DeformableTerrainStatusData();

            MergeVerticesLists();
            status.VertexesCompressed = initialStatus ? GetCompressedData(backUpVertices) : GetCompressedData(modifiedVertices);

            modifiedVertices.Clear();

            return status;
        }
        
        

        /// <summary>
        /// Copies each active particle's index, position, orientation and radius. The index is
        /// narrowed to short, so it only survives intact for values up to 32767.
        /// </summary>
        private TransformDataCompressor.RawTransformData[] GetRawData()
        {
            int num = _terrainManager.GetNActiveParticles();
            
                var rawData = new TransformDataCompressor.RawTransformData [num];
                for (int i = 0; i < num; i++)
                {
                    int index = _terrainManager.GetActiveParticle(i);
                    rawData[i].Id = (short) index;
                    rawData[i].position = _terrainManager.GetParticlePosition(index);
                    rawData[i].rotation = _terrainManager.GetParticleOrientation(index);
                    rawData[i].scale = _terrainManager.GetParticleRadius(index);
                }

                return rawData;
            
        }

        /// <summary>
        /// Runs until coroutines are stopped. The replay event fires on every tick, but network
        /// sends wait for the initial status and are skipped when the PI compressor returns no
        /// correctors. Raw particle data is read a second time for the PI compressor.
        /// </summary>
        private IEnumerator SendParticlesData()
        {
            while (true)
            {
                var rawDAta = GetRawData();
                var replayData=GetParticlesData_Replay(rawDAta);
                Replay_ParticlesModify?.Invoke(this,replayData);
                if (_initialStatusSent)
                {
                    var dataPI = GetParticlesData_PI(GetRawData());
                    if (dataPI.positionCorrector.Count() > 0)
                    {
                        
                        ParticlesDataNetMessage msg = new ParticlesDataNetMessage();
                        msg.Data = dataPI;
                        netService.ClientSendMessageToServer((NetMessageType)1204, msg);
                    }
                }
                yield return new WaitForSeconds(1f / this.stepsToFloat);
            }
        }

        #endregion


        #region Client_Specifics

        /// <summary>
        /// Erosion is switched off on every loaded terrain so that heights come only from received
        /// data. Only terrain id 0 with a ParticleDataRenderer present creates the PI compressor
        /// that incoming particle data is decoded with.
        /// </summary>
        private void OnTerrainRegisteredClient(int terrainId)
        {
            _terrainManager.GetTerrain(terrainId).enableErosion = false;        // disable erosion
            SendInitialRequest();
            player =FindObjectOfType<ParticleDataRenderer>();
            if (player != null && terrainId == 0)
            {
                PI_dataCompressor = new TransformDataCompressor(30f, _terrainManager.GetMaxParticles(), stepsToFloat, _terrainManager.GetDefaultParticleDiameter(),true);
                player.Init(PI_dataCompressor,
                    _terrainManager.GetParticleMesh(),
                    _terrainManager.GetParticleMaterial(),
                    _terrainManager.GetMaxParticles(),
                    _terrainManager.GetDefaultParticleDiameter(), true);
            }
        }

        private void SendInitialRequest()
        {
            if (!_initialrequest)
            {
                netService.ClientSendMessageToServer((NetMessageType)901, new EmptyNetMessage());
                _initialrequest = true;
            }
        }

        private void InitialStatusReceived(BaseNetMessage message)
        {
            //A client queried the initial status of the deformed terrainMap. This is the target client to receive the info.

            var msg = message as DeformableTerrainStatusNetMessage;

            // Initial and incremental messages share one encoding, so this handler and
            // TileModifiedReceived both funnel into SetDeformableTerrainStatus.
            SetDeformableTerrainStatus(msg);
        }

        private void TileModifiedReceived(BaseNetMessage message)
        {
            //The server is sending a modified vertices of a previously connected client.

            var msg = message as DeformableTerrainStatusNetMessage;

            SetDeformableTerrainStatus(msg);
        }

        private void ParticlesDataReceived(BaseNetMessage message)
        {
            var msg = message as ParticlesDataNetMessage;
            ApplyPIDataToParticles(msg);
            msg = null;
        }

        private void ApplyPIDataToParticles(ParticlesDataNetMessage particleMessage)
        {
            ApplyMessageDataToParticles(particleMessage.Data,PI_dataCompressor);
        }
        /// <summary>
        /// Entries are applied in message order, so a vertex that appears twice ends with the
        /// height from its last entry.
        /// </summary>
        private void SetDeformableTerrainStatus(DeformableTerrainStatusNetMessage deformableTerrainStatus)
        {
        
            foreach (int compressedstatus in deformableTerrainStatus.Data.VertexesCompressed)
            {
                DecompressAndApplyVertexData(compressedstatus);
            }
        }

        /// <summary>
        /// Needs PI_dataCompressor, which exists only after terrain 0 has loaded on the server, or
        /// loaded with a renderer present on an instructor client.
        /// </summary>
        public ParticlesData GetParticlesData_PI(TransformDataCompressor.RawTransformData[] _data)
        {
            TransformDataCompressor.CompressedTransformsData[] pData;
            TransformDataCompressor.PositionTransformDataCorrector[] corrector;
            float _time;
            PI_dataCompressor.GetCompressedData(_data,out pData,out corrector,out _time);
            return new ParticlesData()
            {
                transformsData=pData,positionCorrector=corrector,timeStamp = _time
            };
        }
        

        #endregion


        #region Auto-client Specifics

        /// <summary>
        /// Here the replay compressor is created with true as its last argument, unlike the
        /// server's false. The renderer is set up with false, no delay and a 0.3 maxDelay.
        /// </summary>
        private void OnTerrainRegisteredReplay(int terrainId)
        {
            _terrainManager.GetTerrain(terrainId).enableErosion =false;
            player = FindObjectOfType<ParticleDataRenderer>();
            if (player != null && terrainId == 0)
            {
                Replay_dataCompressor = new TransformDataCompressor(30f, _terrainManager.GetMaxParticles(), stepsToFloat,
                    _terrainManager.GetDefaultParticleDiameter(),true);
                player.Init(Replay_dataCompressor,
                    _terrainManager.GetParticleMesh(),
                    _terrainManager.GetParticleMaterial(),
                    _terrainManager.GetMaxParticles(),
                    _terrainManager.GetDefaultParticleDiameter(),false);
                player.delay = 0;
                player.maxDelay =.3f;
            }
        }
        /// <summary>
        /// Needs Replay_dataCompressor, which the server creates when terrain 0 loads.
        /// </summary>
        public ParticlesData GetParticlesData_Replay(TransformDataCompressor.RawTransformData[] _data)
        {
            TransformDataCompressor.CompressedTransformsData[] pData;
            TransformDataCompressor.PositionTransformDataCorrector[] corrector;
            float _time;
            Replay_dataCompressor.GetCompressedData(_data,out pData,out corrector,out _time);
            return new ParticlesData()
            {
                transformsData=pData,positionCorrector=corrector,timeStamp = _time
            };
        }
        
        #endregion

        /// <summary>
        /// Appends the pending ids to the backup before MathUtils.RemoveDuplicatesAndSortList
        /// processes it. Nothing in this class clears backUpVertices, so initial statuses cover
        /// every vertex reported so far.
        /// </summary>
        private void MergeVerticesLists()
        {
            backUpVertices.AddRange(modifiedVertices);
            MathUtils.RemoveDuplicatesAndSortList(backUpVertices);
        }
        
        public void RestoreTerrainInitialStatus()
        {
            
            _terrainManager.ResetAllTerrains();
            
        }

        
        /// <summary>
        /// The ParticleDataRenderer found in the scene: null when none exists, and destroyed on the
        /// server by InitNet.
        /// </summary>
        ParticleDataRenderer player;
        
        /// <summary>
        /// Both renderer helpers do nothing when no renderer is set.
        /// </summary>
        public void ResetParticlesData()
        {
            if (player!=null)
            {
                player.ClearData();    
            }
        }
        
        public void ParticlesPause(bool enable)
        {
            if (player!=null)
            {
                player.Pause = enable;    
            }
        }
        
        /// <summary>
        /// Replay_dataCompressor is created by the server (false flag) and by replay mode (true
        /// flag); PI_dataCompressor is created by the server and by instructor clients (both true).
        /// Each stays null until terrain 0 loads.
        /// </summary>
        TransformDataCompressor Replay_dataCompressor;
        TransformDataCompressor PI_dataCompressor;
        /// <summary>
        /// Each encoded int names its own terrain, so the target terrain comes from the decoded
        /// value rather than from terrainId.
        /// </summary>
        public void ApplyReplayMessageDataToTerrain(int terrainId, int[] compressedData)
        {
            foreach (int compressedstatus in compressedData)
            {
            
                DecompressAndApplyVertexData(compressedstatus);
                
            }
        }

        /// <summary>
        /// Raised on the server on every particle tick with data from the replay compressor.
        /// </summary>
        public event EventHandler<ParticlesData> Replay_ParticlesModify;

        public void ApplyReplayMessageDataToParticles(ParticlesData data)
        {
            ApplyMessageDataToParticles(data,Replay_dataCompressor);
        }


        /// <summary>
        /// Reads and clears the pending vertices and raises TileModifiedTerrain with them, with no
        /// network send.
        /// </summary>
        public void NotifyTileModified(int terrainId, int tileindex)
        {
            DeformableTerrainStatusData status = GetDeformableTerrainStatus();
            OnTileModifiedCompressed(new TileModifiedEventArgs(status.VertexesCompressed));
        }

        #region Data Compressor/DeCompressor

        /// <summary>
        /// Packs a terrain id into the last decimal digit, so only ids 0 to 9 fit. An id of 10 or
        /// more logs an error and returns -1.
        /// </summary>
        private int MergeVertexIndexAndTerrainId(int vertexIndex, int terrainId)
        {
            if (terrainId >= terrainIdDataSize)
            {
                Debug.LogError("The terrain Id is bigger than " + terrainIdDataSize);
                return -1;
            }

            return vertexIndex * terrainIdDataSize + terrainId;
        }

        /// <summary>
        /// Reverses the merge with integer division and remainder: 573 gives vertex 57 on terrain
        /// 3.
        /// </summary>
        private void SplitVertexIndexAndTerrainId(int vertexPlusId, out int vertexId, out int zoneId)
        {
            vertexId = Mathf.FloorToInt(vertexPlusId / terrainIdDataSize);
            zoneId = vertexPlusId % terrainIdDataSize;
        }

        /// <summary>
        /// Produces one int per merged id, in list order, reading each vertex's current height from
        /// its terrain. The terrain is looked up again only when consecutive entries differ in
        /// terrain id.
        /// </summary>
        private int[] GetCompressedData(List<int> verticesIndex)
        {
            
            int[] result=new int[verticesIndex.Count];
            int lastTerrainId=-1;
            for (int i = 0; i < verticesIndex.Count; i++)
            {
                //Process id's and terrains
                int onTerrainVertexId;
                int terrainId;
                SplitVertexIndexAndTerrainId(verticesIndex[i], out onTerrainVertexId, out terrainId);

                if (lastTerrainId!=terrainId)
                {
                    currentTerrain = _terrainManager.GetTerrain(terrainId);
                    lastTerrainId = terrainId;
                }
                
                int xSample, zSample;
                currentTerrain.FromOneToTwoDimensionIndex(onTerrainVertexId, out xSample, out zSample);

                //Add new height
                float heigth = currentTerrain.GetHeight(xSample, zSample, true, false);
                result[i] = CompressVertexData(verticesIndex[i], heigth);
            }

            return result;
        }

        /// <summary>
        /// Example: merged id 573 with height 0.4567 gives 573 * 1000 + floor(456.7) = 573456.
        /// Heights below 0 encode as 0, and heights of 0.999 or more encode as 999.
        /// </summary>
        private int CompressVertexData(int vertexIndex, float newHeight)
        {
            //unique value from index vertex and id
            vertexIndex *= heightPrecisionOnNet;
            //get the final value to send 
            int heightData = Mathf.FloorToInt(Mathf.Clamp(newHeight*heightPrecisionOnNet, 0, heightPrecisionOnNet - 1));

            return vertexIndex + heightData;
        }

        /// <summary>
        /// Example: 573456 / 1000 = 573, which splits into vertex 57 on terrain 3, and 456 / 1000
        /// gives height 0.456, so up to 0.001 of height is lost in transit. The height is written
        /// through a SetHeightOperation on the decoded terrain.
        /// </summary>
        public void DecompressAndApplyVertexData(int compressedData)
        {
            //From bit compression to onTerrainIndex
            int onTerrainIndex_and_TerrainID = Mathf.FloorToInt(compressedData / heightPrecisionOnNet);

            //use the odd of this number to terrain id, rest to vertex id
            int onTerrainIndex;
            int terrainId;
            SplitVertexIndexAndTerrainId(onTerrainIndex_and_TerrainID, out onTerrainIndex, out terrainId);

            currentTerrain = _terrainManager.GetTerrain(terrainId);

            //Convert from one to two dimensions vertex index
            int x, y;
            currentTerrain.FromOneToTwoDimensionIndex(onTerrainIndex, out x, out y);

            //get the height back
            var newHeight = ((float) (compressedData % heightPrecisionOnNet)) / heightPrecisionOnNet;

            TerrainSetOperationData data =
                new TerrainSetOperationData(x, y, newHeight, true, DeformableTerrain.SampleStatus.None, false);
            ITerrainSetOperation operation = new DeformableTerrain.SetHeightOperation();
            currentTerrain.ExecuteSetOperation(ref operation, ref data);
        }
        #endregion
    }
}

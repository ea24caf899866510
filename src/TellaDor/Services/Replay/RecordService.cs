/*
 * Records a replay of the running exercise into a session-named file under Temp and compresses it
 * when recording stops. InitializeInScene opens the file and writes the leading data. Objects to
 * record are each wrapped in a ReplayRecordController; they arrive through the spawner's replay
 * event, a one-time scene scan once network objects are up, and a polled remote vehicle. While
 * recording, FixedUpdate advances a shared frame index and asks every controller to record that
 * frame. StopRecord writes the final index, each controller's data and an end marker, closes the
 * writer and replaces the raw file with a copy compressed by lzma.LzmaUtilEncode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TellaDor.Exceptions;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Registry;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Replay
{
    public class RecordService : MonoService, IRecordService
    {
        #region Properties
        
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event Action OnStartRecord;
        public override string ServiceName => GetType().ToString();
        /// <summary>
        /// Frame index of the last FixedUpdate while recording; it stays -1 until the first
        /// recorded frame.
        /// </summary>
        public int CurrentIndex => recordIndex;
        public GameObject serviceRecorder;
        #endregion
    
        #region Fields
        
        private IGameObjectCreationService spawner;
        private DiContainer container;
        private IContextService context;
        private IOrchestrator orchestrator;
        private INetInitializeSecondStepPlugin scenePlugin;
        private IVehicleService vehicleService;
        private int recordIndex = -1;
        private bool isRecording;
        private BinaryWriter writer;
        private FileStream replayFileStream;
        private List<ReplayRecordController> controllers = new List<ReplayRecordController>();
        private IErrorHandler errorHandler;
        private Coroutine PIVehicleCoroutine;
        
        private const string logTag = "RecorderService";
        
        #endregion
        
        #region Public methods
        
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                // Failure is reported before any file is opened, so a second instance leaves an
                // existing replay file untouched.
                OnServiceFailed?.Invoke(this, ErrorCodes.SIMULATION, (int)ErrorSubCodes.SIMULATION.InitializationFailed, $"Service {ServiceName} has been instanced twice");
                return;
            }
            
            // The leading data must be written before any frame, because the file layout places it
            // at the start.
            OpenReplayFile();
            WriteInitialData(exerciseConfiguration);
            spawner.Create(serviceRecorder);
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public void FinalizeInScene()
        {
            // StopRecord runs before controllers is cleared below, since WriteFile iterates the
            // list to write each controller's data.
            if(isRecording) StopRecord();
            if(ObjectUtil.IsNotNull(PIVehicleCoroutine))
                StopCoroutine(PIVehicleCoroutine);
            
            if (vehicleService != null)
            {
                vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            }
            spawner.OnReplayGameObjectSpawn -= OnReplayGameObjectSpawn;
            controllers.Clear();
            controllers = null;
        }
        
        [Inject]
        void Resolve(INetInitializeSecondStepPlugin netSecondStep, IGameObjectCreationService spawner, IContextService context, IOrchestrator orchestrator, 
            ISimulatorModes simMode, DiContainer container, IErrorHandler errorHandler, IVehicleService vehicleService)
        {
            this.spawner = spawner;
            this.context = context;
            this.container = container;
            this.orchestrator = orchestrator;
            this.errorHandler = errorHandler;
            scenePlugin = netSecondStep;
            this.vehicleService = vehicleService;
            netSecondStep.OnPluginInitialized += OnNetGosUp;
            spawner.OnReplayGameObjectSpawn += OnReplayGameObjectSpawn;
            vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            
            // Recording starts automatically on load completion only in simulation mode; otherwise
            // StartRecord has to be called from elsewhere.
            if (simMode.IsSimulationMode())
            {
                orchestrator.OnLoadComplete += OnLoadComplete;
            }
        }

        private void OnRemoteVehicle()
        {
            PIVehicleCoroutine = StartCoroutine(Co_RegisterPI());
        }

        private System.Collections.Generic.IEnumerator<WaitForSeconds> Co_RegisterPI()
        {
            // Polls once a second until the remote vehicle, its graphic object and a lights
            // descriptor beneath it all exist. It then registers both the graphic and the lights
            // object as PI controllers.
            while(
                ObjectUtil.IsNull(vehicleService.RemoteMotorVehicle) || 
                ObjectUtil.IsNull(vehicleService.RemoteMotorVehicle.GraphicVehicle) || 
                ObjectUtil.IsNull(vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<VehicleLightsDescriptor>())
            ) yield return new WaitForSeconds(1f);
            
            AddController(vehicleService.RemoteMotorVehicle.GraphicVehicle, true);
            AddController(vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<VehicleLightsDescriptor>().gameObject, true);
        }

        private void OnNetGosUp(IOrchestratorPlugin plugin)
        {
            // Unsubscribes first so the scene scan runs once, even if the plugin reports
            // initialization again.
            scenePlugin.OnPluginInitialized -= OnNetGosUp;
            LoadSceneReplayObjects();
        }

        private void OnLoadComplete()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;
            StartRecord();
        }

        #endregion

        #region Recording methods

        public void StartRecord()
        {
            recordIndex = -1;
            isRecording = true;
        }

        public void StopRecord()
        {
            if (!isRecording) return;
            WriteFile();
            isRecording = false;
            // The writer is closed before compression so the raw file is complete on disk when the
            // encoder reads it.
            writer.Flush();
            writer.Close();
            SaveReplayFile(BuildFileName());
        }

        public void SaveReplayFile(string path)
        {
            var destination = BuildFileNameZipped();
                
                // An older archive for the same session is removed first so the encoder writes a
                // fresh one.
                if (File.Exists(destination))
                {
                    File.Delete(destination);
                }
               int resul = lzma.LzmaUtilEncode(path, destination);

              
               // A result of 1 is treated as success, and only then is the uncompressed file
               // deleted; otherwise it stays on disk next to the logged error.
               if (resul != 1)
               {
                   Debug.LogError("RecorderService Error creating zip file [" + destination + "] from file [" + path + "]");
                   
               }
               else
               {
                   File.Delete(BuildFileName());
               }
        }

        #endregion

        #region MonoBehaviours messages

        void FixedUpdate()
        {
            if (!isRecording) return;
            // Incremented before recording, so every controller sees the same index for this
            // physics step; the first three steps after StartRecord record 0, 1 and 2.
            recordIndex++;
            foreach (var recordController in controllers)
            {
                recordController.Record(recordIndex);
            }

            // Fires once per StartRecord, after frame 0 has been recorded.
            if (recordIndex == 0)
            {
                OnStartRecord?.Invoke();
            }
        }
        
        #endregion
 
        #region Private Methods

        
        private void LoadSceneReplayObjects()
        {
            var replayObjects = FindObjectsOfType<RegistrableIdentity>();

            foreach (var replayObject in replayObjects)
            {
                // Only identities registered for replay go through the same path used for spawned
                // objects.
                if (replayObject.IsRegistredOnType(RegistryType.Replay))
                {
                    OnReplayGameObjectSpawn(replayObject.gameObject);
                }
            }
        }

       
        private void OnReplayGameObjectSpawn(GameObject go)
        {
            if (!GameObjectUtils.IsReplayObject(go))
            {
                Debug.LogError($"{logTag} GameObject [{go.name}] doesn't contains a ReplayIdentity component. This game object cannot be recorder");
                return;
            }

            AddController(go, false);
        }

        private void AddController(GameObject go, bool PI)
        {
            // PI marks controllers created for the remote vehicle; scene and spawned objects pass
            // false.
            controllers.Add(new ReplayRecordController(go, container, PI));
        }

        private void OpenReplayFile()
        {
            var path = BuildFileName();

            if (File.Exists(path))
            {
                File.Delete(path);
            }
            
            // Any leftover file from the same session is deleted first, because CreateNew throws
            // when the path already exists.
            replayFileStream = new FileStream(path, FileMode.CreateNew);
            // BinaryWriter length-prefixes strings and this one encodes them as ASCII, so
            // non-ASCII characters in titles or names are not preserved.
            writer = new BinaryWriter(replayFileStream, Encoding.ASCII);
        }
        
        private void WriteInitialData(IExerciseConfiguration exercise)
        {
            // This order is the file layout a reader must follow: version, header, exercise
            // configuration, then the fixed timestep.
            WriteVersion();
            WriteHeader();
            WriteExerciseConfiguration(exercise);
            WriteDeltaTime();
        }

        private void WriteVersion()
        {
            writer.Write((int)ReplayVersion.v0);
        }

        private void WriteDeltaTime()
        {
            writer.Write(Time.fixedDeltaTime);
        }

        private void WriteExerciseConfiguration(IExerciseConfiguration exerciseConfiguration)
        {
            var exerciseTemplate = exerciseConfiguration.ExerciseTemplate;
            writer.Write(exerciseTemplate.Id);                      
            // Null strings are written as empty because BinaryWriter.Write(string) rejects null.
            writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Id) ? string.Empty : exerciseConfiguration.Id);
            writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Title) ? string.Empty : exerciseConfiguration.Title);
            writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Description) ? string.Empty : exerciseConfiguration.Description);
            
            
            var exerciseParameters = context.OriginalExerciseParameteres;
            // The parameter count is written as a 16-bit value before the key/value string pairs,
            // so a reader reads a short and then that many pairs.
            writer.Write((short)exerciseParameters.Keys.Count);
            
            foreach (var key in exerciseParameters.Keys)
            {
                var value = exerciseParameters[key];
                writer.Write(key);
                writer.Write(value);
            }
        }

        private void WriteHeader()
        {
            // The header starts with this fixed int, followed by date and time strings, the
            // student name and the scenario and vehicle-type parameters.
            writer.Write(-3);
            writer.Write(DateTime.Now.ToString("dd/MM/yyyy"));
            writer.Write(DateTime.Now.ToString("HH:mm"));
            writer.Write(context.CurrentStudent.Name);
            writer.Write(context.OriginalExerciseParameteres["SCENARIO"]);
            writer.Write(context.OriginalExerciseParameteres["VEHICLE_TYPE"]);
            
        }

        private void WriteFile()
        {
            // Written once at the end: the last recorded frame index, then each controller's data
            // in registration order, then the end marker.
            writer.Write(recordIndex);
            foreach (var controller in controllers)
            {
                controller.ToFile(writer, true);
            }
            writer.Write("@EF");
        }

        private string BuildFileName()
        {
            return BuildFileNameNoExtension().AddExtension("smkr");
        }
        private string BuildFileNameZipped()
        {
            return BuildFileNameNoExtension().AddExtension("smkrz");
        }

        private string BuildFileNameNoExtension()
        {
            // Both the raw and the compressed file derive from this base, so each session has one
            // pair of names.
            return $"Temp/replay_{context.GetVariableValue<string>("SessionID")}";
        }

        #endregion
    }
}

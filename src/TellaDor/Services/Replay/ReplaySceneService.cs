/*
 * Plays back a recorded replay file in the scene. InitializeInScene clears earlier replay objects
 * and starts CacheReplayFile. That coroutine reads the header and, for each recorded object,
 * instantiates its registered prefab and wraps it in a ReplayPlayerController keyed by instance
 * id. FinishInitialization then marks the service ready. While playing, FixedUpdate advances
 * currentTime by the fixed step, converts it to a frame index and has each controller play that
 * index. Play, pause and seek all pass through IsPlaying and the time-to-index helpers, and
 * FinalizeInScene must be the last call because it nulls the controller dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.Registry;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplaySceneService : MonoService, ISceneReplayService
    {
        // **************************************
        // **  Public & Private Members
        // **************************************

        // **********************
        [Inject]
        private DiContainer container;

        [Inject]
        private IOrchestrator orchestrator;

        [Inject]
        private IGameObjectCreationService gameObjectCreationService;

        [Inject]
        private ReplayFileManager replayFile;

        [Inject]
        private IRegistryService registryService;

        [Inject] 
        private readonly SignalBus _signalBus;

        private readonly string logTag = "ReplayService";

        #region Replay Init

        /// <summary>
        /// Keyed by the instance id read from the file and filled only by CacheReplayFile.
        /// FinalizeInScene sets it to null, after which the pause, play and seek paths that iterate
        /// it can no longer be used.
        /// </summary>
        private Dictionary<int,  ReplayPlayerController> replayControllers = new Dictionary<int, ReplayPlayerController>();

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event ReplayProgress OnReplayProgress;

        int currentIndex;
        bool isPlaying;
        /// <summary>
        /// The frame index that RealTimeToIndex returns for replay time zero.
        /// </summary>
        const int firstStableIndex = 100;
        float currentTime;

        /// <summary>
        /// Current replay index for the replayFrame
        /// </summary>
        public int CurrentReplayIndex
        {
            get => currentIndex;
            private set
            {
                // Values under 10 are raised to 10.
                currentIndex = value < 10 ? 10 : value;
            }
        }

        /// <summary>
        /// Current replay header information
        /// </summary>
        public SessionInfo CurrentReplayHeader => replayFile.Session;

        /// <summary>
        /// Time step in seconds for each frame
        /// </summary>
        public float ReplayStep { get; private set; }

        /// <summary>
        /// Current time inside of the replay
        /// </summary>
        public float CurrentReplayTime => currentTime;

        /// <summary>
        /// Last time inside of the replay
        /// </summary>
        public float LastReplayTime => ReplayStep * LastReplayIndex;

        /// <summary>
        /// Last replay index for playing
        /// </summary>
        public int LastReplayIndex { get; private set; }

        /// <summary>
        /// Current Replay Normalized Time ( 0% - 100% )
        /// </summary>
        public float CurrentReplayNormalized => CurrentReplayIndex * 1f / LastReplayIndex;

        /// <summary>
        /// Is player playing
        /// </summary>
        public bool IsPlaying
        {
            get => isPlaying;
            private set
            {
                isPlaying = value;
                // Every assignment, even of the same value, pauses or unpauses all controllers and
                // raises the matching notifications through SetPause.
                SetPause();
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, FailureType.WrongInstance, ServiceFailedScenario.ReplayPlayer, $"Service {ServiceName} has been instanced twice");
                return;
            }            

            // The file must already be open, because CacheReplayFile reads straight from
            // replayFile.Reader.
            if (!replayFile.IsOpen)
            {
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                    OnServiceFailed(this, FailureType.NullReference, ServiceFailedScenario.ReplayFile, "binary_reader_null");
                return;
            }      

            // Existing replay objects are removed before the coroutine creates fresh instances
            // from the file, so the scene holds only this replay's copies.
            DeleteSceneReplayObjects();

            //Start the replay
            StartCoroutine(CacheReplayFile());

            // When the orchestrator finishes loading, OnOrchestratorLoaded rewinds every
            // controller to the start of the replay.
            orchestrator.OnLoadComplete += OnOrchestratorLoaded;
        }

        private void DeleteSceneReplayObjects()
        {
            RegistrableIdentity[] registryObjects = FindObjectsOfType<RegistrableIdentity>();

            for (int i = 0; i < registryObjects.Length; i++)
            {
                // Only objects registered for the Replay registry type are destroyed, and any
                // whose GameObject name contains "Service" is kept.
                if (!registryObjects[i].name.Contains("Service") && registryObjects[i].IsRegistredOnType(RegistryType.Replay))
                {
                    // DestroyImmediate removes them within this call, before CacheReplayFile
                    // instantiates the new ones.
                    DestroyImmediate(registryObjects[i].gameObject, false);
                }
            }
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            // StopReplay goes through SetPause, which iterates replayControllers, so it has to run
            // before the dictionary is nulled below.
            StopReplay();

            foreach (ReplayPlayerController player in replayControllers.Values)
                player.Destroy();

            replayControllers.Clear();
            replayControllers = null;

            // The file is closed only after every controller has been destroyed.
            replayFile.CloseFile();

            orchestrator.OnLoadComplete -= OnOrchestratorLoaded;
        }

        /// <summary>
        /// Start replay function
        /// </summary>
        /// <param name="index">Replay index to start from</param>
        public void StartReplay(int index)
        {
            // Setting IsPlaying first unpauses all controllers before they are moved to the
            // requested index.
            IsPlaying = true;
            GoToIndex(index);
        }

        /// <summary>
        /// Start the Replay 
        /// </summary>
        /// <param name="normalizedTime">Normalized time between (0) & (1)</param>
        public void StartReplay(float normalizedTime)
        {
            // Example: LastReplayIndex 1000, step 0.02 and normalizedTime 0.25 give index 325.
            currentTime = LastReplayTime * normalizedTime;
            // Going through the setter applies the floor of 10 before the index is handed to the
            // int overload.
            CurrentReplayIndex = RealTimeToIndex(currentTime);
            StartReplay(CurrentReplayIndex);
        }

        public void SendReplayPause()
        {
            // Both the C# event and the Zenject signal are optional; each fires only when present.
            if (ObjectUtil.IsNotNull(OnReplayPause))
            {
                OnReplayPause();
            }

            if (ObjectUtil.IsNotNull(_signalBus))
            {
                _signalBus.Fire<PauseReplaySignal>(new PauseReplaySignal());
            }
        }

        public void SendReplayPlay()
        {
            if (ObjectUtil.IsNotNull(OnReplayPlay))
            {
                OnReplayPlay();
            }

            if (ObjectUtil.IsNotNull(_signalBus))
            {
                _signalBus.Fire<PlayReplaySignal>(new PlayReplaySignal());
            }
        }

        /// <summary>
        /// Pause replay function
        /// </summary>
        public void PauseReplay()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Stop replay function
        /// </summary>
        public void StopReplay()
        {
            IsPlaying = false;
        }

        private void SetPause()
        {
            //Set pause in all the objects
            if (!IsPlaying)
            {
                // When paused, each controller is paused and pause notifications go out; otherwise
                // each is unpaused and play notifications go out.
                foreach (ReplayPlayerController player in replayControllers.Values)
                    player.Pause();

                SendReplayPause();

                return;
            }

            foreach (ReplayPlayerController player in replayControllers.Values)
                player.Unpause();

            SendReplayPlay();
        }

        public event System.Action OnReplayPause;
        public event System.Action OnReplayPlay;

        #endregion

        /// <summary>
        /// Takes a replay time in seconds, not an index. It stores the time as currentTime so
        /// FixedUpdate continues from there, plays that frame on each controller and reports
        /// normalized progress.
        /// </summary>
        public void GoToIndex(float time)
        {
            currentTime = time;
            CurrentReplayIndex = RealTimeToIndex(time);

            GoToIndex(CurrentReplayIndex);

            OnReplayProgress?.Invoke(CurrentReplayNormalized);
        }

        public void RewindToIndex(float timeNormalized)
        {
            // Seeks by normalized position: 0..1 is scaled to 0..LastReplayTime and then converted
            // to an index. Unlike GoToIndex(float), it calls RewindTo, leaves currentTime as it
            // was and raises no progress event.
            CurrentReplayIndex = RealTimeToIndex(MathUtils.Scale(timeNormalized, 0, 1, 0, LastReplayTime));

            foreach (ReplayPlayerController player in replayControllers.Values)
            {
                player.RewindTo(CurrentReplayIndex);
            }
        }

        void GoToIndex(int index)
        {
            foreach (ReplayPlayerController player in replayControllers.Values)
            {
                player.Play(index);
            }
        }

        #region Loading File and Replay Setup

        public IEnumerator CacheReplayFile()
        {
            Debug.Log(logTag + " Caching Replay File");

            int pauseIndex = 0;

            System.IO.BinaryReader reader = replayFile.Reader;

            ReplayStep = reader.ReadSingle();
            LastReplayIndex = reader.ReadInt32();

            string guid = reader.ReadString();

            while (ObjectUtil.IsNotNull(guid) && guid != "@EF")
            {
                GameObject currentPrefab = registryService.GetGameObjectByGUID(guid, RegistryType.Replay);

                int id = reader.ReadInt32();

                if (ObjectUtil.IsNull(currentPrefab))
                {
                    Debug.LogError(logTag + $" GameObject with replayID [{guid}] not found");
                    // One unknown GUID ends loading and reports a failure.
                    OnServiceFailed?.Invoke(this, FailureType.NullReference, ServiceFailedScenario.ReplayFile, $"GameObject with replayID [{guid}] not found");
                    // This exit leaves IsServiceReady false and OnServiceReady unraised, and
                    // controllers created so far stay in the dictionary.
                    yield break;
                }

                GameObject result = gameObjectCreationService.Create(currentPrefab);

                // The recorded instance id goes onto the new object's identity, matching the key
                // used below and by GetReplayObjectById.
                result.GetComponent<RegistrableIdentity>().InstanceID = id;

                // Dictionary.Add throws on a repeated id. The controller receives the same reader,
                // so the next GUID is read from wherever it leaves the stream.
                replayControllers.Add(id, new ReplayPlayerController(result, container, reader, LastReplayIndex));

                // pauseIndex counts the created objects; when IsMultipleOf(10) holds, the
                // coroutine yields a frame so loading is spread across frames.
                if ((pauseIndex += 1).IsMultipleOf(10))
                {
                    yield return null;
                }

                guid = reader.ReadString();
            }
            yield return null;

            FinishInitialization();

        }

        private List<GameObject> _graphicVehicles;

        public List<GameObject> GraphicVehicles
        {
            get => _graphicVehicles;
            set
            {
                _graphicVehicles = value; 

                // The new list is stored before OnGraphicVehicleReplay is raised, so handlers can
                // read it through the getter.
                if (ObjectUtil.IsNotNull(OnGraphicVehicleReplay))
                    OnGraphicVehicleReplay();
            }
        }

        public event System.Action OnGraphicVehicleReplay;

        private void FinishInitialization()
        {
            foreach (ReplayPlayerController player in replayControllers.Values)
            {
                player.FinishInitialization();
            }

            // The physics step is set to the recording step, so each FixedUpdate advances
            // currentTime by one recorded frame; for example, a step of 0.02 gives 50 ticks per
            // second.
            Time.fixedDeltaTime = ReplayStep;

            // FixedUpdate checks this flag before playing any frame.
            IsServiceReady = true;

            OnServiceReady?.Invoke(this);
        }

        private void OnOrchestratorLoaded()
        {
            // The argument is a normalized time, so 0 maps to time 0 and index 100, not index 0.
            RewindToIndex(0);
        }



        //Basado en el indice del replay se van a aplicar los datos que 
        //correspondan para reproducir todo el estado en tiempo real
        private void FixedUpdate()
        {
            //Va a cargar el siguiente frame si no se acabó el replay o no se pausó
            if (!IsServiceReady || !IsPlaying)
                return;

            // The index is derived from accumulated time rather than incremented by one, so a
            // change to fixedDeltaTime changes how far each tick moves.
            currentTime += Time.fixedDeltaTime;

            CurrentReplayIndex = RealTimeToIndex(currentTime);

            //Si s el ultimo round se detiene
            if (CurrentReplayIndex >= LastReplayIndex)
            {
                // Reaching or passing the last index stops playback through the IsPlaying setter,
                // which pauses all controllers and fires pause notifications; that index itself is
                // not played.
                IsPlaying = false;
                return;
            }

            //Carga el frame indicado
            GoToIndex(CurrentReplayIndex);
        }

        /// <summary>
        /// Get gameobjectt by id
        /// </summary>
        /// <param name="id">Replay Instance ID</param>
        /// <returns>Gameobject with the indicated id</returns>
        public GameObject GetReplayObjectById(int id)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that was not loaded.
            return replayControllers[id].ReplayGo;
        }

        public T FindReplayObjectOfType<T>() where T : Object
        {
            // Searches the whole scene, not only objects created from the replay file.
            return FindObjectOfType<T>();
        }

        public float GetPercentageFromCurrentIndex()
        {
            // Gives how far currentTime lies between the start times of the current index and the
            // next. For example, with LastReplayIndex 1000 and LastReplayTime 20, index 325 maps
            // to 5.0 s and 326 to about 5.022 s, so a currentTime of 5.011 gives about 0.5.
            float min = MathUtils.Scale(CurrentReplayIndex, firstStableIndex, LastReplayIndex, 0, LastReplayTime);
            float max = MathUtils.Scale(CurrentReplayIndex + 1, firstStableIndex, LastReplayIndex, 0, LastReplayTime);

            return MathUtils.Scale(currentTime, min, max, 0, 1);
        }

        public int TimeToIndex(float time)
        {
            // Public entry point to the same conversion used internally for playback.
            return RealTimeToIndex(time);
        }

        private int RealTimeToIndex(float time)
        {
            // Maps 0..LastReplayTime linearly onto firstStableIndex..LastReplayIndex, and the int
            // cast truncates. For example, with LastReplayTime 20 and LastReplayIndex 1000, time
            // 10 gives 550 and time 0 gives 100.
            return (int)MathUtils.Scale(time, 0, LastReplayTime, firstStableIndex, LastReplayIndex);
        }

        public float GetRealTimeCurrentPositionSlider(float timeNormalized)
        {
            // Converts a slider position to seconds; for example, 0.5 of a 20 s replay gives 10.
            return MathUtils.Scale(timeNormalized, 0, 1, 0, LastReplayTime);
        }

        #endregion Loading File and Replay Setup
    }
}

/*
 * Acts as the scene-side hub for a training-manager exercise. InitializeInScene collects the Mojo
 * components on the same object, enables audio, initializes the step manager, registers a network
 * handler and announces readiness. When the orchestrator reports that loading is complete and the
 * ExerciseType context variable is true, the display options are applied and SmartExercise starts.
 * It also stores report variables, builds asset folders from the TMFilePath context variable, and
 * forwards audio, step and objective calls to its components. Network asset-status requests are
 * answered with the active state of each networked scene object.
 */
using MojoSharp;
using MojoSharp.Context;
using MojoSharp.SmartObjects;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Locutions;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TrainingManager;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public class TrainingManagerSceneService : MonoBehaviour, ITrainingManagerSceneService
    {
        [Inject]
        IOrchestrator orchestrator;
        [Inject]
        IContextService context;
        [Inject]
        Services.Locutions.IGlobalLocutionService locutionService;
        [Inject]
        IDataBusService dataBusService;
        [Inject]
        IOutputService outputService;
        [Inject]
        IInfractionService infractionService;
        [Inject]
        INetworkMessageService networkMessageService;

        /// <summary>
        /// The binding is optional, so this field may stay null. FinalizeInScene uses ?. on it.
        /// </summary>
        [Inject(Optional = true)]
        ITrainingManagerGlobalService tmGlobalService;

        public string ServiceName { get { return this.GetType().ToString(); } }

        public bool IsServiceReady { get; private set; }

        public event System.Action OnExerciseEnded;

        public event ServiceReady OnServiceReady;
        /// <summary>
        /// The accessors are empty, so handlers added to this event are never stored or raised.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed
        {
            add { }
            remove { }
        }

        Dictionary<string, UnityEngine.GameObject> sceneTMPallets = new Dictionary<string, GameObject>();

        public Dictionary<string, UnityEngine.GameObject> SceneTMPallets { get { return sceneTMPallets; } }

        public SmartExercise SmartExercise { get; private set; }
        public SmartUserVehicle SmartUserVehicle { get; private set; }
        public TrainingManagerScenePrefabs Prefabs { get; private set; }

        IExerciseConfiguration exercise;
        UnityEngine.Video.VideoClip exerciseVideo;

        [SerializeField]
        TrainingManagerStepManager stepManager;
        [SerializeField]
        TrainingManagerAudioManager audioManager;

        [HideInInspector]
        public HCOM_IG_NavigationSystem navSysHudController;

        [HideInInspector]
        public bool _isNavigationSystemActive = false;
        public delegate void SetNavigationSystemActive(GameObject target);
        public SetNavigationSystemActive setNavigationSystemActive;


        public delegate void StopNavigationSystem();
        public StopNavigationSystem stopNavigationSystem;

        public MojoManager MojoManager { get; private set; }
        public string ParsingErrors { get; set; }

        private Dictionary<string, string> reportVariables = new Dictionary<string, string>();
        /// <summary>
        /// These signals are set back to 0 when the exercise ends.
        /// </summary>
        private BabelSignal[] TMBabelSignals = { BabelSignal.SetQuizMode, BabelSignal.SetQuizTime };

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // The subscription is removed in FinalizeInScene.
            orchestrator.OnLoadComplete += OnLoadCompleted;
            exercise = exerciseConfiguration;
            MojoManager = GetComponent<MojoManager>();
            SmartExercise = GetComponent<SmartExercise>();
            SmartUserVehicle = GetComponent<SmartUserVehicle>();
            Prefabs = GetComponent<TrainingManagerScenePrefabs>();
            audioManager.EnableAudioSource(true);
            // stepManager.Init creates, injects and initializes every step, so all steps exist
            // before readiness is announced.
            stepManager.Init(exerciseConfiguration);
            SubscribeToNetMessages();

            IsServiceReady = true;
            // IsServiceReady is set before the event fires, so handlers see the service as ready.
            OnServiceReady?.Invoke(this);
        }

        private void OnLoadCompleted()
        {
            // When this context flag is false, the exercise is not started here.
            if (context.GetVariableValue<bool>("ExerciseType"))
            {
                SetExerciseOptions();
                StartExercise();
            }
        }

        private void SetExerciseOptions()
        {
            infractionService.SetDisplayInfractions(tmGlobalService.GetOptions().ShowInfractionPopups);
        }

        void StartExercise()
        {
            SmartExercise.OnStart();
        }

        public void Reboot()
        {
            orchestrator.InvokeReboot();
            // StartExercise is called directly after the reboot request, without waiting for
            // OnLoadComplete.
            StartExercise();
        }

        public void FinalizeInScene()
        {
            orchestrator.OnLoadComplete -= OnLoadCompleted;
            stepManager.FinalizeInScene();
            locutionService.ClearLocutions();
            tmGlobalService?.Clear();
        }

        private void ResetTMBabelSignals()
        {
            foreach (var signal in TMBabelSignals)
                outputService.WriteValue(signal, 0.0f);
        }

        public void OnExerciseEndInScene()
        {
            // Zeroes the quiz signals, stops speech and the audio source, and flags both the Mojo
            // virtual machine and SmartExercise to stop running the exercise.
            ResetTMBabelSignals();
            locutionService.Stop();
            audioManager.EnableAudioSource(false);
            MojoSharp.Machine.VirtualMachine.exerciseFinished = true;
            SmartExercise.ExerciseUpdateExecute = false;
        }

        public void EndExercise()
        {
            // Only raises OnExerciseEnded. The scene-side shutdown is done in
            // OnExerciseEndInScene.
            OnExerciseEnded?.Invoke();
        }

        public void AddSmartObject(SmartObject smartGo)
        {
            MojoManager.Context.AddSmartObject(smartGo);
        }
        public void DeclareObjective(global::TrainingManager.TMGoal goal)
        {
            // Objectives are keyed by goal alias, so declaring and reading the same goal use the
            // same key.
            MojoManager.Context.Objectives.Declare(goal.Alias, goal.Repetitions);
        }

        public Objective GetObjective(global::TrainingManager.TMGoal goal)
        {
            return MojoManager.Context.Objectives.GetValue(goal.Alias);
        }

        public string GetExerciseFolder()
        {
            string TMFilePath = context.GetVariableValue<string>("TMFilePath");
            string parentDir = Path.GetDirectoryName(TMFilePath);
            // The last part of the parent directory, whichever separator the path uses.
            return parentDir.Split('\\', '/').Last();
        }

        public string VideoPathRoot()
        {
            string TMFilePath = context.GetVariableValue<string>("TMFilePath");
            string parentDir = Path.GetDirectoryName(TMFilePath);
            // Takes the text after the last backslash of the parent directory. For example, a
            // parent of Data\Ex1 gives Ex1, and the result then ends in
            // /TrainingManager/Ex1/videos.
            string folder = parentDir.Split('\\').Last();
            return "File://" + UnityEngine.Application.streamingAssetsPath + "/TrainingManager/" + folder + "/videos";
        }

        public string GifPathRoot()
        {
            string TMFilePath = context.GetVariableValue<string>("TMFilePath");
            string parentDir = Path.GetDirectoryName(TMFilePath);
            string folder = parentDir.Split('\\').Last();
            return UnityEngine.Application.streamingAssetsPath + "/TrainingManager/" + folder + "/gif";
        }
        public string AudioPathRoot()
        {
            string TMFilePath = context.GetVariableValue<string>("TMFilePath");
            string parentDir = Path.GetDirectoryName(TMFilePath);
            string folder = parentDir.Split('\\').Last();
            return UnityEngine.Application.streamingAssetsPath + "/TrainingManager/" + folder + "/audio";
        }

        public T GetStep<T>() where T : BaseTrainingManagerStep
        {
            return stepManager.GetStep<T>();
        }


        public void PlayAudioClip(string id)
        {
            audioManager.PlayAudioClip(id);
        }

        public void LoadAudioClip(string id, string path)
        {
            audioManager.LoadAudioClip(id, path);
        }

        public void StopAudioClip()
        {
            audioManager.StopAudioClip();
        }

        public void SetReportVariable(string key, string value)
        {
            // An existing value for the key is overwritten.
            reportVariables[key] = value;
        }
        public string GetReportVariable(string key)
        {
            // A missing key logs an error and returns an empty string.
            if (!reportVariables.ContainsKey(key))
            {
                Debug.LogError($"Could not get the value for variable '{key}'. Returning 0.");
                return string.Empty;
            }
            return reportVariables[key];
        }
        public Dictionary<string, string> GetReportVariables()
        {
            // This is the live dictionary, so changes callers make to it affect this service.
            return reportVariables;
        }
        public void RemoveReportVariable(string key)
        {
            // Remove returns false for a missing key, and that case is logged as an error.
            if (!reportVariables.Remove(key))
            {
                Debug.LogError($"Could not remove variable '{key}'");
            }
        }

        public TMLogSimPallets GetLogSimPallets()
        {
            return stepManager.LogSimPallets;
        }

        private void SubscribeToNetMessages()
        {
            networkMessageService.RegisterServerMessageHandler(NetMessageType.TM_ASSET_STATUS_REQUEST, OnTMAssetStatusRequested);
        }

        void OnTMAssetStatusRequested(UnityEngine.Networking.NetworkMessage netMsg)
        {
            var sceneObjects = MojoManager.Context.getSceneObjects;
            var tmAssetsList = new List<TMAssetData>();

            foreach (KeyValuePair<string, SmartObject> obj in sceneObjects)
            {
                TMAssetData tmAsset = new TMAssetData();

                // Passing true includes inactive children, so a disabled object still reports its
                // net id.
                var networkObj = obj.Value.ParentObject.GetComponentInChildren<UnityEngine.Networking.NetworkIdentity>(true);
                // Objects without a NetworkIdentity, or with a SmartFreeRoute below them, are left
                // out of the reply.
                if (networkObj != null && !IsFreeRoute(obj.Value.ParentObject))
                {
                    tmAsset.assetId = networkObj.netId;
                    // The status is whether the object is active in the hierarchy.
                    tmAsset.status = obj.Value.ParentObject.activeInHierarchy;

                    tmAssetsList.Add(tmAsset);
                }
            }
            var message = new TMAssetStatusNetMessage(tmAssetsList);
            networkMessageService.ServerSendMessageToOthers(NetMessageType.TM_ASSET_STATUS_RESPONSE, message);
        }

        bool IsFreeRoute(GameObject obj)
        {
            return obj.GetComponentInChildren<SmartFreeRoute>() != null;
        }
    }
}

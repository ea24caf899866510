/*
 * PlayMaker action that finds the scenario for the current simulator mode, loads its occlusion
 * scene bundle, reports the scene to the network service and finishes. Simulation mode reads the
 * scenario from the exercise parameters, and replay mode reads it from the replay session.
 * Instructor mode asks a remote peer over UDP, and OnUpdate applies the reply. The loaded name is
 * kept in a static field so the next call, from any instance, unloads it first.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using Zenject;
using TellaDor.Services.Replay;
using System.Collections.Generic;
using System.Linq;

[ActionCategory("SMK Configuration")]
public class SetOcclusionScene : FsmStateAction
{
    [Inject]
    private INetworkService netService;
    [Inject]
    private IBundleService bundleService;
    [Inject]
    private IContextService contextService;
    [Inject]
    private ISimulatorModes mode;
    [Inject]
    private ReplayFileManager replayFileManager;
    /// <summary>
    /// Static so it outlives each instance; it holds the bare scene name, with no folder and no
    /// .unity extension.
    /// </summary>
    private static string lastOclusionScene = string.Empty;
    private bool waitForNet;
    private string sceneFromNet = string.Empty;

    public FsmString simulationSceneName;

    public override void OnEnter()
    {
        base.OnEnter();
        string sceneName = string.Empty;
        if (mode.IsSimulationMode())
        {
            contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out sceneName);
            SetScene(sceneName);
        }
        if (mode.IsInstructorMode())
        {
            waitForNet = true;
            sceneFromNet = string.Empty;
            netService.OnUdpMessageReceived += OnUdpReceived;
            // OnUdpReceived stops listening after the first message, whatever its content, and
            // OnUpdate then applies it.
            netService.SendUdpMessage("SCENARIO", contextService.GetVariableValue<string>("Remote_IP"));
        }
        if (mode.IsReplayMode())
        {
            SessionInfo currentSession = new SessionInfo();
            if (ObjectUtil.IsNull(replayFileManager.Session))
            {
                replayFileManager.ReadHeaderAndClose(contextService.GetVariableValue<string>("ReplayFilePath"), out currentSession);
            }
            else
            {
                currentSession = replayFileManager.Session;
            }

            SetScene(currentSession.Scenery);
        }
    }

    public override void OnUpdate()
    {
        if (!waitForNet)
        {
            return;
        }
        if (string.IsNullOrEmpty(sceneFromNet))
        {
            return;
        }

        waitForNet = false;
        SetScene(sceneFromNet);
        sceneFromNet = string.Empty;
    }

    private void OnUdpReceived(string msg, string ip)
    {
        netService.OnUdpMessageReceived -= OnUdpReceived;
        sceneFromNet = msg;
    }

    private void SetScene(string sceneName)
    {
        if (!string.IsNullOrEmpty(lastOclusionScene))
        {
            bundleService.UnloadSceneBundle(lastOclusionScene);
        }

        IEnumerable<string> scenes = bundleService.GetLocalizatedScenes(sceneName, LoadFromSource.Bundle);

        foreach (string scene in scenes)
        {
            // Only the first bundle scene whose path contains "_oc", ignoring case, is loaded;
            // Finish waits for its load callback.
            if (!scene.ToLowerInvariant().Contains("_oc"))
            {
                continue;
            }

            // E.g. "Scenes/Mountain_OC.unity" becomes "Mountain_OC": the extension is dropped,
            // then everything up to and including the last slash is removed.
            lastOclusionScene = scene.Replace(".unity", "").Remove(0, scene.LastIndexOf("/") + 1);
            bundleService.LoadSceneBundle(scene, OnSceneLoaded);
            return;
        }

        // With no occlusion scene, this fallback name is reported and the action finishes at once.
        lastOclusionScene = "SimulationScene";

        OnSceneLoaded();
    }

    private void OnSceneLoaded()
    {
        netService.SetSimulationScene(lastOclusionScene);
  
        if (mode.IsReplayMode())
        {
            simulationSceneName.Value = lastOclusionScene;
        }

        Finish();
    }
}

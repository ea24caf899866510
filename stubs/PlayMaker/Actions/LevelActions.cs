// Stand-in for PlayMaker's stock Level, Application and State Machine actions: Load Level, Unload Scene, Application Quit (through the SceneManager and Application stand-ins) and Send Event.
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    public class LoadLevel : FsmStateAction
    {
        [RequiredField] public FsmString levelName;
        public bool additive;
        public FsmEvent loadedEvent;
        private AsyncOperation loading;

        public override void Reset() { levelName = ""; additive = false; loadedEvent = null; }

        // The scene loads in the frame loop; the event is sent once it has loaded.
        public override void OnEnter()
        {
            Debug.Log("LoadLevel: " + levelName.Value + (additive ? " (additive)" : ""));
            loading = SceneManager.LoadSceneAsync(levelName.Value, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            if (loading == null) Finish();
        }

        public override void OnUpdate()
        {
            if (loading == null || !loading.isDone) return;
            loading = null;
            Finish();
            Fsm.Event(loadedEvent);
        }
    }

    [ActionCategory(ActionCategory.Level)]
    public class UnloadScene : FsmStateAction
    {
        public FsmString sceneByName;

        public override void Reset() { sceneByName = ""; }

        public override void OnEnter()
        {
            if (SceneManager.GetSceneByName(sceneByName.Value).isLoaded)
            {
#pragma warning disable 618
                SceneManager.UnloadScene(sceneByName.Value);
#pragma warning restore 618
            }
            Finish();
        }
    }

    [ActionCategory(ActionCategory.Application)]
    public class ApplicationQuit : FsmStateAction
    {
        public override void OnEnter()
        {
            Application.Quit();
            Finish();
        }
    }

    [ActionCategory(ActionCategory.StateMachine)]
    public class SendEvent : FsmStateAction
    {
        public FsmEventTarget eventTarget;
        [RequiredField] public FsmEvent sendEvent;

        public override void Reset() { eventTarget = null; sendEvent = null; }

        public override void OnEnter()
        {
            Fsm.Event(eventTarget, sendEvent);
            Finish();
        }
    }
}

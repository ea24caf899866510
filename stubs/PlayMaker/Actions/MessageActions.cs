// Stand-in for PlayMaker's stock SendMessage, BoolTest and Wait actions: a method called by name on the owner (and up its
// parents), an event sent by a bool's value, and the state finished after a time.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public enum MessageType { SendMessage, SendMessageUpwards }

    [ActionCategory(ActionCategory.ScriptControl)]
    public class SendMessage : FsmStateAction
    {
        public MessageType delivery;
        public FsmString functionName;

        public override void OnEnter()
        {
            for (Transform t = Owner.transform; t != null; t = delivery == MessageType.SendMessageUpwards ? t.parent : null)
            {
                t.gameObject.SendMessage(functionName.Value, null, SendMessageOptions.DontRequireReceiver);
            }

            Finish();
        }
    }

    [ActionCategory(ActionCategory.Logic)]
    public class BoolTest : FsmStateAction
    {
        public FsmBool boolVariable;
        public FsmEvent isTrue;
        public FsmEvent isFalse;
        public bool everyFrame;

        public override void OnEnter()
        {
            OnUpdate();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Fsm.Event(boolVariable.Value ? isTrue : isFalse);
        }
    }

    [ActionCategory(ActionCategory.StateMachine)]
    public class Wait : FsmStateAction
    {
        public FsmFloat time;
        public FsmEvent finishEvent;
        private float start;

        public override void OnEnter()
        {
            start = Time.time;
        }

        public override void OnUpdate()
        {
            if (Time.time - start >= time.Value)
            {
                Finish();
                Fsm.Event(finishEvent);
            }
        }
    }
}

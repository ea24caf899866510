// Stand-in for PlayMaker's stock SendMessage, BoolTest, Wait, MoveTowards and SetParent actions: a method called by name on
// the owner (and up its parents), an event sent by a bool's value, the state finished after a time, the owner moved to a
// point, an object put under a parent (at its origin when asked).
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
            // A time of zero or less still waits for the first update here, while PlayMaker's Wait
            // finishes and sends its event in OnEnter.
            if (Time.time - start >= time.Value)
            {
                Finish();
                Fsm.Event(finishEvent);
            }
        }
    }

    [ActionCategory(ActionCategory.Movement)]
    public class MoveTowards : FsmStateAction
    {
        public FsmVector3 targetPosition;
        public FsmFloat maxSpeed;
        public FsmFloat finishDistance;
        public FsmEvent finishEvent;

        public override void OnUpdate()
        {
            Transform owner = Owner.transform;
            Vector3 way = targetPosition.Value - owner.position;
            float step = maxSpeed.Value * Time.deltaTime;
            owner.position = way.magnitude <= step ? targetPosition.Value : owner.position + way.normalized * step;
            if (Vector3.Distance(owner.position, targetPosition.Value) <= finishDistance.Value)
            {
                Finish();
                Fsm.Event(finishEvent);
            }
        }
    }

    [ActionCategory(ActionCategory.GameObject)]
    public class SetParent : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmGameObject parent;
        public FsmBool resetLocalPosition;
        public FsmBool resetLocalRotation;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null)
            {
                go.transform.parent = parent.Value == null ? null : parent.Value.transform;
                if (resetLocalPosition.Value) go.transform.localPosition = Vector3.zero;
                if (resetLocalRotation.Value) go.transform.localRotation = Quaternion.identity;
            }

            Finish();
        }
    }
}

/*
 * On state entry, publishes the configured message object to the injected event hub.
 */
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Event HUB")]
    public class EventHUBAction : FsmStateAction
    {
        [Zenject.Inject] ZMS.IEventHUB eventHUB;
        public FsmObject message;

        public override void OnEnter()
        {
            base.OnEnter();
            // The explicit cast throws InvalidCastException if the assigned object is not a
            // ScriptableObject.
            eventHUB.Publish((UnityEngine.ScriptableObject) message.Value);
        }
    }
}

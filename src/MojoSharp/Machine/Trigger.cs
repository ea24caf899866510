/*
 * Lets scripts switch named triggers on or off and stop a trigger's script. Arguments are popped
 * on the calling thread, and the smart object lookup runs later on the main thread. Names that
 * resolve to no object are ignored. A trigger is switched on or off by activating or deactivating
 * its parent object.
 */
using MojoSharp.SmartObjects;
using MojoSharp.Context;

namespace MojoSharp.Machine
{
    public class Trigger : Class
    {
        public Trigger(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string triggerName, bool enable", "Enable/disable the trigger based on 'enable' value.")]
        public void Enable()
        {
            // enable is the last declared parameter, so it is popped before the trigger name.
            bool status = Stack.PopBoolean();
            string triggerName = Stack.PopString();

            MainThread.Execute(() => { SetEnabled(triggerName, status); });
            // Enable also calls WaitUntilNextFrame after queuing the change, while Kill returns as
            // soon as its work is queued.
            WaitUntilNextFrame();
        }

        [ClassMethod("void", "string triggerName", "Terminate the execution of target trigger's script and disable that trigger.")]
        public void Kill()
        {
            string triggerName = Stack.PopString();

            MainThread.Execute(() => KillScripts(triggerName));
        }

        private void SetEnabled(string triggerName, bool status)
        {
            SmartObject trigger = Context.GetSmartObject(triggerName);
            if (trigger != null)
            {
                trigger.ParentObject.SetActive(status);
            }
        }

        private void KillScripts(string triggerName)
        {
            SmartObject trigger = Context.GetSmartObject(triggerName);

            if (trigger != null)
            {
                // Within one main-thread callback, the trigger's script thread is finished first
                // and the parent object is deactivated second.
                trigger.FinishThread();
                trigger.ParentObject.SetActive(false);
            }
        }
    }
}

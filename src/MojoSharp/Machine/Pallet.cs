/*
 * Lets scripts ask whether a pallet sits inside a trigger and stop a pallet's script. Both
 * commands pass the work to the main thread, and IsInsideTrigger then blocks the script until the
 * answer comes back.
 */
using MojoSharp.Context;
using MojoSharp.SmartObjects;
using MojoSharp.Utils;
using TellaDor.Services.TrainingManager;
using Zenject;

namespace MojoSharp.Machine
{
    public class Pallet : Class
    {
        [InjectOptional]
        private IIsInsideTriggerHelper _IItHelper;

        [InjectOptional]
        private TrainingManagerSceneService tmService;

        public Pallet(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("bool", "string triggerName, string palletName", "Get if determined pallet is inside determined trigger")]
        public void IsInsideTrigger()
        {
            string palletName = Stack.PopString();
            string triggerName = Stack.PopString();
            bool isInside = false;
            // The lambda writes isInside before raising isInsideRetrieved, so the result is in
            // place once the wait ends. Without the wait, the script would push the initial false.
            bool isInsideRetrieved = false;
            MainThread.Execute(() =>
            {
                isInside = _IItHelper.IsInsideTrigger(triggerName, palletName);
                isInsideRetrieved = true;
            });

            ThreadUtils.WaitUntilTrue(ref isInsideRetrieved, DeltaTime);
            Stack.Push(isInside);
        }

        [ClassMethod("void", "string palletName", "Terminate the execution of target pallet's script.")]
        public void Kill()
        {
            string palletName = Stack.PopString();
            MainThread.Execute(() =>
            {
                KillScripts(palletName);
            });
        }

        private void KillScripts(string palletName)
        {
            // The pallet is looked up by name in SceneTMPallets, and then the first SmartObject on
            // it or its children has its script thread finished.
            SmartObject smartPallet = tmService.SceneTMPallets[palletName].GetComponentInChildren<SmartObject>();
            if (smartPallet != null)
            {
                smartPallet.FinishThread();
            }
        }
    }
}

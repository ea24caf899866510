/*
 * Lets a script stop the script running on a named spawn point. Kill pops the name on the calling
 * thread and queues the lookup and the stop on the main thread.
 */
using MojoSharp.SmartObjects;
using MojoSharp.Context;

namespace MojoSharp.Machine
{
    public class SpawnPoint : Class
    {
        public SpawnPoint(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string spawnPointName", "Terminate the execution of target spawn point's script.")]
        public void Kill()
        {
            string spName = Stack.PopString();
            // The name is captured in the lambda, so the smart object lookup happens later on the
            // main thread, not when the name is popped.
            MainThread.Execute(() => KillScripts(spName));
        }

        private void KillScripts(string spName)
        {
            SmartObject spawnPoint = Context.GetSmartObject(spName);
            // A name that resolves to no object is silently ignored.
            if (spawnPoint != null)
            {
                spawnPoint.FinishThread();
            }
        }
    }
}

/*
 * Gives scripts one command, Reboot, which asks the training manager scene service on MainThread
 * to restart the exercise's scripts.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class Exercise : Class
    {
        [Inject]
        private ITrainingManagerSceneService tmService;

        public Exercise(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "", "Reboot the scripts of the exercise")]
        public void Reboot()
        {
            // Reboot takes no arguments, so nothing is popped from the stack.
            MainThread.Execute(() => tmService.Reboot());
        }
    }
}

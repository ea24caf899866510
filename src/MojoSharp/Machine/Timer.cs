/*
 * Gives scripts a pause, a way to end the exercise, and a clock. The clock's start time is static,
 * so the first Timer constructed sets it and every later instance shares it. Timestamp reports the
 * seconds elapsed since then.
 */
using TellaDor.Services;
using System;
using MojoSharp.Context;
using MojoSharp.Utils;
using Zenject;

namespace MojoSharp.Machine
{
    public class Timer : Class
    {
        [Inject]
        private ITrainingManagerSceneService tmService;

        private static DateTime startTime;

        public Timer(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
            // DateTime.MinValue is the default of an unset static, so only the first construction
            // records the start.
            if(startTime == DateTime.MinValue)
            {
                startTime = DateTime.Now;
            }
        }

        [ClassMethod("void", "float seconds", "Waits indicated seconds before continuing execution")]
        public void WaitSeconds()
        {
            // Sleep runs on the caller's thread, outside MainThread.Execute, for the popped number
            // of seconds.
            ThreadUtils.Sleep(Stack.PopNumber());
        }

        [ClassMethod("void", "", "Finishes current exercise")]
        public void FinishExercise() { MainThread.Execute(() => { tmService.EndExercise(); }); }

        [ClassMethod("float", "", "Returns float timestamp in seconds")]
        public void Timestamp() {
            // For example, if the first Timer was built 90.5 seconds ago, Timestamp pushes 90.5.
            TimeSpan elapsedSpan = new TimeSpan(DateTime.Now.Subtract(startTime).Ticks);
            Stack.Push(elapsedSpan.TotalSeconds); 
        }

    }
}

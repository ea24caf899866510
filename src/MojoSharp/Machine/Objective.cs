/*
 * Changes objective scores by one and toggles the goals panel, with every change done on the main
 * thread.
 */
using MojoSharp.Context;
using Zenject;
using TellaDor.Services.TrainingManager;

namespace MojoSharp.Machine
{
    public class Objective : Class
    {
        [Inject]
        private ExerciseTimeManager timeManager;

        /// <summary>
        /// Optional injection means the field may stay null, which is why ShowPanel checks it and
        /// silently skips the panel call.
        /// </summary>
        [InjectOptional]
        private ITrainingManagerGlobalService tmService;

        public Objective(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string objectiveId", "Increase the objective score by one")]
        public void Increase()
        {
            string objectiveId = Stack.PopString();
            MainThread.Execute(() =>
            {
                // The current time is read inside the callback, so each change is stamped with the
                // formatted time when the main thread runs it, not when the script made the call.
                Context.Objectives.Increase(objectiveId, timeManager.GetFormattedCurrentTime());
            });
        }

        [ClassMethod("void", "string objectiveId", "Decrease the objective score by one")]
        public void Decrease()
        {
            string objectiveId = Stack.PopString();
            MainThread.Execute(() =>
            {
                Context.Objectives.Decrease(objectiveId, timeManager.GetFormattedCurrentTime());
            });
        }

        [ClassMethod("void", "bool display", "Set goals' panel visibility")]
        public void ShowPanel()
        {
            bool display = Stack.PopBoolean();
            MainThread.Execute(() =>
            {
                if (tmService != null)
                    tmService.SetDisplayObjectives(display);
            });
        }
    }
}

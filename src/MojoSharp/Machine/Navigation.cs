/*
 * Starts and stops the scene's navigation system by invoking delegates on
 * TrainingManagerSceneService from the main thread.
 */
using MojoSharp.Context;
using TellaDor.Services.TrainingManager;
using Zenject;

namespace MojoSharp.Machine
{
    public class Navigation : Class
    {
        [Inject]
        private TrainingManagerSceneService _tmSceneryService;

        public Navigation(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string triggerName", "Start navigation system following corresponding trigger")]
        public void Start()
        {
            string triggerName = Stack.PopString();
            // If GetSmartObject returns null, the command does nothing and logs nothing. Otherwise
            // the navigation system is pointed at the trigger's ParentObject.
            var trigger = Context.GetSmartObject(triggerName);
            if (trigger != null)
            {
                MainThread.Execute(() => _tmSceneryService.setNavigationSystemActive.Invoke(trigger.ParentObject));
            }
        }

        [ClassMethod("void", "", "Stop navigation system and remove it from screen.")]
        public void Stop()
        {
            MainThread.Execute(() => _tmSceneryService.stopNavigationSystem.Invoke());
        }
    }
}

/*
 * Exposes report variables to scripts as class methods. Each method reads its arguments from the
 * virtual machine stack and forwards them to the injected training manager scene service, which
 * holds the key-value pairs. These calls reach the service on the caller's own thread and are not
 * routed through the main-thread helper.
 */
using MojoSharp.Context;
using Zenject;

namespace MojoSharp.Machine
{
    public class ReportVariables : Class
    {
        [Inject] private TellaDor.Services.ITrainingManagerSceneService tmService;

        public ReportVariables(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string key, string value", "Creates a variable with the key 'key' and the value 'value'. If a variable with that key exists, its value is updated.")]
        public void Set()
        {
            // Arguments come off the stack in reverse order: the last declared parameter, value,
            // is popped first, then key.
            string value = Stack.PopString();
            string str = Stack.PopString();
            this.tmService.SetReportVariable(str, value);
        }

        [ClassMethod("string", "string key", "Returns the value for the given key.")]
        public void Get()
        {
            string str = Stack.PopString();
            // Get is void in C#, so it returns its result to the script by pushing the service's
            // value onto the stack.
            Stack.Push(this.tmService.GetReportVariable(str));
        }

        [ClassMethod("void", "string key", "Removes the variable with the given key.")]
        public void Remove()
        {
            string str = Stack.PopString();
            this.tmService.RemoveReportVariable(str);
        }
    }
}

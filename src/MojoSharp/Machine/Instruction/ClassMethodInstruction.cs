/*
 * Dispatches a compiled Class.Method call: it reads the two names that follow the opcode and hands
 * them to its own ClassMethodsSet, which the constructor primes with the machine's parts.
 */
using MojoSharp.Common;
using Zenject;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Followed by a class name and a method name; the method takes its arguments from the stack.
    /// </summary>
    public class ClassMethodInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.ClassMethod;

        private readonly ClassMethodsSet classMethods = new ClassMethodsSet();

        public ClassMethodInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
            classMethods.Init(vm, stack, context, mainThread);
        }

        public override void Execute()
        {
            // Class name is read before method name, the order ClassMethodSyntax writes them; the
            // arguments are already on the stack.
            string className = (string)VM.NextItem();
            string methodName = (string)VM.NextItem();
            classMethods.Execute(className, methodName);
        }

        public override void Inject(DiContainer container)
        {
            classMethods.Inject(container);
        }
    }
}

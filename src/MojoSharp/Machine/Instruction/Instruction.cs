using Zenject;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Runs one bytecode instruction. Each subtype has a static Id and a constructor taking the
    /// machine's parts, as InstructionSet builds them; operands are read with VM.NextItem.
    /// </summary>
    public abstract class Instruction
    {
        protected readonly VirtualMachine VM;
        protected readonly Stack Stack;
        protected readonly VariableSet Variables;
        protected readonly Context.Context Context;
        protected readonly MainThreadHelper MainThread;

        protected Instruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
        {
            VM = vm;
            Stack = stack;
            Variables = variables;
            Context = context;
            MainThread = mainThread;
        }

        public abstract void Execute();

        public virtual void Inject(DiContainer container)
        {
        }
    }
}

using MojoSharp.Common;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Pushes the value that follows it.
    /// </summary>
    public class LiteralInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.Literal;

        public LiteralInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
        }

        /// <summary>
        /// The value is the item that follows the instruction in the code. It is taken with
        /// NextItem, as the other instructions take their operands.
        /// </summary>
        public override void Execute()
        {
            Stack.Push(VM.NextItem());
        }
    }
}

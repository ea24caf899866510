using MojoSharp.Common;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Followed by the operation id. The operand's code runs earlier, so its value is already on
    /// the stack.
    /// </summary>
    public class UnaryOperationInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.UnaryOperation;

        public UnaryOperationInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
        }

        public override void Execute()
        {
            // Not is the only operation; any other id is read and leaves the stack untouched.
            switch ((UnaryOperationId)VM.NextItem())
            {
                case UnaryOperationId.Not:
                    Stack.Push(!Stack.PopBoolean());
                    break;
            }
        }
    }
}

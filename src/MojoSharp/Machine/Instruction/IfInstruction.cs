using MojoSharp.Common;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Followed by the length of its body: a false condition jumps over the body.
    /// </summary>
    public class IfInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.If;

        public IfInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
        }

        public override void Execute()
        {
            int bodyLength = (int)VM.NextItem();
            if (!Stack.PopBoolean())
            {
                VM.Jump(bodyLength);
            }
        }
    }
}
